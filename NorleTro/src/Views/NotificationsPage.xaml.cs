using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    /// <summary>
    /// The account's notifications, newest first; read ones are grey. A tap opens the detail.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
    {
        public NotificationsPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads however the page was made (Prism or the "Más" menu), and again on the return
            // from a detail, which greys the notification read.
            ((ViewModels.NotificationsPageViewModel)BindingContext).Inicializar();
        }
    }
}
