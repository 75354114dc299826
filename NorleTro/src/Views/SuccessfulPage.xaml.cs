/*
 * Page with no back button that forwards hardware back presses and each appearance to its view
 * model, clearing navigation to home when the view model asks for it.
 */
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class SuccessfulPage
    {
        public SuccessfulPage()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnAppearing();
            ((SuccessfulPageViewModel)BindingContext).GotoHome();
            // Returning false lets Xamarin.Forms go on with its default back navigation after the
            // view model call.
            return false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (((SuccessfulPageViewModel)BindingContext).GoToHome())
                App.Instance.ClearNavigationToHome();
        }
    }
}
