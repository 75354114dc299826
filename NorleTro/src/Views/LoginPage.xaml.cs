/*
 * Sets up the login page: hides the navigation bar, swallows the hardware back button, and on each
 * appearance asks a bound login view model to check onboarding before swapping the logo for one
 * program id.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            try { 
                NavigationPage.SetHasNavigationBar(this, false);
                InitializeComponent();
                // The empty title drops the text beside the back arrow on pages pushed over this
                // one.
                NavigationPage.SetBackButtonTitle(this, "");
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the press, so the back button can't pop this page.
            return true;
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
           
        }

        protected override async void OnAppearing()
        {
            (BindingContext as ViewModels.LoginPageViewModel)?.CheckOnboarding();

            // The onboarding check runs first; the cast skips it when BindingContext is null or
            // another type.
            base.OnAppearing();

            try { 
            if( Constants.IdProgram == 53)
            {
                Logo.Source= "APPlogo2.png";
                }
            }catch(Exception ex) { }
        }
    }
}
