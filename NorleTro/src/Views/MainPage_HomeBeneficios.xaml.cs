/*
 * Code-behind for a Xamarin.Forms benefits page: it may drop a toolbar item depending on the
 * program id, passes the integer parameter of tap gestures to the shared benefits view model
 * singleton, and asks the master page view model to refresh the user name each time the page
 * appears.
 */
namespace NorleTro.Views
{ 
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MainPage_HomeBeneficios : global::Xamarin.Forms.ContentPage
    {
		public MainPage_HomeBeneficios()
		{
			this.InitializeComponent ();

            // An empty title leaves pages pushed from here with a back button that shows no text.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");

            if (Constants.IdProgram == 42)
            {
                // Removes whichever toolbar item comes first in the declared order, so reordering
                // the items changes which one disappears.
                this.ToolbarItems.Remove(this.ToolbarItems[0]);
            }
		}

        private void TapGestureRecognizer_TappedBeneficio1(object sender, Xamarin.Forms.TappedEventArgs e)
        {
			// The tap's parameter must be an int, or the cast throws.
			ViewModels.MainPage_HomeBeneficiosViewModel.Instance.NavegacionDetalleBeneficio1((int)e.Parameter);
        }
		private void TapGestureRecognizer_TappedBeneficio2(object sender, Xamarin.Forms.TappedEventArgs e)
        {
			ViewModels.MainPage_HomeBeneficiosViewModel.Instance.NavegacionDetalleBeneficio2((int)e.Parameter);
        }
        
        private void TapGestureRecognizer_TappedBeneficio1(object sender, System.EventArgs e)
        {
			
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (ViewModels.HomeMasterPageViewModel.Instance != null)
            {
                // Queued on the main thread rather than run inline, so the refresh happens after
                // OnAppearing returns.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    ViewModels.HomeMasterPageViewModel.Instance.UpdateUserName();
                });
            }
        }

        private void TapGestureRecognizer_Menu(object sender, System.EventArgs e)
        {
        }
    }
}
