/*
 * Builds a Xamarin.Forms page from its compiled XAML and shows it without a navigation bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarningPage : ContentPage
    {
        public WarningPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // An empty title leaves pages pushed after this one with a back button that has no
            // text.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
