/*
 * Code-behind for a page that stores its latest instance in a static field, starts the shared view
 * model each time it appears, and can clear its list selection.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorleTro.ViewModels;

namespace NorleTro.Views
{
    public partial class ProfilePagev2 : ContentPage
    {

        public static ProfilePagev2 Instance;
        public ProfilePagev2()
        {
            Instance = this;
            InitializeComponent ();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ProfilePagev2ViewModel.Instance.Iniciar();
        }

        public void BorrarSeleccionado()
        {
            ItemsView.SelectedItem = null;
        }
    }
}
