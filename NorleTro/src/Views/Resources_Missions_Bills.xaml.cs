/*
 * Code-behind for a compiled-XAML page that only loads its markup-defined layout.
 */
using Lottie.Forms;
using NorleTro.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Resources_Missions_Bills : ContentPage
    {
        public Resources_Missions_Bills()
        {
            // Creates the controls declared in the XAML.
            InitializeComponent();

        }
    }
}
