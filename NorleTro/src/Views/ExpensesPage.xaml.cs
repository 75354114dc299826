using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    /// <summary>
    /// The member's orders ("Mis Redenciones"), a tab of MyAccountPage and a page of its own; its
    /// view model clears the tapped row through Instance.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpensesPage : ContentPage
    {
        public static ExpensesPage Instance;

        public ExpensesPage()
        {
            Instance = this;
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        public void ClearSelection()
        {
            LstOrders.SelectedItem = null;
        }
    }
}
