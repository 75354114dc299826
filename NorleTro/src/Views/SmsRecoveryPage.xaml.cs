/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML; it only loads that
 * layout and sets the back-button title.
 */
using Prism;
using Prism.Unity.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using NorleTro.Controls;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmsRecoveryPage : ContentPage
    {
        #region Constructor
        public SmsRecoveryPage()
        {
            InitializeComponent();
            // This title is used by the back button of pages pushed on top of this one, not by
            // this page.
            NavigationPage.SetBackButtonTitle(this, "");
        }
        #endregion
    }
}
