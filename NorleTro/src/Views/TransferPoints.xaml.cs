/*
 * Code-behind for a Xamarin.Forms page whose constructor builds its XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class TransferPoints : ContentPage
    {
        public TransferPoints()
        {
            InitializeComponent();
        }
    }
}
