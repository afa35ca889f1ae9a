/*
 * Drives the app end to end on the phone of Telefono. Each test starts the app through its
 * launcher activity, signs in by typing into Login's named views, taps Home's buttons and answers
 * their alerts through the queue. It then checks the pages shown, the stored values, Session and
 * what the test web service kept. Entrar and EntrarEnHome bring a test to Login's result or to a
 * loaded Home; Accion and AccionRechazada wrap one tap with its alert answers and wait for the
 * outcome.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TallerRaldevoApp.RestServices;
using TallerRaldevoApp.Static;
using TallerRaldevoApp.Styles;
using TallerRaldevoApp.Views;
using Xamarin.Forms;
using Xunit;

namespace TallerRaldevoApp.Tests
{
    public class TrabajosTests : Telefono
    {
        /// <summary>Starts the app, types the email and this password into Login and taps ACCEDER.</summary>
        static Page Entrar(string password)
        {
            Iniciar();
            var login = Actual;
            // Fills the views by their x:Name and taps through IButtonController, as a user would,
            // without waiting for the result.
            Vista<Entry>(login, "InputNombreUsuario").Text = Email;
            Vista<Entry>(login, "pass").Text = password;
            Pulsar(Vista<Button>(login, "loginBtn"));
            return login;
        }

        /// <summary>Signs in through Login as a user would, waiting for Home's plates and buttons.</summary>
        Home EntrarEnHome()
        {
            Entrar(Password);
            // Waits until Home shows plates and either CanPlay or Started is true, so the buttons'
            // state is settled before any tap.
            Hasta(() => Actual is Home home && home.ViewModel.Plate.Count > 0 && (home.ViewModel.CanPlay || home.ViewModel.Started));
            return (Home)Actual;
        }

        /// <summary>Picks the plate, writes the comment and taps the button, answering its alerts.</summary>
        void Accion(Home home, string boton, int acciones, params bool[] respuestas)
        {
            // Queues the alert answers before the tap; acciones is the list's expected count after
            // this tap, not an increment.
            Responder(respuestas);
            home.ViewModel.Comments = "comentario " + boton;
            Pulsar(Vista<ImageButton>(home, boton));
            Hasta(() => home.ViewModel.Actions.Count == acciones);
        }

        /// <summary>Taps the button while the service refuses the session's token: the user is told and keeps the comment.</summary>
        void AccionRechazada(Home home, string boton, params bool[] respuestas)
        {
            // Swaps in a token the service does not know, so it answers unauthorized; the real
            // token is restored after the error alert.
            var token = BearerToken.Valor;
            var acciones = home.ViewModel.Actions.Count;
            BearerToken.Valor = "caducado";
            Responder(respuestas);
            home.ViewModel.Comments = "sin registrar";
            Pulsar(Vista<ImageButton>(home, boton));
            Hasta(() => Alertas.Contains("Error: No se ha podido registrar la acción"));
            // Clears the alerts so later Contains checks see only new ones.
            Alertas.Clear();
            BearerToken.Valor = token;
            // The comment and the list stay as they were, since nothing was registered.
            Assert.Equal("sin registrar", home.ViewModel.Comments);
            Assert.Equal(acciones, home.ViewModel.Actions.Count);
        }

        [Theory]
        [InlineData(750, 1334, true)]
        [InlineData(1080, 1920, false)]
        public void Start_ShowsLoginWithVersionAndTheScreensStyle(int width, int height, bool small)
        {
            // Set before Iniciar so the app chooses its style from this screen: 750x1334 gets
            // SmallDeviceStyle, 1080x1920 gets GeneralDeviceStyle.
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfo = new Xamarin.Essentials.DisplayInfo(width, height);

            var app = Iniciar();

            var version = (Label)Vista<StackLayout>(Actual, "appVersion").Children[0];
            Assert.Equal("TallerRaldevo v" + typeof(Droid.MainActivity).Assembly.GetName().Version.ToString(3), version.Text);
            // Splash and Login are both printed by the platform as they are shown.
            Assert.Contains("TallerRaldevoApp.Droid.Splash", Pantalla);
            Assert.Contains("TallerRaldevoApp.Views.Login", Pantalla);
            var merged = app.Resources.MergedDictionaries.Single();
            Assert.Same(small ? SmallDeviceStyle.SharedInstance : GeneralDeviceStyle.SharedInstance, merged);
        }

        [Fact]
        public void SignIn_RightCredentialsOpenHomeAndStoreThem()
        {
            EntrarEnHome();

            // Session values come from the service's data for this email.
            Assert.Equal(1, Session.id);
            Assert.Equal("Taller Norte", Session.nombreTaller);
            Assert.Equal("OK", Guardado("user_auto"));
            Assert.Equal(Email, Guardado("user_name"));
        }

        [Fact]
        public void SignIn_WrongPasswordToastsAndStaysOnLogin()
        {
            var login = Entrar("mala");

            Hasta(() => Pantalla.Contains("Usuario o contraseña incorrectos"));
            Assert.Same(login, Actual);
            // Null, not KO: a failed sign-in stores nothing, and this test's storage folder starts
            // empty.
            Assert.Null(Guardado("user_auto"));
        }

        [Fact]
        public void SignIn_WithoutNetworkOrServiceAlertsAndStaysOnLogin()
        {
            // First, without network, the app alerts and stays on Login; then, with network but no
            // service, it shows the sign-in error.
            Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.None;
            var login = Entrar(Password);

            Hasta(() => Alertas.Contains("¡Cuidado!: ¡No tienes conexión a internet!"));
            Esperar();
            Assert.Same(login, Actual);

            Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
            ApagarServicio();
            Pulsar(Vista<Button>(login, "loginBtn"));
            Hasta(() => Alertas.Contains("Error: No se ha podido iniciar sesión"));
            Assert.Same(login, Actual);
        }

        [Theory]
        [InlineData("OK", true)]
        [InlineData("KO", false)]
        public void AutomaticSignIn_FollowsUserAuto(string auto, bool signsIn)
        {
            // Stores credentials before the start; user_auto decides whether the app signs in by
            // itself.
            Guardar(Email, Password, auto);

            Iniciar();

            if (signsIn)
            {
                Hasta(() => Actual is Home);
            }
            else
            {
                Esperar();
                Assert.IsType<Login>(Actual);
            }
        }

        [Fact]
        public void PasswordEye_EachTapShowsOrHidesThePassword()
        {
            Iniciar();
            var login = Actual;
            var pass = Vista<Entry>(login, "pass");
            // The eye is the second child of myGrid; each tap toggles IsPassword on the bound
            // entry and swaps the icon.
            var eye = (ImageButton)Vista<Grid>(login, "myGrid").Children[1];
            Assert.True(pass.IsPassword);

            Pulsar(eye);
            Assert.False(pass.IsPassword);
            Assert.Equal("show.png", ((FileImageSource)eye.Source).File);

            Pulsar(eye);
            Assert.True(pass.IsPassword);
            Assert.Equal("hide.png", ((FileImageSource)eye.Source).File);
        }

        [Fact]
        public void Home_ListsPlatesAndTheDaysActionsNewestFirst()
        {
            var home = EntrarEnHome();
            var plate = home.ViewModel.Plate.First(p => p.matricula == "5678DEF");
            home.ViewModel.SelectedPlate = plate;
            // One start and one pause on 5678DEF, each confirmation answered with accept.
            Accion(home, "playBtn", 1, true);
            Accion(home, "pauseBtn", 2, true);

            // A new start loads the day's actions from the service
            Guardar(Email, Password, "OK");
            Iniciar();
            // Waits for both the day's two actions and all three plates, which Home loads when it
            // appears.
            Hasta(() => Actual is Home h && h.ViewModel.Actions.Count == 2 && h.ViewModel.Plate.Count == 3);
            home = (Home)Actual;

            Assert.Equal(new[] { "1234ABC REV", "5678DEF FRE", "9012GHI MAN" }, Vista<Picker>(home, "platePicker").Items);
            // Newest first: the pause (2) comes before the start (1).
            Assert.Equal(new[] { 2, 1 }, home.ViewModel.Actions.Select(a => a.tipoAccion));
            Assert.Equal(new[] { "ico_pause01.png", "ico_play01.png" }, home.ViewModel.Actions.Select(a => a.actionImg));
            Assert.All(home.ViewModel.Actions, a => Assert.Matches(new Regex(@"^\d{4}/\d{2}/\d{2} \d{2}:\d{2}$"), a.instante));
            Assert.Equal("5678DEF FRE", home.ViewModel.PickerTitle);
            // The last action is a pause, so only resume is enabled.
            Assert.True(home.ViewModel.CanResume);
            Assert.False(home.ViewModel.CanPlay || home.ViewModel.CanPause || home.ViewModel.CanStop);
        }

        [Fact]
        public void Start_NeedsAPlateAndAConfirmationThenSendsCode1()
        {
            var home = EntrarEnHome();
            Assert.True(home.ViewModel.CanPlay);

            // Without a selected plate, the tap gives an error alert instead of sending.
            Responder(true);
            Pulsar(Vista<ImageButton>(home, "playBtn"));
            Hasta(() => Alertas.Contains("Error: Debe seleccionar una matrícula"));

            home.ViewModel.SelectedPlate = home.ViewModel.Plate[0];
            // Cancelling the confirmation sends nothing.
            Responder(false);
            Pulsar(Vista<ImageButton>(home, "playBtn"));
            Esperar();
            Assert.Empty(home.ViewModel.Actions);

            AccionRechazada(home, "playBtn", true);
            Accion(home, "playBtn", 1, true);
            var accion = home.ViewModel.Actions[0];
            // Plate[0] is 1234ABC; the action carries code 1 and the typed comment.
            Assert.Equal((1, "1234ABC", "comentario playBtn"), (accion.tipoAccion, accion.matricula, accion.observaciones));
            Assert.True(home.ViewModel.CanPause && home.ViewModel.CanStop);
            Assert.False(home.ViewModel.CanPlay || home.ViewModel.CanResume);
        }

        [Fact]
        public void PauseAndResume_SendCodes2And3()
        {
            var home = EntrarEnHome();
            home.ViewModel.SelectedPlate = home.ViewModel.Plate[0];
            Accion(home, "playBtn", 1, true);

            // Each button is first tried with a refused token, then for real.
            AccionRechazada(home, "pauseBtn", true);
            Accion(home, "pauseBtn", 2, true);
            Assert.Equal(2, home.ViewModel.Actions[0].tipoAccion);
            Assert.True(home.ViewModel.CanResume);
            Assert.False(home.ViewModel.CanPause || home.ViewModel.CanStop);

            AccionRechazada(home, "resumeBtn", true);
            Accion(home, "resumeBtn", 3, true);
            Assert.Equal(3, home.ViewModel.Actions[0].tipoAccion);
            Assert.False(home.ViewModel.CanResume);
            Assert.True(home.ViewModel.CanPause && home.ViewModel.CanStop);
        }

        [Fact]
        public void Stop_NoSends4AndYesSends5()
        {
            var home = EntrarEnHome();
            home.ViewModel.SelectedPlate = home.ViewModel.Plate[0];
            Accion(home, "playBtn", 1, true);

            // Stop asks twice: the first answer confirms, the second says whether the repair is
            // complete; false sends 4 and play is enabled again.
            Accion(home, "stopBtn", 2, true, false);
            Assert.Equal(4, home.ViewModel.Actions[0].tipoAccion);
            Assert.True(home.ViewModel.CanPlay);

            Accion(home, "playBtn", 3, true);
            AccionRechazada(home, "stopBtn", true, true);
            // Accepting both questions sends 5, finishing the work.
            Accion(home, "stopBtn", 4, true, true);
            Assert.Equal(5, home.ViewModel.Actions[0].tipoAccion);
            Assert.Contains("Finalizar: ¿Se ha completado la reparación?", Alertas);
            // The service leaves out of its list any work with a type 5 action, so 1234ABC is gone
            // and two plates remain.
            var plates = new RegistroTallerRaldevoApiService().UploadWorks().Result;
            Assert.DoesNotContain(plates, p => p.matricula == "1234ABC");
            Assert.Equal(2, plates.Count);
        }

        [Fact]
        public void CloseSession_ShowsLoginAndStopsAutomaticSignIn()
        {
            var home = EntrarEnHome();

            // Runs the command directly instead of tapping a view.
            home.ViewModel.DoCloseSession.Execute(null);

            Hasta(() => Actual is Login);
            // Home is removed from the stack, not just covered by Login.
            Assert.DoesNotContain(Navegacion.Navigation.NavigationStack, p => p is Home);
            Assert.Equal("KO", Guardado("user_auto"));
            // With user_auto at KO, a new start stays on Login.
            Iniciar();
            Esperar();
            Assert.IsType<Login>(Actual);
        }
    }
}
