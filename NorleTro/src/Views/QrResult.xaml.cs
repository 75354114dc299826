/*
 * Code-behind for a compiled XAML content view: the constructor builds its markup, then sets an
 * empty back-button title on it.
 */
using Acr.UserDialogs;
using Prism.Navigation;
using NorleTro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;

namespace NorleTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrResult : ContentView
    {
		public QrResult()
		{
			InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
