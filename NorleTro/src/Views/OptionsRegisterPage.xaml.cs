/*
 * Builds a compiled XAML page whose constructor loads its layout, blanks the back-button title and
 * recolors the shared navigation bar with the PrimaryColor resource and white text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OptionsRegisterPage : ContentPage
    {
        public OptionsRegisterPage()
        {
            InitializeComponent();

            // Pages pushed on top of this one show a back button without text.
            NavigationPage.SetBackButtonTitle(this, "");

            (Application.Current.MainPage as NavigationPage).BarBackgroundColor
                = (Color)Application.Current.Resources["PrimaryColor"];

            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.White;
        }
    }
}
