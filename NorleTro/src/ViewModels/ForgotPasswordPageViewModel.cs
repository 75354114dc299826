/*
 * Drives the forgot-password screen, where the user enters a user name or email and picks recovery
 * by email or by SMS. Both commands first make sure App.CurrentProgram is loaded, mark the entry
 * invalid on empty input, log an analytics event and set App.TypeVerify. The email path asks
 * SendCodeUtil to send a code, keeps the returned user data in a field, and moves to the recovery
 * code page only after the confirmation popup is closed. The SMS path looks up the affiliate and
 * moves to the SMS page with the masked mobile number, or else shows an alert. Errors are reported
 * to App Center Crashes and shown in a popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Util;
using Plugin.Connectivity;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using NorleTro.Services;

namespace NorleTro.ViewModels
{
    public class ForgotPasswordPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IUtility _utility;
        /// <summary>
        /// Email verification origin, written to App.TypeVerify when the email flow starts.
        /// </summary>
        private const int tipoOrigenVerificacionId = (int)CaseEnums.VerifyOrigen.Email;
        /// <summary>
        /// Filled from the third element of a successful SendCodeUtil response and read later by
        /// the close callback that navigates to the recovery code page; it stays null until a send
        /// succeeds.
        /// </summary>
        private EditUpdateDataUser sendCodewithDataUser;
        private string _username;
        private Color _colorEntryUser = Constants.LabelEntryColor;
        private bool _isInvalidUser;
        /// <summary>
        /// Initial label text; setting IsInvalidUser to false replaces it with a different wording.
        /// </summary>
        private string _textLabelUser = "Usuario / Correo electrónico";
        private readonly IDialogService _PopUpService;

        #region Properties

        public string UserName
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        public Color ColorEntryUser
        {
            get => _colorEntryUser;
            set => SetProperty(ref _colorEntryUser, value);
        }

        public string TextLabelUser
        {
            get => _textLabelUser;
            set => SetProperty(ref _textLabelUser, value);
        }

        public bool IsInvalidUser
        {
            get => _isInvalidUser;
            // Setting this also recolors the entry, using the error color when true and the
            // TextColor application resource when false. When false it also resets the label text;
            // when true the label is left as it is.
            set
            {
                ColorEntryUser = value ? Constants.ErrorEntryColor :
                    (Color)Application.Current.Resources["TextColor"];
                TextLabelUser = value ? TextLabelUser : "Usuario o correo electrónico";
                SetProperty(ref _isInvalidUser, value);
            }
        }
        #endregion
        #region Commands
        public DelegateCommand ValidatePasswordCommand { get; }
        public DelegateCommand SendSmsCommand { get; }
        #endregion
        /// <summary>
        /// The program is fetched in the background when none is cached and is not awaited, which
        /// is why both commands check App.CurrentProgram again before using it.
        /// </summary>
        public ForgotPasswordPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            _utility = DependencyService.Get<IUtility>();
            ValidatePasswordCommand = new DelegateCommand(ValidatePasswordAsync);
            SendSmsCommand = new DelegateCommand(SendSmsAsync);

            if (App.CurrentProgram == null)
            {
                // The continuation assigns the program whenever the load finishes, which can be
                // after a command has already loaded it.
                DataAccess.DataAccess.GetProgramAsync().ContinueWith(result => App.CurrentProgram = result.Result);
            }
        }

        /// <summary>
        /// Declared async void so it can be a DelegateCommand target; any exception is caught below
        /// and shown in a popup that returns to the login page when closed.
        /// </summary>
        private async void ValidatePasswordAsync()
        {
            try
            {

                if (App.CurrentProgram == null)
                {
                    // In this path only, the stored JWT token is cleared before the program is
                    // fetched again.
                    Settings.jwtToken = "";
                    App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                }

                if (string.IsNullOrEmpty(UserName))
                {
                    IsInvalidUser = true;
                    return;
                }
                else
                {
                    
                    // The analytics event records the left-hand button with the Email method, and
                    // ParameterText carries the entered user name.
                    GasCall.Track_Event("forgot_password",
                    new Dictionary<string, string>
                            {
                                                   {"ParameterTarget", "Recuperar" },
                                                   {"ParameterLocation", "Izquierda" },
                                                   {"ParameterType", "Button" },
                    {"ParameterText", UserName.ToString() },
                                                 {"ParameterMethod", "Email" }
                    });

                    App.TypeVerify = tipoOrigenVerificacionId;
                    // The resend attempt count is read from Application.Current.Properties under
                    // IntentosReenvioEmail and defaults to 0. int.Parse throws on a non-numeric
                    // stored value, which ends in the catch block.
                    int number = 0;
                    if (Application.Current.Properties.ContainsKey("IntentosReenvioEmail"))
                    {
                        number = int.Parse(Application.Current.Properties["IntentosReenvioEmail"].ToString());
                    }
                    // The check is inclusive. With a program limit of 3, a stored count of 3 still
                    // sends a code, while 4 shows the program's resend error message.
                    if (number <= App.CurrentProgram.IntentosReenvioMensajesPassword)
                    {
                        // The response is read as an object array: [0] is a status where 0 means
                        // success, [1] is the message to show, and [2] is the user data returned
                        // on success.
                        object[] responseSendCode = await SendCodeUtil.SendCodeUtilAsync((int)CaseEnums.IDPagina.RECOVERY_PASSWORD, (int)CaseEnums.Mensajes.RECOVERY_PASSWORD, "recuperes la contraseña", UserName);
                        if ((int)responseSendCode[0] == 0)
                        {
                            sendCodewithDataUser = (EditUpdateDataUser)responseSendCode[2];

                            var parametersAfiliado = new DialogParameters();
                            parametersAfiliado.Add("Message", (string)responseSendCode[1]);
                            parametersAfiliado.Add("Button", "Aceptar");
                            parametersAfiliado.Add("SVGImage", "SVGError.svg");
                            // Navigation is done in the close callback, so the user reads the
                            // message before moving on to the recovery code page.
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersAfiliado, CloseDialogCallbackNavigateRecoveryCodePage);

                            return;
                        }
                        else
                        {
                            CallAlert.CallAlertDefault((string)responseSendCode[1], CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                        }
                    }
                    else
                    {
                        CallAlert.CallAlertDefault(App.CurrentProgram.MensajeErrorReenvioMensajesPassword, CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                    }
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // Any failure in this flow, including a program that cannot be loaded, sends the
                // user back to the login page once the alert is closed.
                CallAlert.CallAlertDefault("Ha ocurrido un error inesperado 1x02", CloseDialogCallbackNavigatrionLoginPage, _PopUpService, "SVGError.svg", "Aceptar");
            }
        }

        /// <summary>
        /// Empty callback for alerts that only need to be dismissed.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        /// <summary>
        /// Passes the user name, the email origin and the user data cached from the successful send
        /// on to the recovery code page.
        /// </summary>
        private async void CloseDialogCallbackNavigateRecoveryCodePage(IDialogResult dialogResult)
        {
            var parameter = new NavigationParameters
                        {
                            { "User", UserName },
                            {"IDTipoOrigenVerificacion", (int)CaseEnums.VerifyOrigen.Email},
                            { "SendCodewithDataUser", sendCodewithDataUser }
                        };

            await _navigationService.NavigateAsync(AppPages.RecoveryCodePage.ToString(), parameter);
        }

        /// <summary>
        /// Unlike the email path, this one neither clears the JWT nor checks a resend limit. It
        /// shows a loading popup while the affiliate is fetched.
        /// </summary>
        private async void SendSmsAsync()
        {
            try
            {
                if (App.CurrentProgram == null)
                {
                    App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                }

                if (string.IsNullOrEmpty(UserName))
                {
                    IsInvalidUser = true;
                    return;
                }
                else
                {
                    
                    GasCall.Track_Event("forgot_password",
                    new Dictionary<string, string>
                            {
                                                   {"ParameterTarget", "Recuperar" },
                                                   {"ParameterLocation", "Derecha" },
                                                   {"ParameterType", "Button" },
                    {"ParameterText", UserName.ToString() },
                                                 {"ParameterMethod", "SMS" }
                    });

                    App.TypeVerify = (int)CaseEnums.VerifyOrigen.SMS;
                    App.Instance.ShowPopupLoading(false);
                    // The affiliate is looked up by the entered name and the program id. The
                    // loading popup is hidden right after the call, before any branching.
                    Afiliado afiliado = await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(UserName, Constants.IdProgram.ToString());

                    App.Instance.HidePopup();
                    if (afiliado != null)
                    {
                        // A non-empty masked mobile number is needed to continue, and only that
                        // masked value is passed to the SMS page.
                        if (!String.IsNullOrEmpty(afiliado.TelefonoMovilOculto))
                        {
                            IsInvalidUser = false;
                            var parameter = new NavigationParameters
                            {
                                { "User", UserName },
                                { "Number", afiliado.TelefonoMovilOculto }
                            };

                            await _navigationService.NavigateAsync(AppPages.SmsRecoveryPage.ToString(), parameter);
                        }
                        else
                        {
                            // When there is no number, the first error message from the server is
                            // shown in preference to the generic text.
                            if (afiliado.LstErrores.Any())
                                CallAlert.CallAlertDefault(afiliado.LstErrores.First().Mensaje, CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                            else
                                CallAlert.CallAlertDefault("El usuario no cuenta con un número de celular registrado", CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                        }
                    }
                    else
                    {
                        // A null affiliate is treated as a failed lookup and gets a retry message.
                        CallAlert.CallAlertDefault("Ha ocurrido un problema validando el usuario, intentalo de nuevo en un momento", CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                    }
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // The loading popup is hidden here too, because the exception may be thrown while
                // it is still shown; the raw exception message is then displayed.
                App.Instance.HidePopup();
                var parametersAfiliado = new DialogParameters();
                parametersAfiliado.Add("Message", ex.Message);
                parametersAfiliado.Add("Button", "Aceptar");
                parametersAfiliado.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersAfiliado);
            }
        }

        /// <summary>
        /// Close callback that returns to the login page after an unexpected error.
        /// </summary>
        private async void CloseDialogCallbackNavigatrionLoginPage(IDialogResult dialogResult)
        {
            await _navigationService.NavigateAsync(AppPages.LoginPage.ToString());
        }

    }
}
