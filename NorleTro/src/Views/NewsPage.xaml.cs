using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    /// <summary>
    /// News: the newest item featured above the others. Opened from the menu, or with the
    /// parameters of a push notification (its VM then opens the item it names).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        public NewsPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        public NewsPage(INavigationParameters parameters)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            ((ViewModels.NewsPageViewModel)BindingContext).GetParameterFromPageWithPushNotification(parameters);
        }
    }
}
