/*
 * Sets up a page compiled from XAML, whose constructor loads its markup and hides back-button
 * text.
 */
namespace NorleTro.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SaveBillPage : Xamarin.Forms.ContentPage
    {
        #region Constructor
        public SaveBillPage()
        {
            InitializeComponent();
            // Pages pushed on top of this one show a back button without a title.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }
        #endregion
    }
}
