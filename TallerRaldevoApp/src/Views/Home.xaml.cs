using TallerRaldevoApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TallerRaldevoApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        public HomeViewModel ViewModel { get; set; }

        public Home()
        {
            InitializeComponent();

            ViewModel = new HomeViewModel();

            BindingContext = ViewModel;

            //Cambia el comportamiento del NavigationStack, ocultando la flecha de back
            NavigationPage.SetHasBackButton(this, false);
        }

        /// <summary>
        /// Carga las matrículas y las acciones del día cada vez que se muestra la pantalla
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ViewModel.UploadPlates();
            await ViewModel.TodayActions();
        }
    }
}
