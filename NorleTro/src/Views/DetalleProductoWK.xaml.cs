/*
 * Code-behind whose only work is loading the XAML layout at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class DetalleProductoWK : ContentPage
    {
        public DetalleProductoWK()
        {
            InitializeComponent();
        }
    }
}
