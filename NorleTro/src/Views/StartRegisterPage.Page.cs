// The constructor, the named fields and the picker handler the code-built InitializeComponent of
// StartRegisterPage (StartRegisterPage.xaml.cs) uses; no other file of the page declares them.
using System;
using FFImageLoading.Forms;
using NorleTro.Renderers;
using Xamarin.Forms;

namespace NorleTro.Views
{
    public partial class StartRegisterPage
    {
        private StackLayout Header;
        private CachedImage Logo;
        private BorderlessPicker PickerExtender;

        public StartRegisterPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            PickerExtender.Focus();
            if (Device.RuntimePlatform != Device.iOS)
            {
                PickerExtender.Unfocus();
            }
        }
    }
}
