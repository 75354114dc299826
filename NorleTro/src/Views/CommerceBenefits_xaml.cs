/*
 * Code-behind for a XAML-compiled Xamarin.Forms page, whose constructor loads its markup and sets
 * the back-button title used by pages pushed on top of it.
 */
namespace NorleTro.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CommerceBenefits : global::Xamarin.Forms.ContentPage {

        public CommerceBenefits() {
            this.InitializeComponent();
            global::Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
