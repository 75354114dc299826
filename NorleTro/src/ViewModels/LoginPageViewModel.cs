/*
 * Drives the login screen: it holds the bindable state the page shows (entry texts, error flags
 * and colors, password visibility, a digit-sum captcha) and exposes it through DelegateCommands
 * created in the constructor. Username/password login runs through LoginAsync, which validates
 * input, may check the captcha, calls Service.LoginUserAsync and, on success, stores the session
 * in Settings, loads account, program and notifications into App, then navigates. Facebook and
 * Google logins build a Services.Authenticator kept in the static Auth field; the OAuth result
 * comes back through the IAuthenticatorDelegate callbacks, which turn the provider's user id into
 * a LoginRedSocial and hand it to InicioSesion for the same session setup. The failed-attempt
 * counter IntentosFallidos is shared by LoginAsync and LoadRecaptcha and decides when the captcha
 * appears. Errors are reported through one popup dialog, PopUp_MensajeGenerico.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using Xamarin.Forms.Internals;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Implements IAuthenticatorDelegate so a Services.Authenticator can report OAuth outcomes back
    /// here, and IPageLifecycleAware so Prism calls OnAppearing and OnDisappearing.
    /// </summary>
    public class LoginPageViewModel : BindableBase, IAuthenticatorDelegate, IPageLifecycleAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Prism dialog service used for every error popup; each call passes the dialog name
        /// "PopUp_MensajeGenerico" with Message, Button and SVGImage parameters.
        /// </summary>
        private readonly IDialogService _PopUpService;
        /// <summary>
        /// Resolved from the Xamarin.Forms DependencyService in the constructor rather than
        /// injected by Prism.
        /// </summary>
        private readonly IUtility _utility;

        /// <summary>
        /// Entry border colors start at Constants.LabelEntryColor and are then switched between
        /// Constants.ErrorEntryColor and the PrimaryColor resource by the IsInvalid* setters and
        /// the lost-focus commands.
        /// </summary>
        private Color _colorEntryPass = Constants.LabelEntryColor;
        private Color _colorEntryUser = Constants.LabelEntryColor;
        private bool _isInvalidPassword;
        private bool _isInvalidUserName;
        private bool _isValid;
        private string _password;
        private bool _seePassword;
        /// <summary>
        /// Floating label texts; a failed login replaces them with "Usuario no válido" and
        /// "Contraseña incorrecta", and nothing in this class sets them back.
        /// </summary>
        private string _textLabelPass = "Contraseña";
        private string _textLabelUser = "Usuario / correo electrónico";
        private string _username;
        private string _version = $"Versión {Constants.Version}";
        /// <summary>
        /// Read from Application.Current.Resources while field initializers run, which is before
        /// the constructor body, so a missing "TextColor" key throws outside the constructor's try
        /// block.
        /// </summary>
        private Color _colorUser = (Color)Application.Current.Resources["TextColor"];
        private Color _colorPassword = (Color)Application.Current.Resources["TextColor"];
        /// <summary>
        /// Icon glyph for the password toggle; it starts on the same glyph EnableDisablePassword
        /// assigns when IsPW is true, so icon and state begin in step.
        /// </summary>
        private string _IconoPass = "\uE98A";
        /// <summary>
        /// True means the password entry masks its text; toggled by EnableDisablePassword.
        /// </summary>
        private bool _IsPW = true;
        /// <summary>
        /// Both flags are copied once from App.CurrentProgram in the constructor, so a later
        /// reassignment of App.CurrentProgram (as LoginAsync does) does not update them.
        /// </summary>
        private bool _accesoRedesSociales;
        private bool _permiteRegistro;
        private string _usernameRedSocial;

        /// <summary>
        /// Wires each of the twelve commands to its handler, then copies the program flags and sets
        /// Red to RedesSociales.Programa, the value used for plain username/password login.
        /// </summary>
        public LoginPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            try
            {
                _navigationService = navigationService;
                _dialogService = dialogService;
                _PopUpService = PopUpService;
                _utility = DependencyService.Get<IUtility>();

                NavToForgotPasswordPageCommand = new DelegateCommand(NavigateToForgotPasswordPage);
                NavToRegisterPageCommand = new DelegateCommand(NavigateToRegisterPage);
                NavToTermsPageCommand = new DelegateCommand(NavigateToTermsPage);
                ShowPassCommand = new DelegateCommand(ShowPassword);
                LostFocusUser = new DelegateCommand(LostFocusUserText);
                LostFocusPassword = new DelegateCommand(LostFocusPasswordText);
                LoginCommand = new DelegateCommand(LoginAsync);
                LoginFacebookCommand = new DelegateCommand(LoginFacebookAsync);
                LoginGoogleCommand = new DelegateCommand(LoginGoogleAsync);
                TappedLabelCommand = new DelegateCommand(TabbedLabelAsync);
                EnableDisablePw = new DelegateCommand(EnableDisablePassword);
                BackScreenCommand = new DelegateCommand(BackScreenAsync); 

                // App.CurrentProgram must already be loaded before this page is created; a null
                // program throws here and the catch below shows the exception message in a popup.
                AccesoRedesSociales = App.CurrentProgram.AccesoRedesSociales;
                PermiteRegistro = App.CurrentProgram.PermiteRegistroPlataforma;
                Red = RedesSociales.Programa;
            }
            catch (Exception ex)
            {
                // Unlike most handlers in this class, which show App.AppErrorMessage, this path
                // shows the exception's own text.
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", ex.Message },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        public async void CheckOnboarding()
        {

        }

        public Color ColorUser
        {
            get => _colorUser;
            set => SetProperty(ref _colorUser, value);
        }

        public Color ColorPassword
        {
            get => _colorPassword;
            set => SetProperty(ref _colorPassword, value);
        }

        public string IconoPass
        {
            get => _IconoPass;
            set => SetProperty(ref _IconoPass, value);
        }

        public bool IsPW
        {
            get => _IsPW;
            set => SetProperty(ref _IsPW, value);
        }

        public bool AccesoRedesSociales
        {
            get => _accesoRedesSociales;
            set => SetProperty(ref _accesoRedesSociales, value);
        }

        public bool PermiteRegistro
        {
            get => _permiteRegistro;
            set => SetProperty(ref _permiteRegistro, value);
        }

        public string UserName
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        public string UserNameRedSocial
        {
            get => _usernameRedSocial;
            set => SetProperty(ref _usernameRedSocial, value);
        }
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public bool SeePassword
        {
            get => _seePassword;
            set => SetProperty(ref _seePassword, value);
        }
        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }
        /// <summary>
        /// Setting this also recolors the user entry: true picks Constants.ErrorEntryColor, false
        /// picks the PrimaryColor resource. The color change is raised before the flag's own change
        /// notification.
        /// </summary>
        public bool IsInvalidUserName
        {
            get => _isInvalidUserName;
            set
            {
                ColorEntryUser = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["PrimaryColor"];

                SetProperty(ref _isInvalidUserName, value);
            }
        }

        /// <summary>
        /// Same pairing as IsInvalidUserName, applied to the password entry through ColorEntryPass.
        /// </summary>
        public bool IsInvalidPassword
        {
            get => _isInvalidPassword;
            set
            {
                ColorEntryPass = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["PrimaryColor"];

                SetProperty(ref _isInvalidPassword, value);
            }
        }

        public Color ColorEntryUser
        {
            get => _colorEntryUser;
            set => SetProperty(ref _colorEntryUser, value);
        }
        public Color ColorEntryPass
        {
            get => _colorEntryPass;
            set => SetProperty(ref _colorEntryPass, value);
        }

        public string TextLabelUser
        {
            get => _textLabelUser;
            set => SetProperty(ref _textLabelUser, value);
        }

        public string TextLabelPass
        {
            get => _textLabelPass;
            set => SetProperty(ref _textLabelPass, value);
        }
        /// <summary>
        /// Flips IsPW and then picks the icon for the new state: from the initial true, one call
        /// gives false and the second glyph, a second call returns to true and the first glyph.
        /// </summary>
        public void EnableDisablePassword()
        {
            IsPW = !IsPW;

            if (IsPW)
            {
                IconoPass = "\uE98A";
            }
            else
            {
                IconoPass = "\uE98B";
            }

        }

        /// <summary>
        /// Failed login attempts during this view model's life; it only grows, and LoadRecaptcha
        /// and LoginAsync compare it with App.CurrentProgram.MaximoIntentosLogin.
        /// </summary>
        public int IntentosFallidos { get; set; }

        /// <summary>
        /// Expected captcha answer, the sum of the two digits drawn by LoadRecaptcha, so it lies
        /// between 0 and 18.
        /// </summary>
        public int SolucionRecaptcha { get; set; }

        private string _imagen1Recaptcha;

        /// <summary>
        /// Resource URIs of the two digit images shown in the captcha, set together by
        /// LoadRecaptcha.
        /// </summary>
        public string Imagen1Recaptcha
        {
            get => _imagen1Recaptcha;
            set => SetProperty(ref _imagen1Recaptcha, value);
        }

        private string _imagen2Recaptcha;

        public string Imagen2Recaptcha
        {
            get => _imagen2Recaptcha;
            set => SetProperty(ref _imagen2Recaptcha, value);
        }

        private bool _visibleRecaptcha;

        /// <summary>
        /// Becomes true once LoadRecaptcha shows a captcha; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool VisibleRecaptcha
        {
            get => _visibleRecaptcha;
            set => SetProperty(ref _visibleRecaptcha, value);
        }

        private string _resultRecaptcha;

        /// <summary>
        /// Text the user types as the captcha answer; LoginAsync accepts it only when it is all
        /// digits and its value equals SolucionRecaptcha.
        /// </summary>
        public string ResultRecaptcha
        {
            get => _resultRecaptcha;
            set => SetProperty(ref _resultRecaptcha, value);
        }

        /// <summary>
        /// Which identity source the current or pending login uses; OnAuthenticationCompleted
        /// switches on it to choose the provider profile lookup.
        /// </summary>
        public RedesSociales Red { get; set; }
        /// <summary>
        /// Static, so the authenticator outlives this view model and is shared by every instance;
        /// it is replaced on each social login and cleared by Presenter_Completed after a
        /// successful authentication.
        /// </summary>
        public static Services.Authenticator Auth;

        public DelegateCommand LoginCommand { get; }
        public DelegateCommand LoginFacebookCommand { get; }
        public DelegateCommand LoginGoogleCommand { get; }
        public DelegateCommand NavToForgotPasswordPageCommand { get; }
        public DelegateCommand EnableDisablePw { get; }
        public DelegateCommand NavToRegisterPageCommand { get; }
        public DelegateCommand NavToTermsPageCommand { get; }
        public DelegateCommand ShowPassCommand { get; }
        public DelegateCommand TappedLabelCommand { get; }
        public DelegateCommand LostFocusUser { get; }
        public DelegateCommand LostFocusPassword { get; }
        public DelegateCommand BackScreenCommand { get; }

        private async void TabbedLabelAsync()
        {
        }

        /// <summary>
        /// Username/password login. Empty fields flag the entry and stop before any network call;
        /// otherwise a loading popup is shown and each exit path below hides it again.
        /// </summary>
        async private void LoginAsync()
        {
            try
            {
                // Only the first empty field is flagged: with both empty, IsInvalidUserName
                // becomes true and the password check is not reached.
                if (string.IsNullOrEmpty(UserName))
                {
                    IsInvalidUserName = true;
                    return;
                }

                if (string.IsNullOrEmpty(Password))
                {
                    IsInvalidPassword = true;
                    return;
                }


                GasCall.Track_Event("login", new Dictionary<string, string>
                {
                    { "ParameterTarget",  "Login" },
                    { "ParameterLocation",  "Central" },
                    { "ParameterType",  "Button" },
                    { "ParameterText",  "iniciosesion" }
                });

                App.Instance.ShowPopupLoading(true);

                var isValidRecaptcha = false;

                var boolValidRecaptcha = false;

                // The captcha is enforced only when the program enables it and the failed-attempt
                // count has reached the limit; in every other case the check counts as passed.
                if(App.CurrentProgram.RecaptchaVisible && IntentosFallidos >= App.CurrentProgram.MaximoIntentosLogin)
                {
                    // The null check and the regex require one or more ASCII digits, so int.Parse
                    // below sees a number; a digit string too long for int still makes int.Parse
                    // throw, which lands in the catch with the generic error and no extra attempt
                    // counted.
                    boolValidRecaptcha  = ResultRecaptcha != null && Regex.Match(ResultRecaptcha, @"^[0-9]+$").Success;

                    // Example: images 4 and 9 give SolucionRecaptcha 13; typing "13" passes, "013"
                    // also parses to 13 and passes, "12" fails.
                    isValidRecaptcha = ResultRecaptcha != null && boolValidRecaptcha ? int.Parse(ResultRecaptcha.ToString()) == SolucionRecaptcha : false;
                }
                else
                {
                    isValidRecaptcha = true;
                }

                // A wrong captcha answer counts as another failed attempt and draws a fresh pair
                // of digits, so the previous answer no longer matches.
                if (!isValidRecaptcha)
                {
                    App.Instance.HidePopup();
                    DialogParameters recaptcha = new DialogParameters
                    {
                        { "Message", "Por favor resuelva el ReCaptcha" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", recaptcha, CloseDialogCallback);

                    IntentosFallidos++;
                    LoadRecaptcha();
                    return;
                }

                LoginResponse result = null;

                if (isValidRecaptcha)
                {
                    // The origin device type maps iOS to OSTypes.IOs and every other runtime
                    // platform to OSTypes.Android.
                    result = await Service.LoginUserAsync(new LoginData
                    {
                        UserName = UserName,
                        Password = Password,
                        IDPrograma = Constants.IdProgram,
                        IDTipoEquipoOrigen = Device.RuntimePlatform == "iOS" ? (int)OSTypes.IOs : (int)OSTypes.Android
                    });
                }

                // A null response is treated as bad credentials: both entries are marked invalid,
                // the attempt is counted and a captcha may be drawn.
                if (result == null)
                {
                    App.Instance.HidePopup();

                    TextLabelUser = "Usuario no válido";
                    TextLabelPass = "Contraseña incorrecta";
                    IsInvalidPassword = IsInvalidUserName = true;

                    IntentosFallidos++;
                    LoadRecaptcha();

                    return;
                }

                // Success needs both a zero error code and a non-zero authenticated person id; any
                // other combination falls through to the failure handling after this block.
                if (result.IdError == 0 && result.IdPersonaAutenticada != 0)
                {
                    // Stored with the "Bearer " scheme prefix, and before the data-access calls
                    // that follow.
                    Settings.jwtToken = "Bearer " + result.Token;
                    IsInvalidPassword = IsInvalidUserName = false;

                    await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(UserName, Constants.IdProgram.ToString());

                    var username = result.UserName;
                    var password = Password;
                    var sessionId = result.SessionId;
                    // The first account and the first permitted role of the response are the ones
                    // saved to the session.
                    var idCuenta = result.Cuentas.FirstOrDefault();
                    var idRol = result.RolesPermiteAcceso.FirstOrDefault().IdRol;
                    var idPersonaAutenticada = result.IdPersonaAutenticada;
                    App.CurrentUserAccount = null;
                    if(App.CurrentUserAccount == null)
                    {
                        App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);
                    }

                    // The program is reloaded after login, and the RequiereActualizarInfoPersona
                    // check below reads this fresh value.
                    App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();

                    App.CurrentNotifications = await DataAccess.DataAccess.GetNotificaciones(App.CurrentAccount.IDCuenta, App.CurrentProgram.IdPrograma);

                    // Contact validation and the LOGIN event run in a task that is started but not
                    // awaited, so navigation continues without waiting for them; the event date is
                    // Unix seconds at the time it runs.
                    Task trackTask = new Task(async () =>
                    {


                        await new SMLogicService().ValidaContactID(null, null);

                        await SMService.SMSendEvent(new Dictionary<string, object>
                            {
                                { "contactExtEventType", "LOGIN"},
                                { "description", "Login por usuario y contraseña" },
                                { "location", "login_central_btn_iniciosesion" },
                                { "externalId",  App.CurrentAccount.IDCuenta.ToString() },
                                { "date", DateTimeOffset.Now.ToUnixTimeSeconds() }
                            });
                    });
                    trackTask.Start();

                    // Session values persisted in Settings: user name from the response, the typed
                    // password, session id, account, role, person id and email, plus the login
                    // time.
                    App.IsLoggedIn = true;
                    Settings.SessionDate = DateTime.Now;
                    Settings.UserName = username;
                    Settings.Password = password;
                    Settings.SessionId = sessionId;
                    Settings.IdCuenta = idCuenta;
                    Settings.IdRol = idRol;
                    Settings.IdPersonaAutenticada = idPersonaAutenticada;
                    Settings.Email = result.Email;

                    // Only the Familias program on Android initialises this tracking library, with
                    // the saved email and the account's mobile phone.
                    if (Constants.IdProgram == (int)ConstantsPrograms.Familias && Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<IGasCallSalesmanago>().Track_InitLibrary(Settings.Email, App.CurrentAccount.TelefonoCelular);
                    }

                    App.Instance.HidePopup();

                    // Programs that require updated personal data send the user to
                    // UpdateContactPage with Home=true; otherwise the navigation stack is reset to
                    // home.
                    if (App.CurrentProgram.RequiereActualizarInfoPersona)
                    {
                        NavigationParameters paramNav = new NavigationParameters
                        {
                            { "Home", true }
                        };
                        await _navigationService.NavigateAsync("UpdateContactPage", paramNav);
                    }
                    else
                    {
                        App.Instance.ClearNavigationToHome();
                    }

                    return;
                }

                App.Instance.HidePopup();
                // A server error message is shown in a popup and counted as a failed attempt; an
                // error response without a message only marks the entries below and does not raise
                // IntentosFallidos.
                if (!string.IsNullOrEmpty(result.MensajeError))
                {
                    DialogParameters parameters = new DialogParameters
                    {
                        { "Message", result.MensajeError },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);

                    IntentosFallidos++;
                    LoadRecaptcha();
                }

                TextLabelUser = "Usuario no válido";
                TextLabelPass = "Contraseña incorrecta";
                IsInvalidPassword = IsInvalidUserName = true;

                return;

            }
            catch (Exception ex)
            {
                // Any exception, including failures while loading data after a successful
                // response, hides the loading popup and shows App.AppErrorMessage.
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters
                    {
                        { "Message", App.AppErrorMessage },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
            
        }

        /// <summary>
        /// Draws a new captcha only when it is enabled and IntentosFallidos has reached
        /// MaximoIntentosLogin; with a limit of 3, the third failure is the first one that draws
        /// digits.
        /// </summary>
        private void LoadRecaptcha()
        {
            if(App.CurrentProgram.RecaptchaVisible && IntentosFallidos >= App.CurrentProgram.MaximoIntentosLogin)
            {
                var numeroRandomUno = RandomNumber();
                var numeroRandomDos = RandomNumber();
                // Digits 2 and 5 give SolucionRecaptcha 7 and the images RecaptchaNum_2.png and
                // RecaptchaNum_5.png.
                SolucionRecaptcha = numeroRandomUno + numeroRandomDos;

                // Image names are built from the digit, so an embedded image must exist for each
                // digit 0 to 9.
                Imagen1Recaptcha = $"resource://NorleTro.Images.RecaptchaNum_{numeroRandomUno}.png";
                Imagen2Recaptcha = $"resource://NorleTro.Images.RecaptchaNum_{numeroRandomDos}.png";
                VisibleRecaptcha = true;
            }
        }

        private int RandomNumber()
        {
            // RandomNumberGenerator.GetInt32 has an exclusive upper bound, so the result is 0 to
            // 9, one decimal digit.
            return System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 10);
        }


        /// <summary>
        /// Starts the Facebook OAuth flow; Red is set first so that OnAuthenticationCompleted later
        /// knows which provider's profile to request.
        /// </summary>
        private async void LoginFacebookAsync()
        {
            try
            {
                Red = RedesSociales.Facebook;

                // The authenticator receives this view model as its delegate, which is how the
                // OnAuthentication* callbacks below get called.
                Auth = new Services.Authenticator(App.AuthDataFacebook.FACEBOOK_CLIENTID, "", "http://www.facebook.com/connect/login_success.html", Red, this);
                // The same authenticator is published to Xamarin.Auth's AuthenticationState and
                // then handed to the presenter that opens the login UI.
                AuthenticationState.Authenticator = Auth.GetAuthenticator();

                var oAuth2Authenticator = Auth.GetAuthenticator();
                var presenter = new OAuthLoginPresenter();
                presenter.Login(oAuth2Authenticator);
            }
            catch (Exception ex)
            {
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", App.AppErrorMessage },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Starts the Google OAuth flow with the client id and redirect URI of the running
        /// platform.
        /// </summary>
        private async void LoginGoogleAsync()
        {
            try
            {
                Red = RedesSociales.Google;
                string clientID = string.Empty;
                string redirectURI = string.Empty;

                // Only iOS and Android are mapped; on any other platform both values stay empty
                // strings.
                switch (Device.RuntimePlatform)
                {
                    case "iOS":
                        clientID = App.AuthDataGoogle.GOOGLE_IOS_CLIENTID;
                        redirectURI = App.AuthDataGoogle.RedirectUrlIos;
                        break;
                    case "Android":
                        clientID = App.AuthDataGoogle.GOOGLE_ANDROID_CLIENTID;
                        redirectURI = App.AuthDataGoogle.RedirectUrlAndroid;
                        break;
                }

                Auth = new Services.Authenticator(clientID, App.AuthDataGoogle.Scope, redirectURI, Red, this);
                AuthenticationState.Authenticator = Auth.GetAuthenticator();

                var oAuth2Authenticator = Auth.GetAuthenticator();
                var presenter = new OAuthLoginPresenter();
                presenter.Login(oAuth2Authenticator);
                // The Completed handler is attached after Login has been called.
                presenter.Completed += Presenter_Completed;
            }
            catch (Exception ex)
            {
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", App.AppErrorMessage },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Drops the static authenticator once the user authenticates; a failed or cancelled flow
        /// leaves Auth set.
        /// </summary>
        private void Presenter_Completed(object sender, AuthenticatorCompletedEventArgs e)
        {
            if (e.IsAuthenticated)
            {
                Auth = null;
            }
        }

        /// <summary>
        /// Records the analytics event, then opens StartRegisterPage with RedSocial set to
        /// RedesSociales.Programa, the plain registration path.
        /// </summary>
        async private void NavigateToRegisterPage()
        {
            try
            {
                GasCall.Track_Event("login", new Dictionary<string, string>
                {
                    { "ParameterTarget",  "Login" },
                    { "ParameterLocation",  "Baja" },
                    { "ParameterType",  "Button" },
                    { "ParameterText",  "crea_cuenta" }
                });

                Red = RedesSociales.Programa;
                Red = RedesSociales.Programa;

                var navigationParams = new NavigationParameters
                {
                    {"RedSocial", Red}
                };
                await _navigationService.NavigateAsync("StartRegisterPage", navigationParams);
            }
            catch (Exception ex)
            {
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", App.AppErrorMessage },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Logs the "recuperalo_aqui" button event before navigating to ForgotPasswordPage.
        /// </summary>
        async private void NavigateToForgotPasswordPage()
        {
            GasCall.Track_Event("login", new Dictionary<string, string>
            {
                { "ParameterTarget",  "Login" },
                { "ParameterLocation",  "Derecha" },
                { "ParameterType",  "Button" },
                { "ParameterText",  "recuperalo_aqui" }
            });
            await _navigationService.NavigateAsync("ForgotPasswordPage");
        }

        private void ShowPassword()
        {
            SeePassword = !SeePassword;
        }

        /// <summary>
        /// Restores the primary color when the entry loses focus without clearing
        /// IsInvalidUserName, so the flag and the color can disagree until the setter runs again.
        /// </summary>
        private void LostFocusUserText()
        {
            ColorEntryUser = (Color)Application.Current.Resources["PrimaryColor"];
        }

        private void LostFocusPasswordText()
        {
            ColorEntryPass = (Color)Application.Current.Resources["PrimaryColor"];
        }

        /// <summary>
        /// Opens WebViewPage with a fixed title and the terms URL of the current program.
        /// </summary>
        async private void NavigateToTermsPage()
        {
            try
            {
                var navigationParams = new NavigationParameters
                {
                    {"Title", "Términos y condiciones"},
                    {"Url", App.CurrentProgram.UrlTerminosCondicionesApp}
                };
                await _navigationService.NavigateAsync("WebViewPage", navigationParams);
            }
            catch (Exception ex)
            {
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", App.AppErrorMessage },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Called by the authenticator after OAuth succeeds. The provider's user id is sent as
        /// LoginRedSocial.Password together with the provider name, and InicioSesion does the
        /// platform login.
        /// </summary>
        async public void OnAuthenticationCompleted(OAuthToken token)
        {
            try
            {
                var tipoEquipoOrigen = Device.RuntimePlatform == "iOS" ? (int)OSTypes.IOs : (int)OSTypes.Android;

                var loginRedSocialModel = new LoginRedSocial {IdPrograma = Constants.IdProgram, IdRole = Constants.IdRoleAutenticado, IdTipoEquipoOrigen = tipoEquipoOrigen};
                
                var redesSocialesService = new RedesSocialesService();

                // Only Google and Facebook fill Password and Proveedor; with any other Red both
                // stay unset and InicioSesion still runs.
                switch (Red)
                {
                    case RedesSociales.Google:
                        var googleInfo = await redesSocialesService.GetInfoGoogleAsync(token.TokenType,token.AccessToken);
                        loginRedSocialModel.Password = googleInfo.id;
                        loginRedSocialModel.Proveedor = "google";
                        break;
                    case RedesSociales.Facebook:
                        var facebookInfo = await redesSocialesService.GetInfoFacebookAsync(token.AccessToken);
                        loginRedSocialModel.Password = facebookInfo.id;
                        loginRedSocialModel.Proveedor = "facebook";
                        break;
                }

                // InicioSesion is async void, so this call returns at its first await and its
                // errors are handled by its own catch, not this one.
                InicioSesion(loginRedSocialModel);
            }
            catch (Exception ex)
            {
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", App.AppErrorMessage },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// The provider message and exception are not shown; the user always sees
        /// App.AppErrorMessage.
        /// </summary>
        async public void OnAuthenticationFailed(string message, Exception exception)
        {
            DialogParameters parameters = new DialogParameters
            {
                { "Message", App.AppErrorMessage },
                { "Button", "Aceptar" },
                { "SVGImage", "SVGError.svg" }
            };
            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
        }

        public void OnAuthenticationCanceled() { }

        /// <summary>
        /// Platform login for a social identity, following the success path of LoginAsync but
        /// without captcha, failed-attempt counting, the tracking task or the saved email.
        /// </summary>
        async private void InicioSesion(LoginRedSocial loginRedSocialModel)
        {
            try
            {
                App.Instance.ShowPopupLoading(true);
                var login = await Service.LoginRedSocialAsync(loginRedSocialModel);

                if (login != null)
                {
                    if (login.IdError == 0 && login.IdPersonaAutenticada != 0)
                    {
                        Settings.jwtToken = "Bearer " + login.Token;
                        // The user name comes from the server response, since social login has no
                        // typed user name.
                        UserNameRedSocial = login.UserName;

                        await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(UserNameRedSocial, Constants.IdProgram.ToString());

                        var username = UserNameRedSocial;
                        // With no typed password, the authenticated person id as text is what
                        // Settings.Password receives.
                        var password = $"{login.IdPersonaAutenticada}";
                        var sessionId = login.SessionId;
                        var idCuenta = login.Cuentas.FirstOrDefault();
                        var idRol = login.RolesPermiteAcceso.FirstOrDefault().IdRol;
                        var idPersonaAutenticada = login.IdPersonaAutenticada;

                        // Here the account is loaded only when App.CurrentUserAccount is still
                        // null, so an account already held in App is kept.
                        if(App.CurrentUserAccount == null)
                        {
                            App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);
                        }

                        App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();

                        App.CurrentNotifications = await DataAccess.DataAccess.GetNotificaciones(App.CurrentAccount.IDCuenta, App.CurrentProgram.IdPrograma);

                        App.IsLoggedIn = true;
         
                        App.Instance.HidePopup();
                        Settings.SessionDate = DateTime.Now;
                        Settings.UserName = username;
                        Settings.Password = password;
                        Settings.SessionId = sessionId;
                        Settings.IdCuenta = idCuenta;
                        Settings.IdRol = idRol;
                        Settings.IdPersonaAutenticada = idPersonaAutenticada;

                        App.Instance.HidePopup();

                        if (App.CurrentProgram.RequiereActualizarInfoPersona)
                        {
                            NavigationParameters param = new NavigationParameters
                            {
                                { "Home", true }
                            };
                            await _navigationService.NavigateAsync("UpdateContactPage", param);
                        }
                        else
                        {
                            App.Instance.ClearNavigationToHome();
                        }

                    }
                    else
                    {
                        // Failure response: the popup shows the server's message if present,
                        // otherwise the generic error text.
                        App.Instance.HidePopup();
                        if (!string.IsNullOrEmpty(login.MensajeError))
                        {
                            DialogParameters parameters = new DialogParameters
                            {
                                { "Message", login.MensajeError },
                                { "Button", "Aceptar" },
                                { "SVGImage", "SVGError.svg" }
                            };
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                        }
                        else
                        {
                            DialogParameters parameters = new DialogParameters
                            {
                                { "Message", App.AppErrorMessage },
                                { "Button", "Aceptar" },
                                { "SVGImage", "SVGError.svg" }
                            };
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                        }
                    }
                }
                else
                {
                    // A null response is shown as the generic error with no change to the entries.
                    App.Instance.HidePopup();
                    DialogParameters parameters = new DialogParameters
                        {
                            { "Message", App.AppErrorMessage },
                            { "Button", "Aceptar" },
                            { "SVGImage", "SVGError.svg" }
                        };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                }
            }
            catch (Exception ex)
            {
                // This catch shows the exception's own message and passes no close callback.
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", ex.Message },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }

        /// <summary>
        /// Close callback shared by the popups; it takes no action on the result.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Lifecycle hooks required by IPageLifecycleAware; neither does any work.
        /// </summary>
        public void OnAppearing()
        {
        }

        public void OnDisappearing()
        {
        }

        /// <summary>
        /// Pops this page through Prism navigation.
        /// </summary>
        async private void BackScreenAsync()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
