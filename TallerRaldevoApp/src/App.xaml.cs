using TallerRaldevoApp.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TallerRaldevoApp
{
    public partial class App : Application
    {
        /// <summary>
        /// Metodo principal de arranque de la app
        /// </summary>
        public App()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates the named "dictionary" from XAML,
            // and before the login page is built, so its style lookups find the merged set.
            LoadStyles();
            MainPage = new NavigationPage(new Login());
        }


        /// <summary>
        /// Carga los estilos globales a la aplicacion
        /// </summary>
        private void LoadStyles()
        {
            //Cargar estilos para teléfonos pequeños
            if (DeviceHelper.EsDispositivoPeque())
            {
                // Exactly one style set is merged. The Picker style stays in the parent dictionary
                // either way.
                dictionary.MergedDictionaries.Add(Styles.SmallDeviceStyle.SharedInstance);
            }
            //Cargar estilos para resto de teléfonos
            else
            {
                dictionary.MergedDictionaries.Add(Styles.GeneralDeviceStyle.SharedInstance);
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
