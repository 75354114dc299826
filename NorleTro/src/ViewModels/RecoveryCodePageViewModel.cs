/*
 * View model for a page where the user types a verification code sent by email or SMS, then either
 * confirms edited profile data, continues to another page, sets a new password, or logs in with
 * the code. OnNavigatedTo reads the navigation parameters into sendCodewithDataUser, UserData,
 * User and NavigationScreen and picks the title, logo and texts; the commands all read
 * sendCodewithDataUser, which only OnNavigatedTo assigns. The constructor starts a 120-second
 * countdown that reveals the request-new-code option when it ends. ValidateCode picks a back-end
 * call by IDConcepto, and concept 56 goes through getLogin, which asks for an arithmetic captcha
 * after repeated failures. SendCodeAsync and SendEmail resend the code through sendDataUtil, and
 * resend counts are kept in Application.Current.Properties across pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;

using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using NorleTro.Util;
using NorleTro.Views;

using Xamarin.Essentials;
using Xamarin.Forms;

using Color = Xamarin.Forms.Color;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Bindable state and commands for the code-entry page; Prism calls the navigation methods and
    /// the page binds to the properties and commands.
    /// </summary>
    public class RecoveryCodePageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        #region Attributes
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IUtility _utility;
        /// <summary>
        /// Edited profile data from the previous page; when set, a validated code saves it instead
        /// of navigating onward.
        /// </summary>
        private EditUser UserData;
        /// <summary>
        /// Request object shared by every command: its IDConcepto picks the validation path,
        /// IDTypeNotification the channel, and Codigo receives the typed code before validation.
        /// </summary>
        private EditUpdateDataUser sendCodewithDataUser;
        private readonly IDialogService _PopUpService;
        private bool _isVisibleEmail;
        /// <summary>
        /// Set only in the reset-password branch of OnNavigatedTo and passed to SendCodeUtilAsync
        /// on each resend; it stays empty in the other branches.
        /// </summary>
        string useremail = "";
        public bool IsVisibleEmail
        {
            get { return _isVisibleEmail; }
            set { SetProperty(ref _isVisibleEmail, value); }
        }
        public string TextLabelCode
        {
            get { return _textLabelCode; }
            set { SetProperty(ref _textLabelCode, value); }
        }
        /// <summary>
        /// Page to open after a valid code when no UserData was given; it receives the request
        /// object under "CodeValidation".
        /// </summary>
        public string NavigationScreen { get; set; }
        private string _Logo;
        private string _TextTypeRecovery;
        private string _TextEmail;
        private string _TextCounter;
        private string _TextGetNewCode;
        private double _ProgressValue;
        private double _Maximum;
        private double _Minimum;
        private bool _isVisibleGetNewCode;
        private bool _isVisibleAditionalText;
        private string _TitleData;

        /// <summary>
        /// Copy of the "RecoveryTypePhone" application property; SendCodeAsync sends with
        /// notification type 49 when true and 46 when false.
        /// </summary>
        private bool IsTypePhone
        {
            get; set;
        }

        private string _textLabelCode = "Digita el código"; 
        private string _textLabelLink = "Envíar un Mail a tu cuenta";
        /// <summary>
        /// Resolved when the object is built, so Application.Current must exist and hold a
        /// "TextColor" resource.
        /// </summary>
        private Color _colorEntryCode = (Color)Application.Current.Resources["TextColor"];
        private string _code = string.Empty;
        private string _user;
        private int _iDTipoOrigenVerificacion;
        private bool _isInvalidCode;
        #endregion
        #region Propiedades
        public string Logo
        {
            get { return _Logo; }
            set { SetProperty(ref _Logo, value); }
        }
        public string TextTypeRecovery
        {
            get { return _TextTypeRecovery; }
            set { SetProperty(ref _TextTypeRecovery, value); }
        }
        public string TextEmail
        {
            get { return _TextEmail; }
            set { SetProperty(ref _TextEmail, value); }
        }
        public string TextCounter
        {
            get { return _TextCounter; }
            set { SetProperty(ref _TextCounter, value); }
        }
        public string TextLabelLink
        {
            get { return _textLabelLink; }
            set { SetProperty(ref _textLabelLink, value); }
        }
        public string TextGetNewCode
        {
            get { return _TextGetNewCode; }
            set { SetProperty(ref _TextGetNewCode, value); }
        }
        public double ProgressValue
        {
            get { return _ProgressValue; }
            set { SetProperty(ref _ProgressValue, value); }
        }
        public double Maximum
        {
            get { return _Maximum; }
            set { SetProperty(ref _Maximum, value); }
        }
        public double Minimum
        {
            get { return _Minimum; }
            set { SetProperty(ref _Minimum, value); }
        }

        public bool isVisibleGetNewCode
        {
            get { return _isVisibleGetNewCode; }
            set { SetProperty(ref _isVisibleGetNewCode, value); }
        }
        public bool isVisibleAditionalText
        {
            get { return _isVisibleAditionalText; }
            set { SetProperty(ref _isVisibleAditionalText, value); }
        }
        public string TitleData
        {
            get { return _TitleData; }
            set { SetProperty(ref _TitleData, value); }
        }
        public Color ColorEntryCode
        {
            get { return _colorEntryCode; }
            set { SetProperty(ref _colorEntryCode, value); }
        }
        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }
        public string User
        {
            get { return _user; }
            set { SetProperty(ref _user, value); }
        }
        public int IdTipoOrigenVerificacion 
        {
            get { return _iDTipoOrigenVerificacion; }
            set { SetProperty(ref _iDTipoOrigenVerificacion, value); }
        }
        /// <summary>
        /// Drives the entry colour: true gives Constants.ErrorEntryColor, false the theme text
        /// colour, and the colour is set before the flag raises its own change.
        /// </summary>
        public bool IsInvalidCode
        {
            get { return _isInvalidCode; }
            set
            {
                ColorEntryCode = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["TextColor"];
                SetProperty(ref _isInvalidCode, value);
            }
        }
        /// <summary>
        /// Passed to SMLogicService.ValidaContactID after a profile save; an empty instance is used
        /// when no value came in the navigation parameters.
        /// </summary>
        public Models.SalesManago.SMUpdateProperties SMUpdateProperties { get; set; } 

        #endregion
        #region Commands
        public DelegateCommand ValidateCodeCommand { get; private set; }
        public DelegateCommand SendCodeCommand { get; private set; }
        public DelegateCommand SendEmailCommand { get; private set; }
        #endregion

        #region Captcha
        
        private string _imagen1Recaptcha;
        private string _imagen2Recaptcha;
        private bool _visibleRecaptcha;
        private string _resultRecaptcha;
        public DelegateCommand BackScreenCommand { get; }


        /// <summary>
        /// Count of failed code logins on this page; once it reaches MaximoIntentosLogin and the
        /// program shows the captcha, getLogin requires a correct captcha answer.
        /// </summary>
        public int IntentosFallidos { get; set; }
        /// <summary>
        /// Sum of the two digits shown by LoadRecaptcha, compared with the user's answer.
        /// </summary>
        public int SolucionRecaptcha { get; set; }
        public string Imagen1Recaptcha
        {
            get { return _imagen1Recaptcha; }
            set { SetProperty(ref _imagen1Recaptcha, value); }
        }

        public string Imagen2Recaptcha
        {
            get { return _imagen2Recaptcha; }
            set { SetProperty(ref _imagen2Recaptcha, value); }
        }

        public bool VisibleRecaptcha
        {
            get { return _visibleRecaptcha; }
            set { SetProperty(ref _visibleRecaptcha, value); }
        }

        /// <summary>
        /// The user's captcha answer as typed; getLogin accepts it only when it is all digits and
        /// equals SolucionRecaptcha.
        /// </summary>
        public string ResultRecaptcha
        {
            get { return _resultRecaptcha; }
            set { SetProperty(ref _resultRecaptcha, value); }
        }

        #endregion
        #region Builder
        /// <summary>
        /// Builds the commands, resets the entry colour through IsInvalidCode and starts the
        /// countdown; any exception is shown in the generic message popup.
        /// </summary>
        public RecoveryCodePageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            try
            {

                // Runs before the services are stored; it reads only application properties.
                ValidateIfIsTypePhone();
                _navigationService = navigationService;
                _dialogService = dialogService;
                _PopUpService = PopUpService;
                _utility = DependencyService.Get<IUtility>();
                ValidateCodeCommand = new DelegateCommand(ValidateCode);
                SendCodeCommand = new DelegateCommand(SendCodeAsync);
                SendEmailCommand = new DelegateCommand(SendEmail);
                IsInvalidCode = false;

                TextEmail = "Si deseas también puedes enviar el código de confirmación que enviamos a tu correo electronico registrado";

                BackScreenCommand = new DelegateCommand(BackScreenAsync);
                // The countdown starts as soon as the view model exists, so the resend option
                // stays hidden for the first two minutes.
                GetCounter();
            }
            catch(Exception ex)
            {
                App.Instance.HidePopup();
                DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                brokenPasswordDialogParameters.Add("Message", ex.Message);
                brokenPasswordDialogParameters.Add("Button", "Aceptar");
                brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters);

            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Ticks once per second from ProgressValue 0 up to Maximum 120, showing the remaining time
        /// as mm:ss and the resend link when time runs out; SendCodeAsync calls it again to restart
        /// from 0.
        /// </summary>
        private void GetCounter()
        {
            Minimum = 0;
            Maximum = 120;
            ProgressValue = 0;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (ProgressValue < Maximum)
                {
                    isVisibleGetNewCode = false;
                    // Remaining seconds split into minutes and seconds; with ProgressValue 45, 120
                    // minus 45 is 75, giving "01" and 75 % 60 = 15, so "01:15", while 5 seconds
                    // left becomes "00:05" through the padding.
                    TextCounter = Convert.ToInt32(Math.Truncate((Maximum - ProgressValue) / 60)).ToString().PadLeft(2, '0') + ":" + ((Maximum - ProgressValue) % 60).ToString().PadLeft(2, '0');
                    ProgressValue++;
                    return true;
                }
                else if (ProgressValue == Maximum)
                {
                    // Reached when ProgressValue equals 120; returning false stops this timer.
                    TextCounter = "00:00";
                    isVisibleGetNewCode = true;
                    TextGetNewCode = "Solicita de nuevo el código";
                    return false;
                }
                // Returned only when ProgressValue is above Maximum, which keeps the timer
                // running.
                return true;
            });
        }

        /// <summary>
        /// Tracks the attempt, rejects an empty code, then validates through the call chosen by
        /// IDConcepto and acts on the outcome: save profile data, open NavigationScreen, or open
        /// CreatePasswordPage.
        /// </summary>
        private async void ValidateCode()
        {
            try
            {
                // Notification type 49 gives the SMS label and any other value the Email label, so
                // the label follows the channel last set by sendDataUtil.
                var accion1 = sendCodewithDataUser.IDTypeNotification == 49 ? "verificacion_codigo_SMS" : "verificacion_codigo_Email";
                string accion2 = "";
                // Concepts other than 11, 15, 83 and 56 leave the target label empty but are still
                // tracked and validated.
                switch(sendCodewithDataUser.IDConcepto)
                {
                    case 11:
                        accion2 = "código_verificacion_pago";
                        break;
                    case 15:
                        accion2 = "código_verificacion_datos";
                        break;
                    case 83:
                        accion2 = "código_verificacion_recuperarcontraseña";
                        break;
                    case 56:
                        accion2 = "código_verificacion_login_codigo";
                        break;
                }
                
                // The event is sent before the empty-code check, so empty submissions are tracked
                // too.
                GasCall.Track_Event("confirmación_código", new Dictionary<string, string> {
                        { "ParameterTarget", accion2 },
                        { "ParameterLocation", "centro" },
                        { "ParameterType", "Button" },
                        { "ParameterText", accion1 },
                        { "kParameterAccount" , App.CurrentAccount == null ? "" : $"{App.CurrentAccount.IDCuenta}" }
                    }); 
                    // An empty code only turns the entry red; no request is sent and no popup is
                    // shown.
                    if (string.IsNullOrEmpty(Code))
                {
                    IsInvalidCode = true;
                    return;
                }
                App.Instance.ShowPopupLoading();
                sendCodewithDataUser.Codigo = Code;
                ResultUpdateDataUser verifyCode = new ResultUpdateDataUser();
                // Concepts 15 and 11 go through DataAccess.AuthorizeValidate, 56 through getLogin,
                // and all others, 83 included, through Service.AuthorizeValidateOutToken.
                if (sendCodewithDataUser.IDConcepto == 15 || sendCodewithDataUser.IDConcepto == 11)
                {
                    verifyCode = await DataAccess.DataAccess.AuthorizeValidate(sendCodewithDataUser);
                }
                else if (sendCodewithDataUser.IDConcepto == 56)
                {
                    // getLogin is not awaited: it runs synchronously up to its first await and
                    // shows its own dialogs and popups, so nothing after this depends on the login
                    // result.
                    getLogin();
                    App.Instance.HidePopup();
                    return;
                }
                else
                {
                    verifyCode = await Service.AuthorizeValidateOutToken(sendCodewithDataUser);
                }
                App.Instance.HidePopup();
                // A null response is treated as an error and shows the generic validation failure
                // message.
                if (verifyCode != null)
                {
                    // Code 0 means the server accepted the code; any other value shows the
                    // server's message and marks the entry invalid.
                    if (verifyCode.Code == 0)
                    {
                        // UserData takes priority over NavigationScreen, and CreatePasswordPage is
                        // the fallback when neither is set.
                        if(UserData != null)
                        {
                            App.Instance.ShowPopupLoading();
                            var Success = await DataAccess.DataAccess.UpdateUserIndo(UserData);
                            
                            App.Instance.HidePopup();
                            // Every error message is joined with line breaks into one alert, and
                            // the method stops without updating settings.
                            if (Success.Errores != null && Success.Errores.Count() > 0)
                            {
                                string TextError = string.Empty;
                                foreach (ErroresData a in Success.Errores)
                                {
                                    TextError += a.Mensaje + Environment.NewLine;
                                }
                                CallAlert.CallAlertDefault(TextError, CloseDialogCallback, _PopUpService);
                                return;
                            }
                            // Only on Android with program 41; it runs before Settings.Email is
                            // replaced, so it receives the previously stored email.
                            if (Device.RuntimePlatform == "Android" && Constants.IdProgram == 41)
                                Xamarin.Forms.DependencyService.Get<IGasCallSalesmanago>().Track_InitLibrary(Helpers.Settings.Email, UserData.TelefonoMovil);
                            Helpers.Settings.Email = User;
                            App.CurrentProgram.IDActualizarDatos = false;
                            // Reloads the account so the page shown after going back sees the
                            // saved data.
                            App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
                            // The success dialog's close callback navigates back, so leaving this
                            // page waits for the user to dismiss it.
                            CallAlert.CallAlertDefault(Success.Error, CloseDialogCallback2, _PopUpService, "SVGUploadSuccess.svg");
                            // Started without awaiting; ValidaContactID runs on a thread-pool
                            // thread and its exceptions do not reach this method's catch.
                            var validateSalesmango = new Task(() => {
                                new SMLogicService().ValidaContactID(UserData,
                                                                     SMUpdateProperties == null ? new Models.SalesManago.SMUpdateProperties() : SMUpdateProperties);
                            });
                            validateSalesmango.Start();

                        }
                        else if (NavigationScreen != null)
                        {
                            NavigationParameters parameters = new NavigationParameters();
                            parameters.Add("CodeValidation", sendCodewithDataUser);
                            await _navigationService.NavigateAsync(NavigationScreen, parameters);
                        }
                        else
                        {
                            // Clears the error state before moving on; CreatePasswordPage receives
                            // the user, the validated code and the origin type.
                            IsInvalidCode = false;
                            NavigationParameters parameters = new NavigationParameters
                            {
                                { "User", User },
                                {"Code", Code},
                                { "IDTipoOrigenVerificacion", IdTipoOrigenVerificacion }
                            };
                            await _navigationService.NavigateAsync("CreatePasswordPage", parameters);
                        }
                    }
                    else
                    {
                        IsInvalidCode = true;
                        DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                        brokenPasswordDialogParameters.Add("Message", verifyCode.Message);
                        brokenPasswordDialogParameters.Add("Button", "Aceptar");
                        brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters, CloseDialogCallback);
                    }
                }
                else
                {
                    IsInvalidCode = true;
                    DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                    brokenPasswordDialogParameters.Add("Message", "Ha ocurrido un error validando el código.");
                    brokenPasswordDialogParameters.Add("Button", "Aceptar");
                    brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters, CloseDialogCallback);
                }
            }
            catch(Exception ex)
            {
                // Hides any loading popup left open by the awaited calls before showing the
                // exception message.
                App.Instance.HidePopup();
                DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                brokenPasswordDialogParameters.Add("Message", ex.Message);
                brokenPasswordDialogParameters.Add("Button", "Aceptar");
                brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters);
            }
        }

        /// <summary>
        /// Code login for concept 56: checks the captcha when required, sends the code with the
        /// contact data, and on success stores the session in Settings, loads account, program and
        /// notifications, and clears navigation to home.
        /// </summary>
        private async void getLogin()
        {
            App.Instance.ShowPopupLoading();
            EditUpdateDataUserLogin userinfo = new EditUpdateDataUserLogin();
            userinfo.ProgramId = Constants.IdProgram;
            userinfo.TypeNotificationId = sendCodewithDataUser.IDTypeNotification;
            userinfo.ContactData = sendCodewithDataUser.ContactData;
            userinfo.Code = Code;
            // Source type is "7" on iOS and "4" on every other platform; sendDataUtil uses the
            // same pair.
            userinfo.SourceTypeId = Device.RuntimePlatform == Device.iOS ? "7" : "4";
            bool ApruebaCaptcha = false;
            bool isnumber = false;
            // The captcha is needed only when the program shows it and failures have reached the
            // maximum; otherwise it counts as passed.
            if (App.CurrentProgram.RecaptchaVisible && IntentosFallidos >= App.CurrentProgram.MaximoIntentosLogin)
            {
                // With digits 3 and 8 the answer must be "11"; a null, empty or non-numeric answer
                // such as "11a" fails without calling int.Parse.
                isnumber = ResultRecaptcha != null && Regex.Match(ResultRecaptcha, "^[0-9]+$").Success;
                ApruebaCaptcha = ResultRecaptcha != null && isnumber ? int.Parse(ResultRecaptcha.ToString()) == SolucionRecaptcha : false;
            }
            else
            {
                ApruebaCaptcha = true;
            }

            // A missing or wrong captcha counts as a failed attempt and loads a new digit pair
            // before returning, so no login request is sent.
            if (!ApruebaCaptcha)
            {
                DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                brokenPasswordDialogParameters.Add("Message", "Por favor resuelva el ReCaptcha");
                brokenPasswordDialogParameters.Add("Button", "Aceptar");
                brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters, CloseDialogCallback);
                IntentosFallidos++;
                LoadRecaptcha();
                App.Instance.HideAllPopup();
                return;
            }
            ResultLoginCodeDataUser verifyLogin = null;
            if (ApruebaCaptcha)
            {
                verifyLogin = await Service.AuthorizeLoginOutToken(userinfo);
            }
            if (verifyLogin != null)
            {
                // Code 0 with null Data leaves the page as it is with no message.
                if (verifyLogin.Code == 0)
                {
                    if (verifyLogin.Data != null)
                    {

                        // When IdPersonaAutenticada is 0 no session is stored, yet SessionDate is
                        // still set and navigation still clears to home.
                        if (verifyLogin.Data.IdPersonaAutenticada != 0)
                        {
                            // Roles and programs are replaced with fixed values, role 11 and
                            // program 41, whatever the server returned.
                            verifyLogin.Data.RolesPermiteAcceso = new List<Rol>();
                            Rol rol = new Rol();
                            rol.IdRol = 11;
                            verifyLogin.Data.RolesPermiteAcceso.Add(rol);
                            verifyLogin.Data.IdProgramas = new List<int>();
                            verifyLogin.Data.IdProgramas.Add(41);

                            Helpers.Settings.UserName = verifyLogin.Data.UserName;
                            Helpers.Settings.SessionId = verifyLogin.Data.SessionId;
                            // Takes the first account id; an empty list gives the default value.
                            Helpers.Settings.IdCuenta = verifyLogin.Data.Cuentas.FirstOrDefault();
                            Helpers.Settings.IdRol = 11;
                            Helpers.Settings.IdPersonaAutenticada = verifyLogin.Data.IdPersonaAutenticada;
                            Helpers.Settings.Email = verifyLogin.Data.Email;
                            // The token is stored with the Bearer scheme prefix already in place.
                            Helpers.Settings.jwtToken = $"Bearer {verifyLogin.Data.Token}";
                            await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(verifyLogin.Data.UserName, Constants.IdProgram.ToString());
                            var acount = verifyLogin.Data.Cuentas.FirstOrDefault();
                            App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(acount);
                            // The program is loaded before notifications because the notification
                            // call reads App.CurrentProgram.IdPrograma.
                            App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                            App.CurrentNotifications = await DataAccess.DataAccess.GetNotificaciones(App.CurrentAccount.IDCuenta, App.CurrentProgram.IdPrograma);
                            App.IsLoggedIn = true;
                        }

                        Settings.SessionDate = DateTime.Now;
                        App.Instance.HideAllPopup();
                        App.Instance.ClearNavigationToHome();
                    }

                }
                else
                {
                    // A rejected code shows the server message, counts a failure and may switch
                    // the captcha on for the next try.
                    DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                    brokenPasswordDialogParameters.Add("Message", verifyLogin.Message);
                    brokenPasswordDialogParameters.Add("Button", "Aceptar");
                    brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters, CloseDialogCallback);
                    App.Instance.HideAllPopup();
                    IntentosFallidos++;
                    LoadRecaptcha();
                    return;
                }

            }
            else
            {
                // A null response is handled like a rejected code: error popup, one more failure
                // and a captcha check.
                IsInvalidCode = true;
                DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                brokenPasswordDialogParameters.Add("Message", "Ha ocurrido un error validando el código.");
                brokenPasswordDialogParameters.Add("Button", "Aceptar");
                brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters, CloseDialogCallback);
                IntentosFallidos++;
                LoadRecaptcha();
                App.Instance.HideAllPopup();
                return;

            }

            App.Instance.HidePopup();

        }

        /// <summary>
        /// Shows a two-digit addition captcha only when getLogin would require one; with digits 4
        /// and 7 the images RecaptchaNum_4 and RecaptchaNum_7 are shown and the expected answer is
        /// 11.
        /// </summary>
        private void LoadRecaptcha()
        {
            if (App.CurrentProgram.RecaptchaVisible && IntentosFallidos >= App.CurrentProgram.MaximoIntentosLogin)
            {
                int num1 = RandomNumber();
                int num2 = RandomNumber();

                SolucionRecaptcha = num1 + num2;
                Imagen1Recaptcha = string.Format("resource://NorleTro.Images.RecaptchaNum_{0}.png", num1);
                Imagen2Recaptcha = string.Format("resource://NorleTro.Images.RecaptchaNum_{0}.png", num2);
                VisibleRecaptcha = true;
            }
        }

        private int RandomNumber()
        {
            // The upper bound is exclusive, so each digit is 0 to 9 and the sum is 0 to 18.
            return RandomNumberGenerator.GetInt32(0, 10);
        }

        /// <summary>
        /// Always resends with notification type 46, whatever IsTypePhone holds.
        /// </summary>
        private void SendEmail()
        {
            sendDataUtil(46);
        }
        /// <summary>
        /// Resends the code through SendCodeUtil on the given channel and shows the returned
        /// message; the channel is written into the shared request, so a later ValidateCode tracks
        /// that channel.
        /// </summary>
        private async void sendDataUtil(int IDNotificacion)
        {
            try
            {
                sendCodewithDataUser.IDTypeNotification = IDNotificacion;
                string accion = "";
                if (IDNotificacion == 49)
                    accion = "enviar_codigo_SMS";
                else
                    accion = "enviar_codigo_Email";
                GasCall.Track_Event("select_content", new Dictionary<string, string> {
                        { "ParameterTarget", "codigo_verificacion" },
                        { "ParameterLocation", "general" },
                        { "ParameterType", "btn" },
                        { "ParameterText", accion },
                        { "kParameterAccount" , App.CurrentAccount == null ? "" : $"{App.CurrentAccount.IDCuenta}" }
                    });

                // Concept 56 gets the code-login wording and every other concept the
                // password-recovery wording.
                string mensajeTitle = sendCodewithDataUser.IDConcepto == 56 ? "inicies sesión con código" : "recuperes la contraseña";
                // The result holds a status int at index 0 and a message string at index 1; status
                // 0 shows the message with the error icon and any other status the default alert.
                object[] resultdataUtil = await SendCodeUtil.SendCodeUtilAsync(sendCodewithDataUser.IDConcepto, IDNotificacion, mensajeTitle, useremail, sendCodewithDataUser.ContactData, Device.RuntimePlatform == Device.iOS ? "7" : "4");


                if ((int)resultdataUtil[0] == 0)
                {
                    DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                    brokenPasswordDialogParameters.Add("Message", (string)resultdataUtil[1]);
                    brokenPasswordDialogParameters.Add("Button", "Aceptar");
                    brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters, CloseDialogCallback);

                }
                else
                {
                    CallAlert.CallAlertDefault((string)resultdataUtil[1], CloseDialogCallback,_PopUpService);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Restarts the countdown, clears the typed code and counts one more resend before sending,
        /// refusing with the program's message once the allowed number of resends is passed.
        /// </summary>
        private async void SendCodeAsync()
        {
            try
            {
                GetCounter();
                CleanCode();
                App.Instance.ShowPopupLoading();
                int currentCountAttempts = 1;
                // The email counter is used only when its key exists and the origin type is 0,
                // otherwise the SMS counter if present; with neither key the count stays 1 and
                // nothing is stored.
                if (Application.Current.Properties.ContainsKey("IntentosReenvioEmail") && IdTipoOrigenVerificacion == 0)
                {
                    // Example: a stored 2 becomes 3, and the resend goes ahead only if 3 is not
                    // above IntentosReenvioMensajesPassword.
                    Application.Current.Properties["IntentosReenvioEmail"] = int.Parse(Application.Current.Properties["IntentosReenvioEmail"].ToString()) + 1;
                    currentCountAttempts = int.Parse(Application.Current.Properties["IntentosReenvioEmail"].ToString());
                }
                else if (Application.Current.Properties.ContainsKey("IntentosReenvioSms"))
                {
                    Application.Current.Properties["IntentosReenvioSms"] = int.Parse(Application.Current.Properties["IntentosReenvioSms"].ToString()) + 1;
                    currentCountAttempts = int.Parse(Application.Current.Properties["IntentosReenvioSms"].ToString());

                }
                if (currentCountAttempts <= App.CurrentProgram.IntentosReenvioMensajesPassword)
                {

                    // sendDataUtil is not awaited, so the loading popup below is hidden once it
                    // reaches its first await.
                    sendDataUtil(IsTypePhone ? 49 : 46);



                }
                else
                {
                    DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                    brokenPasswordDialogParameters.Add("Message", App.CurrentProgram.MensajeErrorReenvioMensajesPassword);
                    brokenPasswordDialogParameters.Add("Button", "Aceptar");
                    brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters, CloseDialogCallback);
                }
                App.Instance.HidePopup();

            }
            catch (Exception ex)
            {
                // Any failure here shows the app's generic error and then navigates to LoginPage.
                DialogParameters brokenPasswordDialogParameters = new DialogParameters();
                brokenPasswordDialogParameters.Add("Message", App.AppErrorMessage);
                brokenPasswordDialogParameters.Add("Button", "Aceptar");
                brokenPasswordDialogParameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", brokenPasswordDialogParameters, CloseDialogCallback);

                await _navigationService.NavigateAsync("LoginPage");
            }
        }
        private void CleanCode()
        {
            Code = "";
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }
        /// <summary>
        /// Passed where a dialog needs a close callback but closing requires no action.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        /// <summary>
        /// Used after a successful profile save, so closing the success dialog leaves this page.
        /// </summary>
        private void CloseDialogCallback2(IDialogResult dialogResult)
        {
            _navigationService.GoBackAsync();
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }
        /// <summary>
        /// Reads the parameters, picks one of four title and text variants, then sets logo and
        /// recovery text from IDTipoOrigenVerificacion.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var nameinfo = "";
            if ((EditUpdateDataUser)parameters["SendCodewithDataUser"] != null)
            {
                sendCodewithDataUser = (EditUpdateDataUser)parameters["SendCodewithDataUser"];
                // The email option is shown only for the code-login concept 56.
                IsVisibleEmail = sendCodewithDataUser.IDConcepto == 56 ? true : false;
            }
            if ((Models.SalesManago.SMUpdateProperties)parameters["SMUpdateProperties"] != null)
            {
                SMUpdateProperties = (Models.SalesManago.SMUpdateProperties)parameters["SMUpdateProperties"];
            }
            if ((string)parameters["User"] != null)
            {
                User = (string)parameters["User"];

            }
            // Branch order matters: UserData wins, then a redirect page with nameinfo when the
            // request has no contact data, then non-empty contact data, and the reset-password
            // case last; the last three read sendCodewithDataUser.
            if ((EditUser)parameters["UserData"] != null)
            {
                UserData = (EditUser)parameters["UserData"];
                TitleData = "Confirmación de seguridad";
                nameinfo = "actualización";
                // A shared flag on EditUserDataViewModel, set true for the two confirmation
                // branches and false for the two recovery branches.
                EditUserDataViewModel.GlobalVariables.FlagValidateCode = true;
                isVisibleAditionalText = true;
            }
            else if ((string)parameters["RedirectionPage"] != null && (string)parameters["nameinfo"] != null && string.IsNullOrEmpty(sendCodewithDataUser.ContactData))
            {
                TitleData = "Confirmación de seguridad";
                NavigationScreen = (string)parameters["RedirectionPage"];
                nameinfo = (string)parameters["nameinfo"];
                EditUserDataViewModel.GlobalVariables.FlagValidateCode = true;
                isVisibleAditionalText = true;
            }
            else if (!string.IsNullOrEmpty(sendCodewithDataUser.ContactData))
            {
                TitleData = "¡Hola de nuevo!";
                nameinfo = "recuperación";
                EditUserDataViewModel.GlobalVariables.FlagValidateCode = false;
                isVisibleAditionalText = false;
            }
            else
            {
                TitleData = "Restablecer Contraseña";
                nameinfo = "recuperación";
                useremail = (string)parameters["User"];
                EditUserDataViewModel.GlobalVariables.FlagValidateCode = false;
                isVisibleAditionalText = false;
            }
            // The parameter must be supplied as an int; a missing value makes this unboxing cast
            // throw.
            IdTipoOrigenVerificacion = (int)parameters["IDTipoOrigenVerificacion"];
            // 0 shows the email logo and text, 1 the SMS logo and phone text, 2 the SMS logo with
            // text chosen by "RecoveryTypePhone"; other values keep the previous logo and text.
            if (IdTipoOrigenVerificacion == 0)
            {
                Logo = "SVGEmail.svg";
                TextTypeRecovery = $"Enviamos un código de {nameinfo} al correo asociado";
            }
            else if (IdTipoOrigenVerificacion == 1)
            {
                Logo = "SVGSMS.svg";
                TextTypeRecovery = $"Enviamos un código de {nameinfo} al número de telefono asociado";
            }
            else if (IdTipoOrigenVerificacion == 2)
            {
                Logo = "SVGSMS.svg";
                // For origin 2 the "RecoveryTypePhone" property must exist and parse as a bool,
                // and it also updates IsTypePhone for later resends.
                IsTypePhone = bool.Parse(Application.Current.Properties["RecoveryTypePhone"].ToString());
                var text = IsTypePhone ? " en tu celular" : " a tu correo";
                TextTypeRecovery = "Recibe la clave de "+ nameinfo + text;

            }
            App.Instance.HidePopup();
        }
        /// <summary>
        /// Flips the stored "RecoveryTypePhone" flag and then goes back; the key must already exist
        /// or bool.Parse throws.
        /// </summary>
        private async void BackScreenAsync()
        {
            IsTypePhone = bool.Parse(Application.Current.Properties["RecoveryTypePhone"].ToString());
            Application.Current.Properties["RecoveryTypePhone"] = !IsTypePhone;
            await _navigationService.GoBackAsync();
        }
        /// <summary>
        /// Reads the stored channel flag when present and sets the link text to offer the other
        /// channel: email when the flag is true, SMS when it is false.
        /// </summary>
        public void ValidateIfIsTypePhone()
        {
            if (Application.Current.Properties.ContainsKey("RecoveryTypePhone"))
            {
                IsTypePhone = bool.Parse(Application.Current.Properties["RecoveryTypePhone"].ToString());
                TextLabelLink = IsTypePhone ? "Envíar un Mail a tu cuenta" : "Envíar un SMS a tu celular";
            }

        }
        #endregion

    }


    
}
