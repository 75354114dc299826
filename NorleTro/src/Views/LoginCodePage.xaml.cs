/*
 * Code-behind for a login code page that hides the navigation bar, blocks the device back button
 * and, each time the page appears, asks its LoginCodePageViewModel to check onboarding and then
 * validate the phone type.
 */
using Prism.Navigation;
using System;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginCodePage : ContentPage
    {
        public LoginCodePage()
        {
            try
            {
                NavigationPage.SetHasNavigationBar(this, false);
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
            }
            catch (Exception e)
            {
                string message = e.Message;
            }

        }
        /// <summary>
        /// Returning true marks the back press as handled, so the device back button cannot leave
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed() { return true; }
        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
        }
        protected async override void OnAppearing()
        {
            (BindingContext as LoginCodePageViewModel)?.CheckOnboarding();
            base.OnAppearing();
            try
            {
                (this.BindingContext as LoginCodePageViewModel).ValidateIfIsTypePhone();
                string idProgram = Constants.IdProgram.ToString();
            }
            catch (Exception)
            {


            }
        }
    }
}
