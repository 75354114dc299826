/*
 * Code-behind for a compiled XAML page that loads its markup and blanks its back-button title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Mvvm;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            InitializeComponent();
            // An empty title leaves only the back arrow on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
