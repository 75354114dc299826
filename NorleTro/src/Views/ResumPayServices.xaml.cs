/*
 * Code-behind for a compiled-XAML content page whose constructor only builds the layout declared
 * in markup.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResumPayServices : ContentPage
    {
        public ResumPayServices()
        {
            InitializeComponent();
        }
    }
}
