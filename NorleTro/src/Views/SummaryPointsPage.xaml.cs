/*
 * Code-behind for a page with a back button and a next button, each shown full and enabled or
 * dimmed and disabled according to a view model's check. The constructor sets the navigation bar
 * colours, the buttons' starting state and two labels' visibility from the program's menu access
 * list. Each click handler asks the view model, then passes the result to changestatusDesing,
 * which sets opacity and IsEnabled on both buttons. The first button passed to the helper is the
 * one the check governs.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryPointsPage : ContentPage
    {
        public SummaryPointsPage()
        {
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            NavigationPage.SetBackButtonTitle(this, "");
            this.btnatras.IsEnabled = false;
            this.btnsiguiente.IsEnabled = true;
            // Overrides the IsEnabled settings above, because the flags false and true never both
            // pass. A true back check leaves back full and next dimmed to 0.25; a false one dims
            // back and keeps next enabled. The as-cast needs BindingContext to already be a
            // SummaryPointsPageViewModel, or the call throws.
            changestatusDesing(false, true, "ButtonFillAddressDisabled", (this.BindingContext as ViewModels.SummaryPointsPageViewModel).ValidarsihaymasdatosAtras(), this.btnatras, this.btnsiguiente);
            // Any entry with IDMenu 921 shows lblFacturas, and several matching entries count the
            // same as one.
            var menusfactura = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu == 921).Count();
            if (menusfactura > 0)
            {
                this.lblFacturas.IsVisible = true;
            }
            else
            {
                this.lblFacturas.IsVisible = false;
            }
            // Same rule for lblMisiones with IDMenu 918.
            var menus = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu == 918).Count();
            if (menus > 0)
            {
                this.lblMisiones.IsVisible = true;
            }
            else
            {
                this.lblMisiones.IsVisible = false;
            }
        }

        private void btnatras_Clicked(object sender, EventArgs e)
        {
            // A passing check makes both buttons full and enabled; a failing one dims and disables
            // back while keeping next enabled.
            var validaratras = (this.BindingContext as ViewModels.SummaryPointsPageViewModel).ValidarsihaymasdatosAtras();
            if (validaratras == true)
            {
                this.btnatras.IsEnabled = true;
                this.btnsiguiente.IsEnabled = true;
                changestatusDesing(true, true, "ButtonFillAddress", validaratras, this.btnatras, this.btnsiguiente);
            }
            else
            {
                this.btnatras.IsEnabled = false;
                this.btnsiguiente.IsEnabled = true;
                changestatusDesing(false, true, "ButtonFillAddressDisabled", validaratras, this.btnatras, this.btnsiguiente);
            }
        }

        private void btnsiguiente_Clicked(object sender, EventArgs e)
        {
            var validarsiguiente = (this.BindingContext as ViewModels.SummaryPointsPageViewModel).ValidarsihaymasdatosSiguiente();
            if (validarsiguiente == true)
            {
                this.btnatras.IsEnabled = true;
                this.btnsiguiente.IsEnabled = true;
                // Next is passed first here, so a failed check dims next instead, mirroring the
                // back handler.
                changestatusDesing(true, true, "ButtonFillAddress", validarsiguiente, this.btnsiguiente, this.btnatras);
            }
            else
            {
                this.btnatras.IsEnabled = true;
                this.btnsiguiente.IsEnabled = false;
                changestatusDesing(false, true, "ButtonFillAddressDisabled", validarsiguiente, this.btnsiguiente, this.btnatras);
            }
        }

        /// <summary>
        /// The check decides the outcome. When it passes, both buttons go full only if both flags
        /// are true; otherwise the first stays enabled and the second is dimmed to 0.25 and
        /// disabled. When it fails, the first is dimmed and disabled and the second is enabled at
        /// full opacity.
        /// </summary>
        void changestatusDesing(bool btnSiguienteIsEnable, bool btnAtrasIsEnable, string btnContinarActivadoResource, bool funcionValidarAtrasoAdelante, Button AtrasoSiguienteOpaco, Button AtrasoSiguienteOK)
        {
            if (funcionValidarAtrasoAdelante)
            {
                if (btnSiguienteIsEnable && btnAtrasIsEnable)
                {
                    AtrasoSiguienteOpaco.Opacity = 1;
                    AtrasoSiguienteOpaco.IsEnabled = true;

                    AtrasoSiguienteOK.Opacity = 1;
                    AtrasoSiguienteOK.IsEnabled = true;
                }
                else
                {
                    AtrasoSiguienteOpaco.Opacity = 1;
                    AtrasoSiguienteOpaco.IsEnabled = true;

                    AtrasoSiguienteOK.Opacity = 0.25;
                    AtrasoSiguienteOK.IsEnabled = false;
                }
            }
            else
            {
                if (AtrasoSiguienteOpaco != null)
                {
                    AtrasoSiguienteOpaco.Opacity = 0.25;
                    AtrasoSiguienteOpaco.IsEnabled = false;

                    AtrasoSiguienteOK.Opacity = 1;
                    AtrasoSiguienteOK.IsEnabled = true;
                }
                else
                {
                    AtrasoSiguienteOpaco.Opacity = 1;
                    AtrasoSiguienteOpaco.IsEnabled = true;

                    AtrasoSiguienteOK.Opacity = 1;
                    AtrasoSiguienteOK.IsEnabled = true;
                }
            }
        }
    }
}
