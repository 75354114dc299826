/*
 * Backs a login page that sends a one-time access code by SMS or by email. The shared app property
 * "RecoveryTypePhone" picks the mode when the view model is built. LoginCodeAsync validates the
 * phone number or email, builds an EditUpdateDataUser, publishes it in app properties, logs an
 * analytics event and starts ValidarCodigoSMS. That method requests the code and, once the user
 * closes the result dialog, navigates to RecoveryCodePage with the returned data. The social-login
 * callbacks fetch the provider id, and InicioSesion logs in, fills App and Settings state and
 * routes to home or to the contact update page.
 */
using Com.OneSignal;
using Plugin.DeviceInfo;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using NorleTro.Util;
using NorleTro.Views;
using Xamarin.Auth;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace NorleTro.ViewModels
{
       public class LoginCodePageViewModel : BindableBase, IAuthenticatorDelegate, IPageLifecycleAware
        {
            /// <summary>
            /// LoginCodeAsync creates this object, ValidarCodigoSMS replaces it with the server
            /// copy, and the navigation callback passes it on. ValidarCodigoSMS reads its
            /// ContactData, so LoginCodeAsync must have set it before that call.
            /// </summary>
            EditUpdateDataUser sendCodewithDataUser;
            private readonly IPageDialogService _dialogService;
            private readonly INavigationService _navigationService;
            private readonly IDialogService _PopUpService;
            private readonly IUtility _utility;

            private bool _isInvalidPassword;
            private bool _isInvalidUserName;
            bool _isValid;
            private string _password;
            private bool _seePassword;
            private string _username;
            private bool _accesoRedesSociales;
            private bool _permiteRegistro;
            private string _usernameRedSocial;
            private Color _colorEntryPass = Constants.LabelEntryColor;
            /// <summary>
            /// The default text color comes from the app's "TextColor" resource. The setters of
            /// both invalid flags read the same resource again to restore this color.
            /// </summary>
            private Color _colorEntryPhone = (Color)Application.Current.Resources["TextColor"];
            private Color _colorEntryUser = Constants.LabelEntryColor;
            /// <summary>
            /// True means SMS/phone mode and false means email mode. Only ValidateIfIsTypePhone
            /// sets this value.
            /// </summary>
            private bool IsTypePhone { get; set; }
            /// <summary>
            /// Holds the phone number typed by the user. ValidatePhone accepts it only at exactly
            /// 10 characters.
            /// </summary>
            private string _contentData;
            public string ContentData
            {
                get { return _contentData; }
                set { SetProperty(ref _contentData, value); }
            }

            public Color ColorEntryPhone
            {
                get { return _colorEntryPhone; }
                set { SetProperty(ref _colorEntryPhone, value); }
            }
        private string _userEmail = "";
           public string UserEmail
           {
            get { return _userEmail; }
            set { SetProperty(ref _userEmail, value); }
           }
           private bool _isVisiblePhone;
           public bool IsVisiblePhone
           {
                get { return _isVisiblePhone; }
                 set { SetProperty(ref _isVisiblePhone, value); }
           }
           private bool _isVisibleEmail;
            public bool IsVisibleEmail
            {
                get { return _isVisibleEmail; }
                 set { SetProperty(ref _isVisibleEmail, value); }
           }

           private string _textTypeLoginCode;
           public string TextTypeLoginCode
           {
               get { return _textTypeLoginCode; }
               set { SetProperty(ref _textTypeLoginCode, value); }
           }

        private string _version = "Versión " + Constants.Version;
        private string _textLabelCode = "Ingresa un número de celular valido";
        public string TextLabelCode
        {
            get { return _textLabelCode; }
            set { SetProperty(ref _textLabelCode, value); }
        }

        private bool _isInvalidEmail;
        public bool IsInvalidEmail
        {
            get { return _isInvalidEmail; }
            // IsInvalidEmail and IsInvalidPhone both write ColorEntryPhone. Whichever flag was set
            // last decides whether the entry shows ErrorEntryColor or TextColor.
            set
            {
                ColorEntryPhone = (value) ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["TextColor"];
                SetProperty(ref _isInvalidEmail, value);
            }
        }
        private bool _isInvalidPhone;
        public bool IsInvalidPhone
        {
            get { return _isInvalidPhone; }
            set
            {
                ColorEntryPhone = (value) ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["TextColor"];
                SetProperty(ref _isInvalidPhone, value);
            }
        }

        public LoginCodePageViewModel(
                INavigationService navigationService ,
                IPageDialogService dialogService,
                IDialogService PopUpService
            )
        {
            try
            {
                // This call runs before the services are assigned, because it only touches app
                // properties and bindable properties.
                ValidateIfIsTypePhone();
                IsValid = false;
                IsInvalidPhone = false;
                IsInvalidEmail = true; /* se crea este control para que si un celular o correo son invalidos, haya un cambio en la propiedad asi se actualiza la UI . Si el celular no es valido, IsInvaliEmail quedara true */
                _navigationService = navigationService;
                _dialogService = dialogService;
                _PopUpService = PopUpService;
                _utility = DependencyService.Get<IUtility>();

                LoginCodeCommand = new DelegateCommand(LoginCodeAsync);
                BackScreenCommand = new DelegateCommand(BackScreenAsync);
                TappedLabelCommand = new DelegateCommand(TabbedLabelAsync);

                // This line reads App.CurrentProgram, so the program must already be loaded. Red
                // starts as Programa, so OnAuthenticationCompleted fills provider data only after
                // Red is set to Google or Facebook.
                PermiteRegistro = App.CurrentProgram.PermiteRegistroPlataforma;
                Red = RedesSociales.Programa;
            }
            catch (Exception)
            {
                DialogParameters parametros = new DialogParameters();
                parametros.Add("Message", App.AppErrorMessage);
                parametros.Add("Button", "Aceptar");
                parametros.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
            }
        }

        public async void CheckOnboarding()
        {
            
        }

        private string _IconoPass = "\uE98A";
        public string IconoPass
        {
            get { return _IconoPass; }
            set { SetProperty(ref _IconoPass, value); }
        }

        /// <summary>
        /// IsPW and IconoPass stay in step through EnableDisablePassword. Each call flips IsPW, and
        /// the glyph assigned when IsPW is true matches the initial one.
        /// </summary>
        private bool _IsPW = true;
        public bool IsPW
        {
            get { return _IsPW; }
            set { SetProperty(ref _IsPW, value); }
        }

        public bool PermiteRegistro
        {
            get { return _permiteRegistro; }
            set { SetProperty(ref _permiteRegistro, value); }
        }

        public string UserNameRedSocial
        {
            get { return _usernameRedSocial; }
            set { SetProperty(ref _usernameRedSocial, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set { SetProperty(ref _isValid, value); }
        }

        public Color ColorEntryUser
        {
            get { return _colorEntryUser; }
            set { SetProperty(ref _colorEntryUser, value); }
        }
 
        public Color ColorEntryPass
        {
            get { return _colorEntryPass; }
            set { SetProperty(ref _colorEntryPass, value); }
        }

        public void EnableDisablePassword()
        {
            IsPW = !IsPW;
            if(IsPW)
            {
                IconoPass = "\uE98A";
            }
            else
            {
                IconoPass = "\uE98B";
            }
        }

        public RedesSociales Red { get; set; }
        public DelegateCommand BackScreenCommand { get; }
        public DelegateCommand LoginCodeCommand { get; }
        public DelegateCommand TappedLabelCommand { get; }
        public DelegateCommand LostFocusUser { get; }
        public DelegateCommand LostFocusPassword { get; }
        async void TabbedLabelAsync()
        {

        }
        async void BackScreenAsync()
        {
            // The shared mode is reset to phone before going back. The next instance then starts
            // in phone mode through ValidateIfIsTypePhone.
            Application.Current.Properties["RecoveryTypePhone"] = true;
            await _navigationService.GoBackAsync();
        }
        async void LoginCodeAsync()
        {
            try
            {
                // The validator is chosen by mode. Each validator shows its own error popup when
                // the input fails.
                bool validateRequestCode = (IsTypePhone) ? ValidatePhone() : ValidateEmail(UserEmail);
                if (validateRequestCode)
                {
                    if (IsTypePhone)
                        IsInvalidPhone = false;
                    else
                        IsInvalidEmail = false;
                    sendCodewithDataUser = new EditUpdateDataUser();
                    // The notification type follows the mode, with SMS for phone and Email for
                    // email. The object is stored under "SendCodewithDataUser" so other code can
                    // read it from app properties.
                    sendCodewithDataUser.IDTypeNotification = (IsTypePhone) ? (int)TypeNotification.SMS : (int)TypeNotification.Email;
                    sendCodewithDataUser.IDConcepto = (int)IDConceptToSendCode.CodigoLogin;
                    sendCodewithDataUser.ContactData = (IsTypePhone) ? ContentData : UserEmail;
                    Application.Current.Properties["SendCodewithDataUser"] = sendCodewithDataUser;
                    // #Analytics
                    var parameters = new Dictionary<string, string>
                {
                    { "ParameterTarget", "LoginCode" },
                    { "ParameterLocation", "Central" },
                    { "ParameterType", "Button" },
                    { "ParameterText", "code" }
                };
                    // Logs a "login" analytics event describing the button that requested the
                    // code.
                    GasCall.Track_Event("login", parameters);
                    // This call is not awaited, so the code request finishes after this method
                    // returns and outside this try block.
                    ValidarCodigoSMS();
                }
                else if (IsTypePhone)
                {
                    IsInvalidPhone = true;
                    TextLabelCode = (IsTypePhone) ? "Ingresa un número de celular valido" : "Ingresa un correo valido";
                }
                else
                    IsInvalidEmail = true;
            }
            catch (Exception)
            {
                App.Instance.HidePopup();
                DialogParameters parametros = new DialogParameters();
                parametros.Add("Message", App.AppErrorMessage);
                parametros.Add("Button", "Aceptar");
                parametros.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
            }
        }
        private bool ValidatePhone()
        {
            bool validate = true;
            // Only the length is checked. For example, "5512345678" (10 characters) passes, while
            // "+525512345678" (13) or an empty entry fails and shows the phone popup.
            if (string.IsNullOrEmpty(ContentData) || ContentData.Length!=10)
            {
                IsInvalidPhone = true;
                App.Instance.HidePopup();
                DialogParameters parametros = new DialogParameters();
                parametros.Add("Message", "Por favor ingrese un número celular");
                parametros.Add("Button", "Aceptar");
                parametros.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
                validate = false;
            }
            return validate;
        }
        /// <summary>
        /// Tools.ValidateEmail decides validity. On failure this sets IsInvalidPhone, which turns
        /// the shared entry color to the error color.
        /// </summary>
        private bool ValidateEmail(string email)
        {
            bool validate = Tools.ValidateEmail(email);

            if (!validate)
            {
                IsInvalidPhone = true;
                App.Instance.HidePopup();
                DialogParameters parametros = new DialogParameters();
                string messageMail= "Por favor ingrese un email valido. ";
                if (email.Contains(',') || email.Contains(' ')) {
                    messageMail+= "El usuario no debe tener comas, espacios en blanco u otros carácteres especiales";
                }
                parametros.Add("Message", messageMail);
                parametros.Add("Button", "Aceptar");
                parametros.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
                validate = false;
            }
            return validate;
        }
        /// <summary>
        /// SendCodeUtilAsync returns an array: [0] is an error code compared with
        /// ErrorCode.SinError, [1] is the message shown to the user, and [2] is the
        /// EditUpdateDataUser on success. On failure an alert is shown and the loading popup is
        /// hidden.
        /// </summary>
        public async void ValidarCodigoSMS()
        {
            int IdConcepto = (int)IDConceptToSendCode.CodigoLogin;
            int IDNotificacion = (IsTypePhone) ? (int)TypeNotification.SMS : (int)TypeNotification.Email;

            object[] response= await SendCodeUtil.SendCodeUtilAsync(IdConcepto, IDNotificacion, "continues el proceso de inicio de sesión", UserEmail, sendCodewithDataUser.ContactData);

            if ((int) response[0] == ErrorCode.SinError)
            {

                // The server copy replaces the local object, so ContactData and IDTypeNotification
                // are reapplied from the current entry and mode.
                sendCodewithDataUser = (EditUpdateDataUser) response[2];
                sendCodewithDataUser.ContactData = (IsTypePhone) ? ContentData : UserEmail;
                sendCodewithDataUser.IDTypeNotification = IDNotificacion;

                DialogParameters parametros = new DialogParameters();
                parametros.Add("Message", (string)response[1]);
                parametros.Add("Button", "Aceptar");
                parametros.Add("SVGImage", "SVGError.svg");

                // Navigation waits for the user to dismiss this dialog, because it happens in the
                // dialog's close callback.
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallbackNavigateRecoveryCodePage);
                IsValid = true;
            }
            else
            {
                CallAlert.CallAlertDefault((string)response[1], CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                App.Instance.HidePopup();
            }
        }

        private async void CloseDialogCallbackNavigateRecoveryCodePage(IDialogResult dialogResult)
        {
            NavigationParameters navParams = new NavigationParameters();
            // RecoveryCodePage receives the origin type (confirmed phone or confirmed email),
            // "MainPage" as the page to redirect to, and the code request data.
            navParams.Add("IDTipoOrigenVerificacion", (IsTypePhone) ?  (int)TipoOrigen.CelularConfirmado : (int)TipoOrigen.EmailConfirmado);
            navParams.Add("RedirectionPage", "MainPage");
            navParams.Add("SendCodewithDataUser", sendCodewithDataUser);

            await _navigationService.NavigateAsync(nameof(RecoveryCodePage), navParams);
        }

        /// <summary>
        /// Clears the shared static Auth once the authenticator reports success.
        /// </summary>
        private void Presenter_Completed(object sender, AuthenticatorCompletedEventArgs e)
        {
            if (e.IsAuthenticated)
                Auth = null;
        }

        public async void OnAuthenticationCompleted(Models.OAuthToken token)
        {
            try
            {
                int tipoEquipoOrigen;
                // Any runtime platform other than iOS is treated as Android.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        tipoEquipoOrigen = (int)Models.PlatformType.Ios;
                        break;
                    case Device.Android:
                        tipoEquipoOrigen = (int)Models.PlatformType.Android;
                        break;
                    default:
                        tipoEquipoOrigen = (int)Models.PlatformType.Android;
                        break;
                }

                LoginRedSocial loginRedSocialModel = new LoginRedSocial()
                {
                    IdPrograma = Constants.IdProgram,
                    IdRole = Constants.IdRoleAutenticado,
                    IdTipoEquipoOrigen = tipoEquipoOrigen
                };

                RedesSocialesService rss = new RedesSocialesService();
                // The provider's user id is sent as Password, and Proveedor names the provider.
                // For any other Red value both stay unset, and InicioSesion is still called.
                switch (Red)
                {
                    case RedesSociales.Google:
                        GoogleInfo respGoogle = await rss.GetInfoGoogleAsync(token.TokenType, token.AccessToken);
                        loginRedSocialModel.Password = respGoogle.id;
                        loginRedSocialModel.Proveedor = "google";
                        break;
                    case RedesSociales.Facebook:
                        FacebookInfo respFacebook = await rss.GetInfoFacebookAsync(token.AccessToken);
                        loginRedSocialModel.Password = respFacebook.id;
                        loginRedSocialModel.Proveedor = "facebook";
                        break;
                    default:
                        break;
                }
                InicioSesion(loginRedSocialModel);
            }
            catch (Exception)
            {
                DialogParameters parametros = new DialogParameters();
                parametros.Add("Message", App.AppErrorMessage);
                parametros.Add("Button", "Aceptar");
                parametros.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
            }
        }

        /// <summary>
        /// The generic error message is shown, and the message and exception details passed in are
        /// not displayed.
        /// </summary>
        public async void OnAuthenticationFailed(string message, Exception exception)
        {
            DialogParameters parametros = new DialogParameters();
            parametros.Add("Message", App.AppErrorMessage);
            parametros.Add("Button", "Aceptar");
            parametros.Add("SVGImage", "SVGError.svg");
            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
        }

        public void OnAuthenticationCanceled()
        {
        }

        /// <summary>
        /// Shows the loading popup and calls the social login service. Success requires IdError 0
        /// and a nonzero IdPersonaAutenticada. A non-empty MensajeError from the server is shown as
        /// is, otherwise the generic message appears. Exceptions show their own text with no close
        /// callback.
        /// </summary>
        async void InicioSesion(LoginRedSocial loginRedSocialModel)
        {
            try
            {
                bool isIOS = Device.RuntimePlatform == Device.iOS;

                App.Instance.ShowPopupLoading(true);
                LoginResponse login = await Service.LoginRedSocialAsync(loginRedSocialModel);

                if (login != null)
                {
                    if (login.IdError == 0 && login.IdPersonaAutenticada != 0)
                    {
                        // The token is stored with its scheme prefix. For example, token "abc"
                        // becomes "Bearer abc".
                        Settings.jwtToken = "Bearer " + login.Token;
                        UserNameRedSocial = login.UserName;
                        await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(UserNameRedSocial, Constants.IdProgram.ToString());
                        var username = UserNameRedSocial;
                        // The authenticated person id is saved as the password string. For
                        // example, 4021 becomes "4021".
                        var password = login.IdPersonaAutenticada.ToString();
                        var sessionId = login.SessionId;
                        var idCuenta = login.Cuentas.FirstOrDefault();
                        // An empty RolesPermiteAcceso list makes this line throw, which lands in
                        // the catch and shows the exception text.
                        var idRol = login.RolesPermiteAcceso.FirstOrDefault().IdRol;
                        var idPersonaAutenticada = login.IdPersonaAutenticada;

                        // The account is loaded only when none is cached yet.
                        if (App.CurrentUserAccount == null)
                            App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);

                        App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                        App.CurrentNotifications = await DataAccess.DataAccess.GetNotificaciones(App.CurrentAccount.IDCuenta, App.CurrentProgram.IdPrograma);
                        App.IsLoggedIn = true;
                        App.Instance.HidePopup();

                        // Session values are persisted in Settings after the App state is filled.
                        // SessionDate records the local time of this login.
                        Settings.SessionDate = DateTime.Now;
                        Settings.UserName = username;
                        Settings.Password = password;
                        Settings.SessionId = sessionId;
                        Settings.IdCuenta = idCuenta;
                        Settings.IdRol = idRol;
                        Settings.IdPersonaAutenticada = idPersonaAutenticada;


                        App.Instance.HidePopup();
                        // The freshly loaded program decides the route. If it requires updated
                        // personal data, UpdateContactPage opens with "Home" = true, otherwise
                        // navigation is cleared back to home.
                        if (App.CurrentProgram.RequiereActualizarInfoPersona)
                        {
                            NavigationParameters navigationParams = new NavigationParameters
                            {
                                { "Home", true }
                            };
                            await _navigationService.NavigateAsync(nameof(UpdateContactPage), navigationParams);
                        }
                        else
                        {
                            App.Instance.ClearNavigationToHome();
                        }
                    }
                    else
                    {
                        App.Instance.HidePopup();
                        if (!string.IsNullOrEmpty(login.MensajeError))
                        {
                            DialogParameters parametros = new DialogParameters();
                            parametros.Add("Message", login.MensajeError);
                            parametros.Add("Button", "Aceptar");
                            parametros.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
                        }
                        else
                        {
                            DialogParameters parametros = new DialogParameters();
                            parametros.Add("Message", App.AppErrorMessage);
                            parametros.Add("Button", "Aceptar");
                            parametros.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
                        }
                    }
                }
                else
                {
                    App.Instance.HidePopup();
                    DialogParameters parametros = new DialogParameters();
                    parametros.Add("Message", App.AppErrorMessage);
                    parametros.Add("Button", "Aceptar");
                    parametros.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros, CloseDialogCallback);
                }
            }
            catch (Exception e)
            {
                App.Instance.HidePopup();
                DialogParameters parametros = new DialogParameters();
                parametros.Add("Message", e.Message);
                parametros.Add("Button", "Aceptar");
                parametros.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametros);
            }
        }

        public void ValidateIfIsTypePhone()
        {
            // A missing key defaults to phone mode. The stored value is parsed through ToString,
            // so a stored bool true becomes "True" and parses to true.
            if (!Application.Current.Properties.ContainsKey("RecoveryTypePhone"))
                Application.Current.Properties["RecoveryTypePhone"] = true;

            IsTypePhone = Boolean.Parse(Application.Current.Properties["RecoveryTypePhone"].ToString());

            // Exactly one entry is visible. For example, in email mode TextTypeLoginCode becomes
            // "Recibe la clave de acceso a tu correo".
            IsVisibleEmail = (!IsTypePhone) ? true : false;
            IsVisiblePhone = (IsTypePhone) ? true : false;

            TextLabelCode = (IsTypePhone) ? "Ingresa un número de celular" : "Ingresa tu correo registrado";

            IsInvalidEmail = false;
            IsInvalidPhone = false;
            var orderMessage = (IsTypePhone) ? " en tu celular" : " a tu correo";
            TextTypeLoginCode = "Recibe la clave de acceso" + orderMessage;
        }

        /// <summary>
        /// This no-op callback is used for dialogs that need no follow-up after closing.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        /// <summary>
        /// Static, so one authenticator is shared by every instance of this view model.
        /// </summary>
        public static Services.Authenticator Auth;

        public void OnAppearing()
        {            
        }

        public void OnDisappearing()
        {
        }
    }
}
