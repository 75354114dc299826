/*
 * Compiled XAML page whose constructor loads its markup-defined layout and blanks the back-button
 * title.
 */
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BalancePage : ContentPage
    {
        public BalancePage()
        {
            InitializeComponent();
            // Applies to the back button shown on pages pushed after this one.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
