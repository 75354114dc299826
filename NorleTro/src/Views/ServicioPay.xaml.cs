/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its XAML markup.
 */
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using NorleTro.Renderers;
using Prism.Navigation;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace NorleTro.Views
{
    public partial class ServicioPay : ContentPage
    {
        public ServicioPay()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
