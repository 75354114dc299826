/*
 * Onboarding page that, once built, turns the navigation bar transparent with white text. This
 * expects MainPage to be a NavigationPage, or the constructor throws.
 */
using NorleTro.Controls;
namespace NorleTro.Views
{
    public partial class WizardOnboarding : Xamarin.Forms.ContentPage
    {
        public WizardOnboarding()
        {
            InitializeComponent();

            (Xamarin.Forms.Application.Current.MainPage as Xamarin.Forms.NavigationPage).BarBackgroundColor = Xamarin.Forms.Color.Transparent;
            (Xamarin.Forms.Application.Current.MainPage as Xamarin.Forms.NavigationPage).BarTextColor = Xamarin.Forms.Color.White;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, so LoadData is called again each time the page is shown.
            base.OnAppearing();
            (BindingContext as ViewModels.WizardOnboardingViewModel).LoadData();
        }
    }
}
