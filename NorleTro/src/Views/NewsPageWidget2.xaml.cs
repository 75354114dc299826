/*
 * Page code that styles the app's root navigation bar and blanks the back-button title on
 * construction, and can pass navigation parameters to its bound view model.
 */
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPageWidget2 : ContentPage
    {
        public NewsPageWidget2()
        {
            // The casts below require MainPage to be a NavigationPage, or they throw.
            InitializeComponent();
            ((Xamarin.Forms.NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Xamarin.Forms.Color)Application.Current.Resources["PrimaryColor"];
            ((Xamarin.Forms.NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            // An empty title gives pages pushed over this one a back arrow with no text.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }

        public NewsPageWidget2(INavigationParameters parameters)
        {
            // Below, BindingContext must already hold a NewsPageWidget2ViewModel, or the cast
            // throws.
            InitializeComponent();
            ((Xamarin.Forms.NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Xamarin.Forms.Color)Application.Current.Resources["PrimaryColor"];
            ((Xamarin.Forms.NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            ((ViewModels.NewsPageWidget2ViewModel)BindingContext).GetParameterFromPageWithPushNotification(parameters);
        }
    }
}
