/*
 * Drives the registration-options screen: plain program sign-up, Facebook, Google, or the terms
 * page. For the social options, a closed app (AppEsCerrada) goes to StartRegisterPage carrying the
 * chosen network. Otherwise a Xamarin.Auth login starts with this object as the delegate.
 * OnAuthenticationCompleted then reads the provider profile, registers it through
 * Service.RegisterRedSocialAsync and, on success, logs in through InicioSesion. InicioSesion
 * persists session data in Helpers.Settings and navigates onward. Red must be set before the OAuth
 * flow starts, because the callback switches on it. Failures are shown through the
 * PopUp_MensajeGenerico dialog with Message, Button and SVGImage parameters.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using Xamarin.Forms;
using NorleTro.Models;
using NorleTro.Services;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;

namespace NorleTro.ViewModels
{
    public class OptionsRegisterPageViewModel : BindableBase, IAuthenticatorDelegate
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IDialogService _PopUpService;

        /// <summary>
        /// Static, so it is shared by every instance. Each Facebook or Google attempt replaces it
        /// with a new authenticator for that network.
        /// </summary>
        public static Services.Authenticator Auth;
        /// <summary>
        /// Set by each command before it navigates or starts OAuth, and read in
        /// OnAuthenticationCompleted to pick the profile lookup and the sign-up tracking event.
        /// </summary>
        public RedesSociales Red { get; set; }
        public DelegateCommand NavToRegisterPageCommand { get; private set; }
        public DelegateCommand NavToRegisterFacebookCommand { get; }
        public DelegateCommand NavToRegisterGoogleCommand { get; }
        public DelegateCommand NavToTermsPageCommand { get; }

        /// <summary>
        /// This initializer reads App.CurrentProgram at construction, so a null program throws
        /// there. The text is fixed then and does not follow later reassignments of
        /// App.CurrentProgram.
        /// </summary>
        string _programCopy = "Registrarme en el programa " + App.CurrentProgram.Programa;
        string _userName = string.Empty;

        /// <summary>
        /// Only stores the services and wires the commands; nothing is loaded here.
        /// </summary>
        public OptionsRegisterPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;

            NavToRegisterPageCommand = new DelegateCommand(NavigateToRegisterPage);
            NavToRegisterFacebookCommand = new DelegateCommand(RegisterFacebookAsync);
            NavToRegisterGoogleCommand = new DelegateCommand(RegisterGoogleAsync);
            NavToTermsPageCommand = new DelegateCommand(NavigateToTermsPage);


        }
        /// <summary>
        /// Reloads the program from the data layer and branches on RegistroSolicitaCedula. If true,
        /// it goes to StartRegisterPage tagged with RedesSociales.Programa; otherwise it goes
        /// straight to RegisterPage. A null program shows a not-found dialog.
        /// </summary>
        private async void NavigateToRegisterPage()
        {
            try
            {
                Red = RedesSociales.Programa;
                // The loading popup wraps only the program fetch. The catch also hides it, so a
                // failed fetch does not leave the indicator on screen.
                App.Instance.ShowPopupLoading(false);
                // Overwrites the app-wide program, so every later reader of App.CurrentProgram
                // sees this fresh copy.
                App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                App.Instance.HidePopup();

                if (App.CurrentProgram != null)
                {
                    if (App.CurrentProgram.RegistroSolicitaCedula)
                    {
                        // StartRegisterPage receives the origin under the key "RedSocial".
                        var navigationParams = new NavigationParameters { { "RedSocial", Red } };
                        await _navigationService.NavigateAsync("StartRegisterPage", navigationParams);
                    }
                    else
                    {
                        await _navigationService.NavigateAsync("RegisterPage");
                    }
                }
                else
                {
                    var parameters = new DialogParameters();
                    parameters.Add("Message", "No se encontro el programa. ");
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                             parameters, CloseDialogCallback);
                }
            }
            catch (System.Exception ex)
            {
                // Errors here are reported to App Center and no message is shown to the user.
                Crashes.TrackError(ex);
                App.Instance.HidePopup();
            }

        }

        /// <summary>
        /// Facebook sign-up. A closed app only forwards the network to StartRegisterPage. Otherwise
        /// it builds an authenticator with the Facebook client id, scope and redirect URL and
        /// presents the login. The result arrives later through the IAuthenticatorDelegate
        /// callbacks below.
        /// </summary>
        private async void RegisterFacebookAsync()
        {
            try
            {
                Red = RedesSociales.Facebook;
                var navigationParams = new NavigationParameters { { "RedSocial", Red } };

                // In a closed app the social option leads into the program's own registration
                // start page instead of OAuth.
                if (App.CurrentProgram.AppEsCerrada)
                {
                    await _navigationService.NavigateAsync("StartRegisterPage", navigationParams);
                }
                else
                {
                    var auth = new OAuthLoginPresenter();
                    // Passing this makes OnAuthenticationCompleted, Failed or Canceled on this
                    // instance receive the outcome.
                    Auth = new Services.Authenticator(App.AuthDataFacebook.FACEBOOK_CLIENTID, App.AuthDataFacebook.Scope, App.AuthDataFacebook.RedirectUrl, Red, this);
                    // Published through the shared AuthenticationState so code outside this view
                    // model can reach the authenticator of the flow in progress.
                    AuthenticationState.Authenticator = Auth.GetAuthenticator();
                    var authenticator = Auth.GetAuthenticator();
                    auth.Login(authenticator);
                }
            }
            catch (Exception)
            {
                var parameters = new DialogParameters();
                parameters.Add("Message", "Ha ocurrido un error inesperado");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                         parameters, CloseDialogCallback);
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Google sign-up. It follows the same path as Facebook, except that the client id and
        /// redirect URI depend on the platform.
        /// </summary>
        private async void RegisterGoogleAsync()
        {
            try
            {
                Red = RedesSociales.Google;
                var navigationParams = new NavigationParameters { { "RedSocial", Red } };

                if (App.CurrentProgram.AppEsCerrada)
                {
                    await _navigationService.NavigateAsync("StartRegisterPage", navigationParams);
                }
                else
                {
                    var auth = new OAuthLoginPresenter();
                    string clientId = string.Empty, redirectUri = string.Empty;                              
         
                    // Only iOS and Android are mapped. On any other platform both values stay
                    // empty strings and are still passed to the authenticator.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            clientId = App.AuthDataGoogle.GOOGLE_IOS_CLIENTID;
                            redirectUri = App.AuthDataGoogle.RedirectUrlIos;
                            break;
                        case Device.Android:
                            clientId = App.AuthDataGoogle.GOOGLE_ANDROID_CLIENTID;
                            redirectUri = App.AuthDataGoogle.RedirectUrlAndroid;
                            break;
                    }

                    Auth = new Services.Authenticator(clientId, App.AuthDataGoogle.Scope, redirectUri, Red, this);
                    AuthenticationState.Authenticator = Auth.GetAuthenticator();
                    var authenticator = Auth.GetAuthenticator();
                    auth.Login(authenticator);
                }
            }
            catch (Exception)
            {
                var parameters = new DialogParameters();
                parameters.Add("Message", "Ha ocurrido un error inesperado");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                         parameters, CloseDialogCallback);
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Opens WebViewPage with the title and the program's terms URL. A null App.CurrentProgram
        /// throws here and ends in the generic error dialog.
        /// </summary>
        private async void NavigateToTermsPage()
        {
            try
            {
                var navigationParams = new NavigationParameters { { "Title", "Términos y condiciones" }, { "Url", App.CurrentProgram.UrlTerminosCondicionesApp } };
                await _navigationService.NavigateAsync("WebViewPage", navigationParams);
            }
            catch (Exception)
            {
                var parameters = new DialogParameters();
                parameters.Add("Message", "Ha ocurrido un error inesperado");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                         parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Delegate callback after a successful OAuth login. It builds a RegisterRedSocial request,
        /// fills in the provider profile, shows the loading popup around the register call and
        /// handles three outcomes. A null response or a non-zero IdError shows an error dialog.
        /// Success tracks a sign_up event and continues into InicioSesion.
        /// </summary>
        public async void OnAuthenticationCompleted(OAuthToken token)
        {
            try
            {
                RegisterResponse registerResponse = new RegisterResponse();

                #region RegisterRedSocial
                // The origin device code sent as IdTipoEquipoOrigen is 7 on iOS and 4 on Android
                // or any other platform.
                var tipoEquipo = 4;
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        tipoEquipo = 7;
                        break;
                    case Device.Android:
                        tipoEquipo = 4;
                        break;
                    default:
                        tipoEquipo = 4;
                        break;
                }

                // Social sign-up sends no identification document: the type is 0 and the number is
                // empty. Both acceptance flags are set to true, and UserName stays null.
                RegisterRedSocial registroRedSocial = new RegisterRedSocial()
                {
                    IDPrograma = Constants.IdProgram,
                    IdRole = Constants.IdRoleAutenticado,
                    IdTipoEquipoOrigen = tipoEquipo,
                    AceptaCondiciones = true,
                    AceptaTerminos = true,
                    IdTipoIdentificacion = 0,
                    NumeroIdentificacion = string.Empty,
                    UserName = null
                };
                var svc = new RedesSocialesService();
                // Only Google and Facebook fill the provider fields. Any other Red value sends the
                // request with Password, Proveedor and Email unset.
                switch (Red)
                {
                    case RedesSociales.Google:
                        var GoogleInfo = await svc.GetInfoGoogleAsync(token.TokenType, token.AccessToken);
                        // The provider's account id becomes the password. It is copied into the
                        // login model below, so the login uses the same value.
                        registroRedSocial.Password = GoogleInfo.id;  
                        registroRedSocial.Proveedor = "google";
                        // If displayName is empty, the first email is used as the external user
                        // name. With an empty emails list, FirstOrDefault yields null, .value
                        // throws, and the outer catch shows the generic error.
                        registroRedSocial.UserNameExterno = string.IsNullOrEmpty(GoogleInfo.displayName) ? GoogleInfo.emails.FirstOrDefault().value.ToString() : GoogleInfo.displayName;  
                        registroRedSocial.Email = GoogleInfo.emails.FirstOrDefault().value; 
                        registroRedSocial.ExtraData = GoogleInfo.JsonInfo;
                        break;
                    case RedesSociales.Facebook:
                        var FacebookInfo = await svc.GetInfoFacebookAsync(token.AccessToken);
                        registroRedSocial.Password = FacebookInfo.id;  
                        registroRedSocial.Proveedor = "facebook";
                        registroRedSocial.UserNameExterno = FacebookInfo.DisplayName; 
                        registroRedSocial.Email = FacebookInfo.email;  
                        registroRedSocial.ExtraData = FacebookInfo.JsonInfo;
                        break;
                    default:
                        break;
                }

                // The popup is shown only after the profile lookups, so it covers just the
                // register call.
                App.Instance.ShowPopupLoading(false);
                #endregion

                registerResponse = await Service.RegisterRedSocialAsync(registroRedSocial);
                App.Instance.HidePopup();
                if (registerResponse == null)
                {
                    // Password is nulled before the request is serialized into the crash report,
                    // so the provider id is not part of the tracked data.
                    registroRedSocial.Password = null;
                    Crashes.TrackError(new Exception("Error Api 2"), new Dictionary<string, string>() { { "dataUser", DataAccess.Json.ToJson(registroRedSocial) } });
                    var parameters = new DialogParameters();
                    parameters.Add("Message", "Ha ocurrido un error inesperado");
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                             parameters, CloseDialogCallback);
                }
                else
                {
                    // IdError 0 is treated as success. Any other value shows the server's
                    // MensajeError.
                    if (registerResponse.IdError == 0)
                    {
                        switch (Red)
                        {
                            case RedesSociales.Google:
                                // The analytics sign_up event records which provider was used.
                                GasCall.Track_Event("sign_up", new Dictionary<string, string>() { { "kParameterContentType", $"google" } });
                                break;
                            case RedesSociales.Facebook:
                                GasCall.Track_Event("sign_up", new Dictionary<string, string>() { { "kParameterContentType", $"facebook" } });
                                break;
                            default:
                                break;
                        }

                        // Login reuses the registration's program, provider id as password,
                        // provider, role and device code.
                        LoginRedSocial loginRedSocialModel = new LoginRedSocial()
                        {
                            IdPrograma = registroRedSocial.IDPrograma,
                            Password = registroRedSocial.Password,
                            Proveedor = registroRedSocial.Proveedor,
                            IdRole = registroRedSocial.IdRole,
                            IdTipoEquipoOrigen = registroRedSocial.IdTipoEquipoOrigen
                        };
                        // InicioSesion is async void and not awaited. It runs until its first
                        // await and then returns, so the next line sets UserName from the register
                        // response first. A successful login later overwrites UserName with
                        // login.UserName.
                        InicioSesion(loginRedSocialModel);
                        UserName = registerResponse.UserName;
                    }
                    else
                    {
                        // Same report as the null-response branch: the password is cleared, then
                        // the request is logged.
                        registroRedSocial.Password = null;
                        Crashes.TrackError(new Exception("Error Api 2"), new Dictionary<string, string>() { { "dataUser", DataAccess.Json.ToJson(registroRedSocial) } });
                        var parameters = new DialogParameters();
                        parameters.Add("Message", registerResponse.MensajeError);
                        parameters.Add("Button", "Aceptar");
                        parameters.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                                 parameters, CloseDialogCallback);
                    }
                }
            }
            catch (System.Exception ex)
            {

                // Exceptions are tracked with a fixed placeholder property instead of the request,
                // then the popup is hidden and the generic error is shown.
                Crashes.TrackError(ex, new Dictionary<string, string>() { { "dataUser", "data" } });
                App.Instance.HidePopup();

                var parameters = new DialogParameters();
                parameters.Add("Message", "Ha ocurrido un error inesperado");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                         parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// The provider's message and exception are not used; the user always sees the generic
        /// error text.
        /// </summary>
        public async void OnAuthenticationFailed(string message, Exception exception)
        {
            var parameters = new DialogParameters();
            parameters.Add("Message", "Ha ocurrido un error inesperado");
            parameters.Add("Button", "Aceptar");
            parameters.Add("SVGImage", "SVGError.svg");
            _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                     parameters, CloseDialogCallback);
        }

        /// <summary>
        /// Cancelling the provider login shows nothing and leaves the user on this page.
        /// </summary>
        public void OnAuthenticationCanceled()
        {
        }

        /// <summary>
        /// Logs in with the social credentials. Success requires IdError 0 and a non-zero
        /// IdPersonaAutenticada. It then stores the token, loads affiliate, account and program
        /// data, saves the session in Helpers.Settings and navigates. Failures show the server
        /// message, App.AppErrorMessage, or the exception text.
        /// </summary>
        private async void InicioSesion(LoginRedSocial loginRedSocialModel)
        {
            try
            {
                #region Datagram
                var isIos = (Device.RuntimePlatform == Device.iOS) ? true : false;
                App.Instance.ShowPopupLoading(false);
                var login = await Service.LoginRedSocialAsync(loginRedSocialModel);
                App.Instance.HidePopup();
                if (login != null)
                {
                    if (login.IdError == 0 && login.IdPersonaAutenticada != 0)
                    {
                        // The token is stored already prefixed with "Bearer ".
                        Helpers.Settings.jwtToken = "Bearer " + login.Token;
                        UserName = login.UserName;

                        App.Instance.ShowPopupLoading(false);
                        // Loads the affiliate data for this user and program. The result is not
                        // used in this method.
                        await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(UserName, Constants.IdProgram.ToString());

                        string username = UserName;
                        // The persisted password is the authenticated person id as text, not the
                        // provider id used to log in.
                        string password = login.IdPersonaAutenticada.ToString();
                        var sessionId = login.SessionId;
                        // Only the first account and the first allowed role are kept. An empty
                        // RolesPermiteAcceso makes FirstOrDefault return null, so .IdRol throws
                        // and the catch shows the exception message.
                        var idCuenta = login.Cuentas.FirstOrDefault();
                        var idRol = login.RolesPermiteAcceso.FirstOrDefault().IdRol;
                        var idPersonaAutenticada = login.IdPersonaAutenticada;

                        // An account map already held in App.CurrentUserAccount is kept; it is
                        // fetched only when none is set.
                        if (App.CurrentUserAccount == null)
                        {
                            App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);
                        }

                        // The program is reloaded after login, and its
                        // RequiereActualizarInfoPersona flag decides the next page below.
                        App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();

                        App.IsLoggedIn = true;
                        App.Instance.HidePopup();

                        // These settings record the session. SessionDate is the local time of this
                        // login.
                        Helpers.Settings.SessionDate = DateTime.Now;
                        Helpers.Settings.UserName = username;
                        Helpers.Settings.Password = password;
                        Helpers.Settings.SessionId = sessionId;
                        Helpers.Settings.IdCuenta = idCuenta;
                        Helpers.Settings.IdRol = idRol;
                        Helpers.Settings.IdPersonaAutenticada = idPersonaAutenticada;

                        // If the program requires a contact-info update, UpdateContactPage opens
                        // with Home=true. Otherwise the navigation stack is reset to home.
                        if (App.CurrentProgram.RequiereActualizarInfoPersona)
                        {
                            var navigationParams = new NavigationParameters { { "Home", true } };
                            await _navigationService.NavigateAsync("UpdateContactPage", navigationParams);
                        }
                        else
                        {
                            App.Instance.ClearNavigationToHome();
                        }
                    }
                    else
                    {
                        // A rejected login shows the server's MensajeError when present and the
                        // app-wide App.AppErrorMessage otherwise.
                        if (!string.IsNullOrEmpty(login.MensajeError))
                        {
                            var parameters = new DialogParameters();
                            parameters.Add("Message", login.MensajeError);
                            parameters.Add("Button", "Aceptar");
                            parameters.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                     parameters, CloseDialogCallback);
                        }
                        else
                        {
                            var parameters = new DialogParameters();
                            parameters.Add("Message", App.AppErrorMessage);
                            parameters.Add("Button", "Aceptar");
                            parameters.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                                     parameters, CloseDialogCallback);
                        }
                    }
                }
                else
                {
                    // A null login response gets the same app-wide error text.
                    var parameters = new DialogParameters();
                    parameters.Add("Message", App.AppErrorMessage);
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico",
                             parameters, CloseDialogCallback);
                }
                #endregion
            }
            catch (Exception e)
            {
                // The raw exception message is shown to the user, and this dialog is opened
                // without a close callback.
                App.Instance.HidePopup();
                var parameters = new DialogParameters();
                parameters.Add("Message", e.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);

            }
        }

        /// <summary>
        /// Shared close handler for every dialog here. The dialog result is ignored.
        /// </summary>
        void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Bindable label text, initialised from the program name at construction.
        /// </summary>
        public string ProgramCopy
        {
            get => _programCopy;
            set => SetProperty(ref _programCopy, value);
        }

        /// <summary>
        /// Set first from the register response and then, on a successful login, from the login
        /// response. InicioSesion also passes it to the affiliate data load and persists it.
        /// </summary>
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }
    }
}
