/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML layout and configures
 * back-button text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillsPage : ContentPage
    {
        public BillsPage()
        {
            // Builds the XAML-declared controls; code touching named elements must run after this.
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
