using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    /// <summary>
    /// The account's transactions: a tab of MyAccountPage, also registered for navigation. The
    /// list comes from TransactionsPageViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsPage : ContentPage
    {
        public TransactionsPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
