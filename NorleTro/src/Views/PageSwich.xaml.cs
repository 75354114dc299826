/*
 * Content page that loads its XAML layout with the navigation bar hidden.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class PageSwich : ContentPage
    {
        public PageSwich()
        {
            // Only an enclosing NavigationPage reads this flag.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }
    }
}
