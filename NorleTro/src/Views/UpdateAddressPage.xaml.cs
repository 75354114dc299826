/*
 * Xamarin.Forms page built from its compiled XAML, with an empty back-button title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views {
    
    
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class UpdateAddressPage : ContentPage {
        
        public UpdateAddressPage() {
            this.InitializeComponent();
            // Back buttons on pages pushed above this one show no text label.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
