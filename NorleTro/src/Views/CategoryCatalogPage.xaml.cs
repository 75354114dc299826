/*
 * Code-behind for a compiled XAML page whose list, LstMenuAcceso, has its selection cleared each
 * time the page appears or disappears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryCatalogPage : ContentPage
    {
        public CategoryCatalogPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }
        private void LstMenuAcceso_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        protected override void OnAppearing()
        {
            // ItemSelected fires only when the selection changes, so clearing it here lets the
            // same entry be chosen again after returning.
            LstMenuAcceso.SelectedItem = null;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            LstMenuAcceso.SelectedItem = null;
            base.OnDisappearing();
        }
    }
}
