/*
 * Drives a two-step terms screen and then registers and signs in the new member. The page first
 * shows the terms URL, and Continue swaps the visibility flags and loads the program conditions
 * URL. The Register data arrives through the "UsuarioApp" navigation parameter in OnNavigatedTo,
 * so that must run before the register command. RegistrarUsuario registers, logs in with the same
 * password, stores the JWT and session values in Settings, and then opens either the contact
 * update page or home. Errors appear in the generic popup: code 938 closes back to the root page,
 * and other codes go back one page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Helpers;
using NorleTro.DataAccess;
using Xamarin.Forms;
using Prism.Services.Dialogs;
using Prism.Navigation;
using Prism.Services;
using NorleTro.Services;
using Prism.Commands;
using NorleTro.Models;
using Prism.Mvvm;

namespace NorleTro.ViewModels
{
    public class AcceptTerminosViewModel : BindableBase, INavigationAware
    {
        // APIs
        private INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IDialogService _PopUpService;

        //VARIABLES 
        private Register UsuarioAPP;

        private string _url;
        /// <summary>
        /// The constructor sets this to the terms address and Continue replaces it with the program
        /// conditions address. Any exception from SetProperty is discarded, which leaves the value
        /// unchanged.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set
            {
                try
                {
                    SetProperty(ref _url, value);
                }
                catch (Exception ex)
                {

                }
            }
        }

        private string _title = string.Empty;
        public string Title
        {
            get { return _title; }
            set
            {
                SetProperty(ref _title, value);
            }
        }

        private bool _verAviso;
        /// <summary>
        /// Always the opposite of VerTerminos: it starts false and Continue sets it to true.
        /// </summary>
        public bool VerAviso
        {
            get { return _verAviso; }
            set
            {
                SetProperty(ref _verAviso, value);
            }
        }

        private bool _verTerminos;
        public bool VerTerminos
        {
            get { return _verTerminos; }
            set
            {
                SetProperty(ref _verTerminos, value);
            }
        }

        //COMANDOS
        public DelegateCommand ContinueCommand { get; set; }

        /// <summary>
        /// Bound to RegistrarUsuario. The Register data it uses is only set once OnNavigatedTo has
        /// run.
        /// </summary>
        public DelegateCommand ResgisterCommand { get; set; }

        public AcceptTerminosViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;

            //COMANDOS
            ContinueCommand = new DelegateCommand(Continue);
            ResgisterCommand = new DelegateCommand(RegistrarUsuario);

            // Reads App.CurrentProgram, so a program must already be loaded when this view model
            // is built.
            Url = App.CurrentProgram.UrlTerminosCondicionesApp;
            VerTerminos = true;
            VerAviso = false;
            App.Instance.HidePopup();

        }

        /// <summary>
        /// Nothing is awaited here, so the step change happens synchronously. Calling it again sets
        /// the same values.
        /// </summary>
        private async void Continue()
        {
            VerTerminos = false;
            VerAviso = true;
            Url = App.CurrentProgram.UrlCondicionesProgramaApp;
        }

        /// <summary>
        /// Registers the member, then signs in with the same password and stores the session. A
        /// null result from the service ends silently after the loading popup is hidden.
        /// </summary>
        private async void RegistrarUsuario()
        {
            try
            {
                // Every branch below hides this loading popup before it returns, navigates or
                // shows a dialog.
                App.Instance.ShowPopupLoading(false);
                // If IdTipoIdentificacion has no value, .Value throws, and the catch at the end
                // shows that message. A null UsuarioAPP also ends up in that catch.
                var result = await Service.RegisterUserAsync(UsuarioAPP.Nombres, UsuarioAPP.Apellidos, UsuarioAPP.Email,
                    UsuarioAPP.Password, UsuarioAPP.Email, string.Empty, string.Empty, UsuarioAPP.IdTipoIdentificacion.Value, UsuarioAPP.NumeroIdentificacion, true,
                    Constants.IdProgram, Constants.EquipoOrigen, UsuarioAPP.Indicativo, UsuarioAPP.TelefonoMovil, UsuarioAPP.CodigoInvitacion, null, null, null);

                if (result != null)
                {
                    if (result.IdError == 0)
                    {
                        // Recorded as soon as registration succeeds, before login, so a sign-up is
                        // tracked even when the login that follows fails.
                        GasCall.Track_Event("sign_up", new Dictionary<string, string>()
                        {
                            { "kParameterContentType", "correo"}
                        });

                        // The login uses the UserName returned by registration and the password
                        // that was just entered. iOS sends device type 7 and every other platform
                        // sends 4.
                        LoginResponse login = await Service.LoginUserAsync(new LoginData
                        {
                            UserName = result.UserName,
                            Password = UsuarioAPP.Password,
                            IDPrograma = Constants.IdProgram,
                            IDTipoEquipoOrigen = Device.RuntimePlatform == "iOS" ? 7 : 4
                        });

                        // A null login makes the comparison false, so a failed sign-in after a
                        // successful registration only closes the loading popup.
                        if (login?.IdError == 0 && login.IdPersonaAutenticada != 0)
                        {
                            //Guardar JWT
                            Helpers.Settings.jwtToken = "Bearer " + login.Token;

                            //Asignar Afiliado
                            await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(UsuarioAPP.Email, Constants.IdProgram.ToString());

                            string username = result.UserName;
                            string password = UsuarioAPP.Password;
                            string sessionId = login.SessionId;
                            // When the account list is empty this is the default 0, which then
                            // goes into the account lookup and Settings.IdCuenta.
                            int idCuenta = login.Cuentas.FirstOrDefault();
                            int idRol = login.RolesPermiteAcceso.FirstOrDefault().IdRol;
                            int idPersonaAutenticada = login.IdPersonaAutenticada;

                            // An account already loaded is kept, and only a missing one is fetched
                            // by the new idCuenta.
                            if (App.CurrentUserAccount == null)
                            {
                                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);
                            }

                            // The program is reloaded after login, and the
                            // RequiereActualizarInfoPersona check below reads this refreshed
                            // value.
                            App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();

                            // The session is persisted here, including the plain password, before
                            // any navigation starts.
                            App.IsLoggedIn = true;
                            Settings.SessionDate = DateTime.Now;
                            Settings.UserName = username;
                            Settings.Password = password;
                            Settings.SessionId = sessionId;
                            Settings.IdCuenta = idCuenta;
                            Settings.IdRol = idRol;
                            Settings.IdPersonaAutenticada = idPersonaAutenticada;

                            App.Instance.HidePopup();

                            // The "Home" flag goes to UpdateContactPage, and the return skips the
                            // jump home, so only one of the two navigations happens.
                            if (App.CurrentProgram.RequiereActualizarInfoPersona)
                            {
                                var parameters = new NavigationParameters();
                                parameters.Add("Home", true);
                                await _navigationService.NavigateAsync("UpdateContactPage", parameters);
                                return;
                            }

                            App.Instance.ClearNavigationToHome();

                        }
                        else
                        {
                            App.Instance.HidePopup();
                        }

                    }
                    else
                    {

                        // Both branches show MensajeError from the service. They differ only in
                        // the close callback: 938 returns to the root, and any other code goes
                        // back one page.
                        if (result.IdError ==  938)
                        {
                            App.Instance.HidePopup();

                            var parameters = new DialogParameters();
                            parameters.Add("Message", result.MensajeError);
                            parameters.Add("Button", "Aceptar");
                            parameters.Add("SVGImage", "SVGError.svg");

                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackHome);


                        }
                        else
                        {
                            App.Instance.HidePopup();

                            var parameters = new DialogParameters();
                            parameters.Add("Message", result.MensajeError);
                            parameters.Add("Button", "Aceptar");
                            parameters.Add("SVGImage", "SVGError.svg");

                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                        }
                       
                    }
                }
                else
                {
                    App.Instance.HidePopup();
                }
            }
            catch (Exception exp)
            {
                // Catches failures from any step, including those after a successful registration,
                // and shows the raw exception message. The dialog has no close callback, so the
                // page stays open.
                App.Instance.HidePopup();

                var parameters = new DialogParameters();
                parameters.Add("Message", exp.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }

        /// <summary>
        /// The dialog result is ignored and GoBackAsync is not awaited, so closing any error dialog
        /// goes back one page.
        /// </summary>
        private async void CloseDialogCallback(IDialogResult dialogResult)
        {
            _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Used only for error 938. It clears the stack back to the root page.
        /// </summary>
        private async void CloseDialogCallbackHome(IDialogResult dialogResult)
        {
            _navigationService.GoBackToRootAsync();
        }

        #region Navigation Events
        /// <summary>
        /// The cast throws if the "UsuarioApp" value is not a Register.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            UsuarioAPP = (Register)parameters["UsuarioApp"];
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }
        #endregion
    }
}
