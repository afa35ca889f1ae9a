/*
 * Readies the device, Forms and dialog services with this activity, then hands control to the
 * shared Forms App.
 */
using Acr.UserDialogs;
using Android.App;
using Android.OS;

namespace TallerRaldevoApp.Droid
{
    /// <summary>
    /// Actividad principal: inicia Xamarin.Essentials, Xamarin.Forms y los diálogos, y carga la app.
    /// </summary>
    [Activity(Label = "Registro Talleres Segurimóvil", Icon = "@mipmap/icon")]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Keeps this activity, whose assembly version VersionTracking.CurrentVersion reports.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // UserDialogs.Instance stays null until this call, so it must come before
            // LoadApplication.
            UserDialogs.Init(this);
            LoadApplication(new App());
        }
    }
}
