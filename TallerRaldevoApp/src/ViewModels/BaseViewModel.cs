using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using TallerRaldevoApp.RestServices;
using TallerRaldevoApp.Static;
using Xamarin.Essentials;

namespace TallerRaldevoApp.ViewModels
{
    /// <summary>
    /// Base de los view models: aviso de cambios, estado ocupado, conexión y cierre de sesión.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _IsBusy;
        public bool IsBusy
        {
            get => _IsBusy;
            set => SetPropertyValue(ref _IsBusy, value);
        }

        /// <summary>
        /// Guarda el valor y avisa del cambio con el nombre de la propiedad que llama.
        /// </summary>
        protected void SetPropertyValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Lanza NoInternetConnectionException si no hay acceso a internet.
        /// </summary>
        protected void CheckConnection()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                throw new NoInternetConnectionException();
            }
        }

        /// <summary>
        /// Termina lo que queda de la sesión: borra sesión y token, y deja de iniciar sesión
        /// automáticamente. No abre ninguna página.
        /// </summary>
        protected void CloseSession(string code, string message, string page)
        {
            Session.LoginResponse = null;
            Session.id = 0;
            Session.email = null;
            Session.nombre = null;
            Session.lastName = null;
            Session.idTaller = 0;
            Session.nombreTaller = null;
            Session.urlLogoTaller = null;
            BearerToken.Valor = null;

            SecureStorage.SetAsync("user_auto", "KO").Wait();
            SecureStorage.SetAsync("user_name", "").Wait();
            SecureStorage.SetAsync("user_pass", "").Wait();

            Debug.WriteLine($"[{code}] {page}: {message}");
        }
    }
}
