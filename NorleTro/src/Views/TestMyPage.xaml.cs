/*
 * Sets up a XAML-defined page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class TestMyPage : ContentPage
    {
        public TestMyPage()
        {
            InitializeComponent();

            // Applies to the back button on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");
        }   
    }
}
