/*
 * Launch activity that shows the splash theme and starts MainActivity at once.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace TallerRaldevoApp.Droid


{
    /// <summary>
    /// NoHistory keeps this activity off the back stack, so Back from MainActivity does not return
    /// here.
    /// </summary>
    [Activity(Theme = "@style/Theme.SplashScreen", MainLauncher = true, NoHistory = true, Label="Registro Talleres Segurimóvil", Icon = "@mipmap/icon")]
    public class Splash : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Intent startActivity = new Intent(this, typeof(MainActivity));
            // The flag and the zero fade duration remove the transition animation into
            // MainActivity.
            startActivity.AddFlags(ActivityFlags.NoAnimation);
            Window.TransitionBackgroundFadeDuration = 0;
            StartActivity(startActivity);
        }
    }
}
