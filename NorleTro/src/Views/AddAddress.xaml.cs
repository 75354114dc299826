/*
 * Code-behind for a page that only loads its XAML layout.
 */
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class AddAddress : ContentPage
    {
        public AddAddress()
        {
            InitializeComponent();
        }
    }
}
