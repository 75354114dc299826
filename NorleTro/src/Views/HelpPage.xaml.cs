/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML layout and blanks the
 * back-button title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        public HelpPage()
        {
            InitializeComponent();
            // Applies to the back button on pages pushed from this one, leaving only the arrow.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
