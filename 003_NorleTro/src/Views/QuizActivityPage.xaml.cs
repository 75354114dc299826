using Acr.UserDialogs;
using NorleTro.Helpers;
using NorleTro.Models.ApiApp;
using NorleTro.Semantics;
using NorleTro.Services.Core;
using NorleTro.Services.Parent;
using NorleTro.ViewModels.Core.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuizActivityPage : ContentPage
    {
		public QuizActivityPage()
		{
			// Prism autowires the view model, which supplies the bound Title and the WebView's
			// Url.
			InitializeComponent();
            // Pages pushed on top show a bare back arrow instead of the quiz title.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
