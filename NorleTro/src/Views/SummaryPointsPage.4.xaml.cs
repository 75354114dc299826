/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryPointsPage : ContentPage
    {
        public SummaryPointsPage()
        {
            // Builds the controls declared in the paired XAML; without it the page stays empty.
            InitializeComponent();
        }
    }
}
