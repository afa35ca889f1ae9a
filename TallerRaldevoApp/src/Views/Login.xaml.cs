/*
 * Code-behind for the login page: it creates a LoginViewModel and sets it as the binding context,
 * hides the back arrow, switches the password field between hidden and visible text, and passes
 * the login event to the view model's login command.
 */
using System;
using TallerRaldevoApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TallerRaldevoApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {        
        public LoginViewModel ViewModel { get; set; }
       
        public Login()
        {
            InitializeComponent();

            ViewModel = new LoginViewModel();

            BindingContext = ViewModel;

            //Cambia el comportamiento del NavigationStack, ocultando la flecha de back
            NavigationPage.SetHasBackButton(this, false);         
        }

        public void PasswordIcon_Clicked(object sender, EventArgs e)
        {
            // The element named pass is looked up inside myGrid and cast to Entry.
            var entryPassword = (Entry)myGrid.FindByName("pass");

            // Each click flips the masking, so every second click hides the text again.
            if (entryPassword.IsPassword)
            {
                entryPassword.IsPassword = false;                
            }
            else
            {
                entryPassword.IsPassword = true;                
            }            
        }

        private async void GoHome(object sender, EventArgs e)
        {
           // The event args become the command parameter.
           ViewModel.DoLoginCommand.Execute(e);
        }
    }
}
