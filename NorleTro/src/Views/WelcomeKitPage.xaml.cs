/*
 * Builds the page, recolors the app's navigation bar (PrimaryColor resource background, white
 * text), and has its view model load data whenever the page appears.
 */
using Xamarin.Forms;

using NorleTro.ViewModels;

namespace NorleTro.Views
{
    public partial class WelcomeKitPage : ContentPage
    {
        public WelcomeKitPage()
        {
            // The app's main page must be a NavigationPage here, or the cast yields null and the
            // color assignments throw.
            InitializeComponent();
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.White;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, including returns from pushed pages, so the data reloads
            // each time; the binding context must be a WelcomeKitPageViewModel.
            base.OnAppearing();

            (BindingContext as WelcomeKitPageViewModel).LoadData();
        }
    }
}
