/*
 * Checkout page that keeps its continue button disabled until the required checkboxes are ticked,
 * based on two program flags. Each time the page appears, it resets the button, shows or hides
 * sections and asks the view model to load address and contact data. Each checkbox handler updates
 * the view model first and then recomputes the button state through ActivacionesCheckButton.
 * changestatusDesing applies that state by opacity on iOS and by a named style elsewhere.
 */
using System;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutPage : ContentPage
    {
        /// <summary>
        /// Set by the constructor, so it always points at the most recently created page.
        /// </summary>
        public static CheckoutPage Instance;
        public bool isFirstTimeCheck = true;
        public bool isFirstTimeCheckTYC = true;
        public CheckoutPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            // Hides the navigation bar back button and its title.
            NavigationPage.SetHasBackButton(this, false);

            Instance = this;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Starts disabled on every appearance so a state left from an earlier visit doesn't
            // carry over.
            changestatusDesing(false, "ButtonFillAddressDisabled", "FrameEmpty");
            // With the welcome kit flag, no checkboxes are shown, so the button is enabled
            // straight away.
            if (App.CurrentProgram.MostrarWelcomeKit)
            {
                DireccionyContactenos.IsVisible = false;
                SeccionCheck.IsVisible = false;
                changestatusDesing(true, "ButtonFillAddress", "FrameFill");
                SeccionCheckTYC.IsVisible = false;
            }
            else
            {
                DireccionyContactenos.IsVisible = true;
                EditDireccion.IsVisible = App.CurrentProgram.PermiteActualizarDirecciones;
                SeccionCheck.IsVisible = App.CurrentProgram.PermiteActualizarDirecciones;
                SeccionContactenos.IsVisible = App.CurrentProgram.PermiteActualizarDirecciones;
                checkBoxStatus.IsVisible = App.CurrentProgram.PermiteActualizarDirecciones;
                SeccionCheckTYC.IsVisible = true;

                // Contact data is loaded only when addresses can be updated, while address data is
                // always loaded.
                if (App.CurrentProgram.PermiteActualizarDirecciones)
                {
                    (BindingContext as CheckoutPageViewModel).LoadDataContacto();
                }
                (BindingContext as CheckoutPageViewModel).LoadDataDireccion();
            }
            FrameTotal.HasShadow = false;
        }
        public void ActivacionesCheckButton()
        {
            System.Console.WriteLine("Entro activacion boton continuar");
            // When addresses can be updated, both checkboxes must be ticked; otherwise only the
            // terms checkbox matters.
            if (App.CurrentProgram.PermiteActualizarDirecciones)
            {
                if (this.checkBoxStatus.IsChecked && this.checkBoxTYC.IsChecked)
                {
                    changestatusDesing(true, "ButtonFillAddress", "FrameFill");

                    return;
                }
                changestatusDesing(false, "ButtonFillAddressDisabled", "FrameEmpty");


            }
            else
            {
                if (this.checkBoxTYC.IsChecked)
                {
                    changestatusDesing(true, "ButtonFillAddress", "FrameFill");

                    return;
                }
                changestatusDesing(false, "ButtonFillAddressDisabled", "FrameEmpty");
            }

        }

        private void changestatusDesing(Boolean btnContinarActivadoIsEnable, String btnContinarActivadoResource, String botonContinarActivadoResource)
        {
            // iOS shows the disabled state as opacity 0.25 and ignores the style names; other
            // platforms look the style up in the application resources.
            if (Device.RuntimePlatform == "iOS")
            {
                if (btnContinarActivadoIsEnable)
                {
                    btnContinarActivado.Opacity = 1;
                    btnContinarActivado.IsEnabled = btnContinarActivadoIsEnable;
                }
                else
                {
                    btnContinarActivado.Opacity = 0.25;
                    btnContinarActivado.IsEnabled = btnContinarActivadoIsEnable;
                }
            }
            else
            {
                btnContinarActivado.IsEnabled = btnContinarActivadoIsEnable;
                btnContinarActivado.Style = (Style)Application.Current.Resources[btnContinarActivadoResource];
            }
        }
        /// <summary>
        /// The view model is updated before the button state is recomputed from the checkboxes.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            (BindingContext as CheckoutPageViewModel).CheckedChanged();

            ActivacionesCheckButton();
        }

        private void CheckBoxTYC_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            (BindingContext as CheckoutPageViewModel).CheckedChangedTYC();

            ActivacionesCheckButton();
        }
        /// <summary>
        /// Returning false leaves the press unhandled, so the hardware back button still navigates
        /// back even though the toolbar back button is hidden.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
