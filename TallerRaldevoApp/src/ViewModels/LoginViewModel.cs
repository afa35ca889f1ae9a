/*
 * Logs a user in against the service and, on success, fills the shared Session and BearerToken
 * values, stores the credentials in SecureStorage and opens the Home page. The constructor reads
 * the stored values and starts the same login by itself when auto login is flagged "OK" and both
 * name and password are non-blank. DoCloseSession on the home screen flips that flag to "KO" to
 * stop it.
 */
using Acr.UserDialogs;
using Refit;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using TallerRaldevoApp.RestServices;
using TallerRaldevoApp.Static;
using TallerRaldevoApp.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TallerRaldevoApp.ViewModels
{
    public class LoginViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private IRegistroTallerRaldevoApi dataService;
        private readonly INavigation navigation;

        private string _userName;

        public string UserName
        {
            get => _userName;
            set => SetPropertyValue(ref _userName, value);
        }

        private string _password;

        public string Password
        {
            get => _password;
            set => SetPropertyValue(ref _password, value);
        }

        string version;

        public string Version
        {
            get => version;
            set => SetPropertyValue(ref version, value);
        }

        private bool _LoginSuccessful;

        public bool LoginSuccessful
        {
            get => _LoginSuccessful;
            set => SetPropertyValue(ref _LoginSuccessful, value);
        }

        ICommand doLoginCommand;

        public LoginViewModel()
        {
            Version = VersionTracking.CurrentVersion;
            // Builds a Refit client for the address in DireccionApi.Valor; every call in this
            // class goes through it.
            dataService = RestService.For<IRegistroTallerRaldevoApi>(DireccionApi.Valor);
            try
            {
                IsBusy = true;
                // Each GetAsync is blocked on with .Result; the name and password are read a
                // second time when copied into the fields below.
                if (SecureStorage.GetAsync("user_auto").Result == "OK" && !string.IsNullOrWhiteSpace(SecureStorage.GetAsync("user_name").Result) && !string.IsNullOrWhiteSpace(SecureStorage.GetAsync("user_pass").Result))
                {
                    // The backing fields are set directly, so no property-change notification is
                    // raised for them.
                    _userName = SecureStorage.GetAsync("user_name").Result;
                    _password = SecureStorage.GetAsync("user_pass").Result;

                    // The returned task is not awaited: the constructor goes on and sets IsBusy to
                    // false while the login is still running, and the login sets IsBusy itself.
                    DoLoginCommandExecute();
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                CloseSession("200", ex.ToString(), "Login");
                IsBusy = false;
            }
        }

        /// <summary>
        /// A new Command is built on every read of this property; unlike the home commands, it is
        /// not cached.
        /// </summary>
        public ICommand DoLoginCommand
        {

            get
            {
                return new Command(async () => await DoLoginCommandExecute());
            }

        }

        /// <summary>
        /// A successful login needs a non-null response with an id above 0; anything else is
        /// reported as a wrong user name or password.
        /// </summary>
        private async Task DoLoginCommandExecute()
        {
            IsBusy = true;

            try
            {
                try
                {
                    CheckConnection();
                    var response = await dataService.DoLoginAsync(_userName, _password);
                    if (response != null && response.id > 0)
                    {
                        // The token and user details are stored before navigating so they are
                        // already set when the Home page opens.
                        BearerToken.Valor = response.token;

                        Session.LoginResponse = response;
                        Session.id = response.id;
                        Session.email = response.email;
                        Session.nombre = response.nombre;
                        Session.lastName = response.lastName;
                        Session.idTaller = response.idTaller;
                        Session.nombreTaller = response.nombreTaller;
                        Session.urlLogoTaller = response.urlLogoTaller;

                        // The credentials and the "OK" flag are saved only after success, so a
                        // failed attempt never turns on auto login.
                        await SecureStorage.SetAsync("user_pass", _password);
                        await SecureStorage.SetAsync("user_name", _userName);
                        await SecureStorage.SetAsync("user_auto", "OK");

                        await Application.Current.MainPage.Navigation.PushAsync(new Home());
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Usuario o contraseña incorrectos");
                    }

                }
                catch (NoInternetConnectionException ex)
                {
                    await Application.Current.MainPage.DisplayAlert("¡Cuidado!", "¡No tienes conexión a internet!", "Aceptar");
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert("Error", "No se ha podido iniciar sesión", "Aceptar");
                }
            }
            finally
            {
                // Runs on every path, including the no-connection and error alerts, so the busy
                // indicator is always turned off.
                IsBusy = false;
            }
        }
    }
}
