/*
 * Code-behind for a Xamarin.Forms page that builds its XAML layout when constructed.
 */
using NorleTro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPage
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();
            // The empty title makes the back button on pages pushed from here show no text.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
