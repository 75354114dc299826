/*
 * Page without a toolbar back button; a hardware back press calls the view model's GotoHome
 * instead of popping the page.
 */
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SucessFulMixPayPage : ContentPage
    {
        public SucessFulMixPayPage()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);

        }

        protected override bool OnBackButtonPressed()
        {
            base.OnAppearing();
            ((SucessFulMixPayPageViewModel)BindingContext).GotoHome();
            // True marks the press handled, so no default pop follows.
            return true;
        }
    }
}
