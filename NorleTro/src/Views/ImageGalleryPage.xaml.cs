/*
 * Code-behind for a XAML-compiled content page that loads its layout and adjusts the navigation
 * back-button title.
 */
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageGalleryPage : ContentPage
    {
        public ImageGalleryPage()
        {
            InitializeComponent();
            // Sets the back-button title shown on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
