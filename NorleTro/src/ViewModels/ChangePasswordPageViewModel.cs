/*
 * Lets the user change their password. Each of the three password fields has its own show/hide
 * toggle, and one string-parameter command runs either a change or a cancel. A change first checks
 * that every field is filled and that the two new entries match, then posts the change request.
 * After that it logs in again with the new password to refresh the token, the account, the program
 * and the stored session settings. Finally it opens the contact update page or returns home. Every
 * failing step shows the generic popup, with either a server message or a fixed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Services;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using NorleTro.Models.Custom;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    public class ChangePasswordPageViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;


        private string _CurrentPassword;
        private string _NewPassword;
        private string _NewPasswordConfirm;
        private readonly UsuarioSoapService _userSoapService = new UsuarioSoapService();
        /// <summary>
        /// Read from the application resources when the view model is built, so the "PrimaryColor"
        /// key must already exist at that point or the cast fails.
        /// </summary>
        private Color _colorLabelNombre = (Color)Application.Current.Resources["PrimaryColor"];

        /// <summary>
        /// Each field has its own icon/state pair. The state starts true with the first icon
        /// string, and its toggle swaps between two icon strings as the state flips.
        /// </summary>
        private string _IconoPass = "\ue98a";
        private bool _IsPW = true;
        private string _IconoPass1 = "\ue98a";
        private bool _IsPW1 = true;
        private string _IconoPass2 = "\ue98a";
        private bool _IsPW2 = true;

        public string Title { get; set; } = "Cambiar contraseña";

        public ChangePasswordPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _PopUpService = PopUpService;
            // The command's string parameter routes both the change and the cancel action through
            // ChangePasswordAsync.
            ChangePasswordCommand = new DelegateCommand<string>(ChangePasswordAsync);
            EnableDisablePw = new DelegateCommand(EnableDisablePassword);
            EnableDisablePw1 = new DelegateCommand(EnableDisablePassword1);
            EnableDisablePw2 = new DelegateCommand(EnableDisablePassword2);
        }

        public string IconoPass
        {
            get => _IconoPass;

            set => SetProperty(ref _IconoPass, value);
        }

        /// <summary>
        /// State flipped by EnableDisablePw. It starts true, and its value decides which icon
        /// string IconoPass shows.
        /// </summary>
        public bool IsPW
        {
            get => _IsPW;

            set => SetProperty(ref _IsPW, value);
        }

        /// <summary>
        /// Flips the first field's state, then picks the icon that matches the new state. True maps
        /// to the initial icon string; false maps to the other one.
        /// </summary>
        public void EnableDisablePassword()
        {
            IsPW = !IsPW;
            if (IsPW)
            {
                IconoPass = "\ue98a";
            }
            else
            {
                IconoPass = "\ue98b";
            }
        }

        public string IconoPass1
        {
            get => _IconoPass1;

            set => SetProperty(ref _IconoPass1, value);
        }

        public bool IsPW1
        {
            get => _IsPW1;

            set => SetProperty(ref _IsPW1, value);
        }

        /// <summary>
        /// The same toggle for the second field. Its state is separate, so each field changes
        /// independently of the others.
        /// </summary>
        public void EnableDisablePassword1()
        {
            IsPW1 = !IsPW1;
            if (IsPW1)
            {
                IconoPass1 = "\ue98a";
            }
            else
            {
                IconoPass1 = "\ue98b";
            }
        }
     

        public string IconoPass2
        {
            get => _IconoPass2;

            set => SetProperty(ref _IconoPass2, value);
        }

        public bool IsPW2
        {
            get => _IsPW2;

            set => SetProperty(ref _IsPW2, value);
        }

        /// <summary>
        /// The same toggle for the third field.
        /// </summary>
        public void EnableDisablePassword2()
        {
            IsPW2 = !IsPW2;
            if (IsPW2)
            {
                IconoPass2 = "\ue98a";
            }
            else
            {
                IconoPass2 = "\ue98b";
            }
        }

        /// <summary>
        /// Each command runs the toggle for one of the three fields.
        /// </summary>
        public DelegateCommand EnableDisablePw { get; }
        public DelegateCommand EnableDisablePw1 { get; }
        public DelegateCommand EnableDisablePw2 { get; }

        public string CurrentPassword
        {
            get => _CurrentPassword;

            set => SetProperty(ref _CurrentPassword, value);
        }
        public string NewPassword
        {
            get => _NewPassword;

            set => SetProperty(ref _NewPassword, value);
        }
        public string NewPasswordConfirm
        {
            get => _NewPasswordConfirm;
            set => SetProperty(ref _NewPasswordConfirm, value);
        }

       public Color ColorLabelNombre
        {
            get => _colorLabelNombre;
            set => SetProperty(ref _colorLabelNombre, value);
        }

        public DelegateCommand<string> ChangePasswordCommand { get; set; }


        /// <summary>
        /// The command parameter picks the action: "change" or "cancel". Any other value only sends
        /// the analytics event. The event is sent before that check, so cancel taps are tracked as
        /// well.
        /// </summary>
        private async void ChangePasswordAsync(string command)
        {
            try
            {

                Services.GasCall.Track_Event("select_content", new Dictionary<string, string>
                                { { "ParameterTarget", "cambiar_contraseña" },
                                { "ParameterLocation", "general" },
                                { "ParameterType", "button" },
                                { "ParameterText", "cambiar_contrasena"},
                                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString () }
                                });

                if (command == "change")
                {
                    // A null or empty value in any of the three fields stops the flow here, before
                    // any request is made.
                    if (string.IsNullOrEmpty(CurrentPassword) || string.IsNullOrEmpty(NewPassword) ||
                        string.IsNullOrEmpty(NewPasswordConfirm))
                    {
                        var paramatersDialog = new DialogParameters
                    {
                        { "Message", "Todos los campos son obligatorios" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
                    }
                    else
                    {
                        // Only the two new entries are compared with each other; the current
                        // password is sent as entered.
                        if (NewPassword == NewPasswordConfirm)
                        {
                            // This loading popup covers only the change request. It is hidden
                            // before the result is inspected, and shown again for the login.
                            App.Instance.ShowPopupLoading();
                            // NewPasswordVerified is given NewPassword, which at this point equals
                            // NewPasswordConfirm.
                            var cambioClaveRespon = await DataAccess.DataAccess.ModificarClave(
                                            new PostUpdatePassw
                                            {
                                                IDPrograma = NorleTro.Constants.IdProgram,
                                                Usuario = Settings.UserName,
                                                IDTipoEquipoOrigen = NorleTro.Constants.EquipoOrigen,
                                                Password = CurrentPassword,
                                                NewPassword = NewPassword,
                                                NewPasswordVerified = NewPassword
                                            });
                            App.Instance.HidePopup();
                            // A null response, a success, a failure without an Error object, and a
                            // failure with one each lead to a different branch below.
                            if (cambioClaveRespon != null)
                            {
                                if (cambioClaveRespon.CambioExitoso)
                                {
                                    App.Instance.ShowPopupLoading();

                                    // After a successful change, the user is logged in again with
                                    // the new password so that the stored token and session match
                                    // it. The origin type sent is 7 on iOS and 4 on every other
                                    // platform.
                                    var loginDataResult = await NorleTro.Services.Service.LoginUserAsync(new NorleTro.Models.LoginData
                                    {
                                        UserName = Settings.UserName,
                                        Password = NewPassword,
                                        IDPrograma = NorleTro.Constants.IdProgram,
                                        IDTipoEquipoOrigen = (Device.RuntimePlatform == "iOS") ? 7 : 4
                                    });
                                    App.Instance.HidePopup();


                                    if (loginDataResult != null)
                                    {
                                        // The login counts as successful only when IdError is 0
                                        // and the authenticated person id is non-zero.
                                        if (loginDataResult.IdError == 0 && loginDataResult.IdPersonaAutenticada != 0)
                                        {
                                            
                                            // The token is stored with the "Bearer " prefix
                                            // already added.
                                            Settings.jwtToken = "Bearer " + loginDataResult.Token;
                                            // This loading popup spans the affiliate-data, account
                                            // and program requests, and is hidden once the program
                                            // has loaded.
                                            App.Instance.ShowPopupLoading();
                                            await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(Settings.UserName, NorleTro.Constants.IdProgram.ToString());

                                            // The values are copied into locals here and written
                                            // to Settings only after the account and program
                                            // requests below have finished.
                                            string username = Settings.UserName;
                                            string password = NewPassword;
                                            string sessionId = loginDataResult.SessionId;
                                            // FirstOrDefault gives 0 as the account id when
                                            // Cuentas is empty. The role is taken from the first
                                            // entry of RolesPermiteAcceso.
                                            int idCuenta = loginDataResult.Cuentas.FirstOrDefault();
                                            int idRol = loginDataResult.RolesPermiteAcceso.FirstOrDefault().IdRol;
                                            int idPersonaAutenticada = loginDataResult.IdPersonaAutenticada;

                                            // An account that is already loaded is kept; only a
                                            // missing one is fetched for idCuenta.
                                            if (App.CurrentUserAccount == null)
                                            {
                                                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);
                                            }

                                            // The program is fetched every time because the branch
                                            // below reads RequiereActualizarInfoPersona from it.
                                            App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                                            App.Instance.HidePopup();
                                            App.IsLoggedIn = true;
                                            // The session date is recorded in local time from
                                            // DateTime.Now.
                                            Settings.SessionDate = DateTime.Now;
                                            Settings.UserName = username;
                                            Settings.Password = password;
                                            Settings.SessionId = sessionId;
                                            Settings.IdCuenta = idCuenta;
                                            Settings.IdRol = idRol;
                                            Settings.IdPersonaAutenticada = idPersonaAutenticada;

                                            // When the program requires updated personal data, the
                                            // user goes to UpdateContactPage with Home set to
                                            // true. Otherwise the navigation stack is cleared back
                                            // to home.
                                            if (App.CurrentProgram.RequiereActualizarInfoPersona)
                                            {
                                                var nextPar = new NavigationParameters()
                                                {
                                                     {"Home", true}
                                                };
                                                await _navigationService.NavigateAsync("UpdateContactPage", nextPar);
                                            }
                                            else
                                            {
                                                App.Instance.ClearNavigationToHome();
                                            }

                                        }
                                        else
                                        {
                                            // The change succeeded but the login did not: this
                                            // shows the server's MensajeError, or the fixed text
                                            // when that is empty.
                                            var paramatersDialog = new DialogParameters
                                            {
                                                { "Message", string.IsNullOrEmpty(loginDataResult.MensajeError) ? "Ha ocurrido un error creando la nueva contraseña." : loginDataResult.MensajeError },
                                                { "Button", "Aceptar" },
                                                { "SVGImage", "SVGError.svg" }
                                            };
                                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
                                        }

                                    }
                                }

                                else if (cambioClaveRespon.Error == null)
                                {
                                    // The change was not successful and there is no Error object,
                                    // so only the fixed message can be shown.
                                    var paramatersDialog = new DialogParameters
                                    {
                                        { "Message", "Ha ocurrido un error creando la nueva contraseña." },
                                        { "Button", "Aceptar" },
                                        { "SVGImage", "SVGError.svg" }
                                    };
                                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
                                }
                                else
                                {
                                    // An Error object is present: its Mensaje is shown, or the
                                    // fixed text when the message is empty.
                                    var paramatersDialog = new DialogParameters
                                    {
                                        { "Message", cambioClaveRespon.Error == null ? "Ha ocurrido un error creando la nueva contraseña." : (string.IsNullOrEmpty(cambioClaveRespon?.Error.Mensaje) ? "Ha ocurrido un error creando la nueva contraseña." : cambioClaveRespon?.Error.Mensaje) },
                                        { "Button", "Aceptar" },
                                        { "SVGImage", "SVGError.svg" }
                                    };
                                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
                                }
                            }
                            else
                            {
                                // A null response from the change request gets the same fixed
                                // message.
                                var paramatersDialog = new DialogParameters
                                    {
                                        { "Message", "Ha ocurrido un error creando la nueva contraseña." },
                                        { "Button", "Aceptar" },
                                        { "SVGImage", "SVGError.svg" }
                                    };
                                _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
                            }
                        }
                        else
                        {
                            // The new entries differ, so the flow stops here without any request.
                            var paramatersDialog = new DialogParameters
                            {
                                { "Message", "Las claves no coinciden" },
                                { "Button", "Aceptar" },
                                { "SVGImage", "SVGError.svg" }
                            };
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
                        }
                    }
                }
                else if (command == "cancel")
                {
                    
                         // Cancel returns to the previous page without sending any request.
                         await _navigationService.GoBackAsync();
                    
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown in the flow hides the loading popup first, so it does not
                // stay on screen behind the error message.
                App.Instance.HidePopup();
                var paramatersDialog = new DialogParameters
                {
                    { "Message", ex.Message },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog);
            }
        }

        /// <summary>
        /// Empty callback passed to the popups opened by the validation and result branches.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// The three navigation hooks only call the base implementation, so this page loads no data
        /// when it is shown.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }
    }
}
