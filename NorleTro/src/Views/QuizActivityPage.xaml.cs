/*
 * Code-behind for a compiled XAML page: it loads its markup and blanks the title on back buttons
 * returning here.
 */
using Acr.UserDialogs;
using NorleTro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuizActivityPage : ContentPage
    {
		public QuizActivityPage()
		{
			InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
