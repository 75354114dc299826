/*
 * Code-behind for a news detail page that blanks the back-button title, stores the newest page in
 * a static field, and, when given navigation parameters, passes them to its view model.
 */
using Prism.Navigation;
using NorleTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsDetailPage : ContentPage
    {
        /// <summary>
        /// Each constructor overwrites this, so it holds the most recently created page.
        /// </summary>
        public static NewsDetailPage instance;
        private NavigationParameters parameters;
        public NewsDetailPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            instance = this;
        }

        public NewsDetailPage(INavigationParameters parameters) : base()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            instance = this;
            // This needs InitializeComponent to have run first, and BindingContext must already be
            // a NewsDetailPageViewModel here.
            var viewModel = BindingContext as NewsDetailPageViewModel;

            viewModel.GetParameterFromPageWithPushNotification(parameters);

        }

        public void CargarUrlWebView() {
        }


    }
}
