/*
 * Builds the page from its compiled XAML, then sets the back-button title shown by pages pushed
 * above it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePasswordPage : ContentPage
    {
        public CreatePasswordPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
