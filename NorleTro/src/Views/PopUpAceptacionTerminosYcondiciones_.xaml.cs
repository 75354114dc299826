/*
 * Shows a popup with a web view of the terms and conditions, passing the current program, person
 * and account ids as query parameters. Rejecting only closes the popup. Accepting sends an
 * acceptance request built from the stored settings, and on success reloads the current program
 * and then resumes the screen that opened the popup, as chosen by the invoker passed to the
 * constructor.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorleTro.Helpers;
using static NorleTro.Models.Enums.CaseEnums;
using NorleTro.ViewModels;
using NorleTro.Models.Rest;
using NorleTro.DataAccess;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpAceptacionTerminosYcondiciones : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Set once in the constructor and read only after a successful acceptance, to pick which
        /// view model to resume.
        /// </summary>
        InvokerPopUp_TerminosContrasenia Invoker;

        public PopUpAceptacionTerminosYcondiciones(string URL, InvokerPopUp_TerminosContrasenia invoker)
        {
            
            InitializeComponent();
            Invoker = invoker;
            // The query begins with '?', so URL must not already carry a query string; ids 5, 7, 9
            // give URL + "?IdPrograma=5&IDPersona=7&IDCuenta=9".
            webView.Source = URL +
                string.Format("?IdPrograma={0}&IDPersona={1}&IDCuenta={2}", App.CurrentProgram.IdPrograma, App.CurrentAccount.IDPersona, App.CurrentAccount.IDCuenta);
        }

        async void OnButtonRejectTYC(object sender, EventArgs e)
        {
            PopupNavigation.PopAsync(true);
        }
        async void OnButtonAceptTYC(object sender, EventArgs e)
        {
            AcpTerminosCondiciones request = new AcpTerminosCondiciones
            {
                Usuario = Settings.UserName,
                IDPrograma = (short)Constants.IdProgram,
                IDTipoEquipoOrigen = (byte)Constants.EquipoOrigen,
                AceptaTerminos = true,
                IDPersona = Settings.IdPersonaAutenticada,
                Password = Settings.Password
            };

            var response = await DataAccess.DataAccess.AceptarTerminosCondiciones(request);
            if (response.CambioExitoso)
            {
                // Reloaded before the switch so the resumed view models see the updated program.
                App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();

                // Any other invoker value resumes nothing.
                switch (Invoker)
                {
                    case InvokerPopUp_TerminosContrasenia.Main:
                        MainPageViewModel.Instance.Inicializar();
                        break;
                    case InvokerPopUp_TerminosContrasenia.Beneficios:
                        MainPage_HomeBeneficiosViewModel.Instance.Inicializar();
                        break;
                    case InvokerPopUp_TerminosContrasenia.Comprar:
                        ShoppingCartPageViewModel.Instance.Continue();
                        break;
                    
                }
                
            }
            // Runs whether or not CambioExitoso was true, so a failed acceptance also closes the
            // popup.
            PopupNavigation.Instance.RemovePageAsync(this, true);
        }
    }
}
