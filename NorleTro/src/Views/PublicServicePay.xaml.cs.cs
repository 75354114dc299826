/*
 * Code-behind for a page whose constructor only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class PublicServicePay : ContentPage
    {

        public PublicServicePay()
        {
            InitializeComponent ();
        }
    }
}
