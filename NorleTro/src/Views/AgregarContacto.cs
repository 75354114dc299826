/*
 * Content page whose constructor publishes itself through a static field, whose tap handler
 * focuses a picker control, and which reports a checkbox's state to callers.
 */
using System;
using NorleTro.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgregarContacto : ContentPage
    {
        /// <summary>
        /// Each construction overwrites this, so it holds the most recent page; it stays null until
        /// one is built.
        /// </summary>
        public static AgregarContacto Instance;

        public AgregarContacto()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Instance = this;
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            PickerExtender.Focus();
            // Only on iOS does the picker keep focus after the tap.
            if(Device.RuntimePlatform != Device.iOS)
                PickerExtender.Unfocus();
        }

        public Boolean ObtenerEstadoCheckPrincipal()
        {
            Boolean result = false;
            // The result equals CheckPrincipal.IsChecked.
            if (CheckPrincipal.IsChecked)
                result = true;
            else
                result = false;
            return result;
        }
    }
}
