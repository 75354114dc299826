/*
 * Sets a new password after a verification step and signs the user in with it. OnNavigatedTo
 * supplies User, Code and IDTipoOrigenVerificacion. ChangePassword validates the two entries,
 * calls Service.ChangePasswordAsync, then logs in with the new password. It then stores the
 * session in Settings and App and opens either UpdateContactPage or home. Validation results are
 * shown through the IsInvalid flags, whose setters also recolor the entries, and each eye toggle
 * flips a visibility flag and its icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Services;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    public class CreatePasswordPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IUtility _utility;
        private UsuarioSoapService _userSoapService;

        private string _newPassword;
        public string NewPassword
        {
            get => _newPassword;
            set => SetProperty(ref _newPassword, value);
        }

        private string _newPasswordConfirm;
        public string NewPasswordConfirm
        {
            get => _newPasswordConfirm;
            set => SetProperty(ref _newPasswordConfirm, value);
        }

        /// <summary>
        /// Both icons start as the same glyph while their visibility flags start false.
        /// </summary>
        private string _IconoPass = "\uE98A";
        public string IconoPass
        {
            get => _IconoPass;
            set => SetProperty(ref _IconoPass, value);
        }
        private string _IconoPass2 = "\uE98A";
        public string IconoPass2
        {
            get => _IconoPass2;
            set => SetProperty(ref _IconoPass2, value);
        }
        public DelegateCommand EnableDisablePw { get; }
        public DelegateCommand EnableDisablePw2 { get; }

        /// <summary>
        /// Traced from the start: the first tap sets SeePassword true and keeps the same glyph, and
        /// the second tap sets it false and switches to the other glyph.
        /// </summary>
        public void EnableDisablePassword()
        {
            SeePassword = !SeePassword;
            if (SeePassword)
                IconoPass = "\uE98A";
            else
                IconoPass = "\uE98B";

        }
        public void EnableDisablePassword2()
        {
            SeePassword2 = !SeePassword2;
            if(SeePassword2)
                IconoPass2 = "\uE98A";
            else
                IconoPass2 = "\uE98B";
        }

        /// <summary>
        /// Read from application resources when the view model is created, so Application.Current
        /// must already hold a "TextColor" resource.
        /// </summary>
        private Xamarin.Forms.Color _colorEntryNewPass = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["TextColor"];
        public Xamarin.Forms.Color ColorEntryNewPass
        {
            get => _colorEntryNewPass;
            set => SetProperty(ref _colorEntryNewPass, value);
        }

        private string _textLabelNewPass = "Contraseña nueva";
        public string TextLabelNewPass
        {
            get => _textLabelNewPass;
            set => SetProperty(ref _textLabelNewPass, value);
        }

        private Xamarin.Forms.Color _colorEntryConfirmPass = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["TextColor"];
        public Xamarin.Forms.Color ColorEntryConfirmPass
        {
            get => _colorEntryConfirmPass;
            set => SetProperty(ref _colorEntryConfirmPass, value);
        }

        private string _textLabelConfirmPass = "Confirmar contraseña";
        public string TextLabelConfirmPass
        {
            get => _textLabelConfirmPass;
            set => SetProperty(ref _textLabelConfirmPass, value);
        }

        /// <summary>
        /// Formatted once at creation from Constants.MinPassLength and never updated afterwards.
        /// </summary>
        private string _textAlertNewPass = string.Format("La contraseña debe tener mínimo {0} caracteres", Constants.MinPassLength);
        public string TextAlertNewPass
        {
            get => _textAlertNewPass;
            set => SetProperty(ref _textAlertNewPass, value);
        }

        private bool _seePassword;
        public bool SeePassword
        {
            get => _seePassword;
            set => SetProperty(ref _seePassword, value);
        }
        private bool _seePassword2;
        public bool SeePassword2
        {
            get => _seePassword2;
            set => SetProperty(ref _seePassword2, value);
        }

        private string _user = string.Empty;
        public string User
        {
            get { return _user; }
            set { SetProperty(ref _user, value); }
        }

        private string _code = string.Empty;
        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        /// <summary>
        /// The color is assigned before SetProperty and on every write, even when the flag does not
        /// change.
        /// </summary>
        private bool _isInvalidPassword;
        public bool IsInvalidPassword
        {
            get { return _isInvalidPassword; }
            set
            {
                ColorEntryNewPass = value ?
                    Constants.ErrorEntryColor :
                    (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["TextColor"];
                SetProperty(ref _isInvalidPassword, value);
            }
        }

        private bool _isInvalidConfirmPassword;
        public bool IsInvalidConfirmPassword
        {
            get { return _isInvalidConfirmPassword; }
            set
            {
                ColorEntryConfirmPass = value ?
                    Constants.ErrorEntryColor :
                    (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["TextColor"];
                SetProperty(ref _isInvalidConfirmPassword, value);
            }
        }

        private int _iDTipoOrigenVerificacion;
        public int IdTipoOrigenVerificacion
        {
            get { return _iDTipoOrigenVerificacion; }
            set { SetProperty(ref _iDTipoOrigenVerificacion, value); }
        }

        public DelegateCommand ChangePasswordCommand { get; private set; }

        private readonly IDialogService _PopUpService;
        public CreatePasswordPageViewModel(INavigationService navigationService, IPageDialogService dialogService, UsuarioSoapService userSoapService, IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _userSoapService = userSoapService;

            // Resolved through the Xamarin DependencyService rather than being injected like the
            // other services.
            _utility = DependencyService.Get<IUtility>();
            ChangePasswordCommand = new DelegateCommand(ChangePassword);
            EnableDisablePw = new DelegateCommand(EnableDisablePassword);
            EnableDisablePw2 = new DelegateCommand(EnableDisablePassword2);
        }

        /// <summary>
        /// Checks run in order: empty new password, empty confirmation, length, then match. The
        /// first three stop without a popup and flag one field. Example: "abc" twice is flagged at
        /// the length check, while "abcdef" and "abcdeg" flag both fields and show the mismatch
        /// popup. The flags are reset to false only after a successful change.
        /// </summary>
        private async void ChangePassword()
        {
            try
            {
                if (string.IsNullOrEmpty(NewPassword))
                {
                    IsInvalidPassword = true;
                    return;
                }

                if (string.IsNullOrEmpty(NewPasswordConfirm))
                {
                    IsInvalidConfirmPassword = true;
                    return;
                }

                if (NewPassword.Length < 6)
                {
                    IsInvalidPassword = true;
                    return;
                }

                if (NewPassword == NewPasswordConfirm)
                {
                    App.Instance.ShowPopupLoading();
                    // Constants are narrowed to byte and short to fit the request fields.
                    var success = await Service.ChangePasswordAsync(new ChangePasswordData
                    {
                        UserName = User,
                        VerifyCode = Code,
                        NewPassword = NewPassword,
                        NewPasswordVerified = NewPasswordConfirm,
                        SourceTypeId = (byte)Constants.EquipoOrigen,
                        ProgramId = (short)Constants.IdProgram
                    });
                    if (success != null)
                    {
                        // Success needs Code 0 and Data true. A null Data makes the cast throw,
                        // which ends in the catch popup.
                        if (success.Code == 0 && (bool)success.Data)
                        {
                            IsInvalidPassword = false;
                            IsInvalidConfirmPassword = false;

                            // The method is recorded as "email" when the verification source is 0
                            // and as "sms" for any other value.
                            GasCall.Track_Event("forgot_password", new Dictionary<string, string> { { "ParameterMethod", IdTipoOrigenVerificacion == 0 ? "email" : "sms" } });

                            // Signs in with the password just set, choosing the device type from
                            // the runtime platform.
                            var result = await Service.LoginUserAsync(new LoginData
                            {
                                UserName = User,
                                Password = NewPassword,
                                IDPrograma = Constants.IdProgram,
                                IDTipoEquipoOrigen = Device.RuntimePlatform == Device.iOS ? 7 : 4
                            });

                            if (result != null)
                            {
                                // A reply counts as a login only with no error id and a nonzero
                                // authenticated person id.
                                if (result.IdError == 0 && result.IdPersonaAutenticada != 0)
                                {
                                    // The bearer token is stored before the data calls that
                                    // follow.
                                    Settings.jwtToken = $"Bearer {result.Token}";
                                    await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(User, Constants.IdProgram.ToString());
                                    var username = User;
                                    var password = NewPassword;
                                    var sessionId = result.SessionId;
                                    var idCuenta = result.Cuentas.FirstOrDefault();
                                    // Cuentas may yield a default value, but an empty
                                    // RolesPermiteAcceso makes the IdRol access throw, which is
                                    // caught below.
                                    var idRol = result.RolesPermiteAcceso.FirstOrDefault().IdRol;

                                    int idAfiliado = result.IdPersonaAutenticada;
                                    // The account is fetched only when none is already held by
                                    // App.
                                    if (App.CurrentUserAccount == null)
                                        App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);
                                    App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                                    App.IsLoggedIn = true;

                                    // Settings are written only after every remote call has
                                    // succeeded, so a failure leaves the previously stored session
                                    // values in place.
                                    Helpers.Settings.SessionDate = DateTime.Now;
                                    Helpers.Settings.UserName = username;
                                    Helpers.Settings.Password = password;
                                    Helpers.Settings.SessionId = sessionId;
                                    Helpers.Settings.IdCuenta = idCuenta;
                                    Helpers.Settings.IdRol = idRol;
                                    Helpers.Settings.IdPersonaAutenticada = idAfiliado;
                                    App.Instance.HidePopup();
                                    // When the program requires updated personal data, the user
                                    // goes to UpdateContactPage with "Home" set. Otherwise
                                    // navigation is reset to home.
                                    if (App.CurrentProgram.RequiereActualizarInfoPersona)
                                    {
                                        var navigationParameters = new NavigationParameters
                                        {
                                            { "Home", true }
                                        };
                                        await _navigationService.NavigateAsync(nameof(Views.UpdateContactPage), navigationParameters);
                                    }
                                    else
                                    {
                                        App.Instance.ClearNavigationToHome();
                                    }

                                }
                                else
                                {
                                    App.Instance.HidePopup();
                                    var dialogParameters = new DialogParameters {
                                { "Message", string.IsNullOrEmpty(result.MensajeError)? "Ha ocurrido un error creando la nueva contraseña." : result.MensajeError },
                                { "Button", "Aceptar" },
                                {"SVGImage", "SVGError.svg"}
                            };
                                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters, CloseDialogCallback);
                                }
                            }
                            else
                            {
                                // A null login reply only hides the popup; no message is shown.
                                App.Instance.HidePopup();
                            }
                        }
                        else
                        {
                            App.Instance.HidePopup();
                            var dialogParameters = new DialogParameters {
                            { "Message", success.Message == null? "Ha ocurrido un error creando la nueva contraseña." : success.Message },
                            { "Button", "Aceptar" },
                            {"SVGImage", "SVGError.svg"}
                        };
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters, CloseDialogCallback);
                        }
                    }
                    else
                    {
                        App.Instance.HidePopup();
                        var dialogParameters = new DialogParameters {
                        { "Message", "Ha ocurrido un error creando la nueva contraseña." },
                        { "Button", "Aceptar" },
                        {"SVGImage", "SVGError.svg"}
                    };
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters, CloseDialogCallback);
                    }
                }
                else
                {
                    // A mismatch flags both fields and explains it in a popup. HidePopup runs here
                    // even though no loading popup was shown on this path.
                    IsInvalidPassword = true;
                    IsInvalidConfirmPassword = true;
                    App.Instance.HidePopup();
                    var dialogParameters = new DialogParameters {
                    { "Message", "Las claves no coinciden" },
                    { "Button", "Aceptar" },
                    {"SVGImage", "SVGError.svg"}
                };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters, CloseDialogCallback);
                }

            }
            catch (Exception exception)
            {
                // Runs whether or not the loading popup had been shown yet.
                App.Instance.HidePopup();
                var dialogParameters = new DialogParameters {
                    { "Message",  exception.Message  },
                    { "Button", "Aceptar" },
                    {"SVGImage", "SVGError.svg"}
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters);
            }
        }

        private async void CloseDialogCallbackExeption(IDialogResult dialogResult)
        {
            await _navigationService.NavigateAsync("LoginPage");
        }
        private void CloseDialogCallback(IDialogResult dialogResult) { }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// User and Code keep their previous values when absent, but IDTipoOrigenVerificacion must
        /// always be passed as an int, because it is unboxed without a check.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters["User"] != null)
            {
                User = (string)parameters["User"];
            }

            if (parameters["Code"] != null)
            {
                Code = (string)parameters["Code"];
            }

            IdTipoOrigenVerificacion = (int)parameters["IDTipoOrigenVerificacion"];
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
