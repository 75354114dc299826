/*
 * Builds a Xamarin.Forms content page from its compiled XAML and gives its back-button title an
 * empty string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDataPage : ContentPage
    {
        public MyDataPage()
        {
            InitializeComponent();

            // This title shows on the back button of pages pushed on top of this one, not on this
            // page.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
