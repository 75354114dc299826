/*
 * Backs the first registration screen, where the user picks an identification type and enters an
 * identification number and an optional invitation code. The constructor starts loading form 8's
 * field configuration, which sets labels, placeholders and visibility, and validar later checks
 * the typed values against it. OnNavigatingTo and OnNavigatedTo read the RedSocial parameter into
 * Red and load the identification types and countries. NextStep runs validar and then either sends
 * the typed data to RegisterPage, or, when App.CurrentProgram.AppEsCerrada is set, looks up the
 * affiliate and branches on Red into RegisterPage or a Google or Facebook OAuth login. That login
 * reports back through the IAuthenticatorDelegate callbacks, which register the social account,
 * log in, store the session in Settings and leave for the home or contact-update page.
 */
using Newtonsoft.Json;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Rest;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Auth.Presenters;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Implements IAuthenticatorDelegate so the Authenticator built in NextStep, which receives
    /// this instance as its delegate, can report success, failure or cancellation back here.
    /// </summary>
    public class StartRegisterPageViewModel : BindableBase, INavigationAware, IAuthenticatorDelegate
    {
        /// <summary>
        /// Set by the constructor's continuation and null until that load finishes; validar reads
        /// it, and both RegisterPage navigations pass it on under the CFormulario key.
        /// </summary>
        private RespuestaConfiguracionFormulario CurrentFormulario;
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IDialogService _PopUpService;
        private IdentificationType _tipoIdentificacion;
        private List<IdentificationType> _idTypes;
        private string _numeroIdentificacion;
        /// <summary>
        /// Backing field for CodigoExterno, which validar checks as the txtCodigoInvitacion field
        /// and the open-program branch copies into the Afiliado it sends.
        /// </summary>
        private string _codigoExtrerno;
        private bool _isInvalidNumero;
        private bool _isInvalidTipo;
        private string _userName;
        private bool _isOpenApp;
        private string _placeHolderIdentificacion;
        private string _placeHolderTipoIdentificacion;
        private string _placeHolderCodigoInvitacion;
        private string _placeHolderPais;
        private string _labelIdentificacion;
        private string _labelTipoIdentificacion;
        private string _labelCodigoInvitacion;
        private string _labelPais;
        private bool _visibleIdentificacion;
        private bool _visibleTipoIdentificacion;
        private bool _visibleCodigoInvitacion;
        private bool _visiblePais;
        /// <summary>
        /// Country options taken from the ListaTabla of the Pais form property in the constructor
        /// continuation.
        /// </summary>
        private List<ListaTabla> _paises;
        /// <summary>
        /// Countries requested from the server in OnNavigatedTo on a visit where the TipoPaises key
        /// is not cached yet.
        /// </summary>
        private List<RespuestaOperadores> _paisesData;
        private RespuestaOperadores _paisData;
        public IdentificationType TipoIdentificacion
        {
            get { return _tipoIdentificacion; }
            set
            {
                // Any assignment, null included, clears IsInvalidTipo first, which also sets
                // ColorLabelTipo to PrimaryColor, so picking a type removes the error highlight.
                IsInvalidTipo = false;
                SetProperty(ref _tipoIdentificacion, value);
            }
        }

        /// <summary>
        /// Identification types for the type picker, loaded in OnNavigatedTo.
        /// </summary>
        public List<IdentificationType> IdTypes
        {
            get { return _idTypes; }
            set { SetProperty(ref _idTypes, value); }
        }

        public string NumeroIdentificacion
        {
            get { return _numeroIdentificacion; }
            // Editing the number doesn't clear IsInvalidNumero; inside this class only NextStep's
            // AppEsCerrada branch sets it back to false once a number is present.
            set
            {
                SetProperty(ref _numeroIdentificacion, value);
            }
        }

        public string CodigoExterno
        {
            get { return _codigoExtrerno; }
            set
            {
                SetProperty(ref _codigoExtrerno, value);
            }
        }

        /// <summary>
        /// All three label colors start from the TextColor resource; within this class the
        /// IsInvalid setters only switch them between ErrorEntryColor and PrimaryColor, never back
        /// to TextColor.
        /// </summary>
        private Color _colorLabelTipo = (Color)Application.Current.Resources["TextColor"];
        public Color ColorLabelTipo
        {
            get { return _colorLabelTipo; }
            set
            {
                SetProperty(ref _colorLabelTipo, value);
            }
        }


        private Color _colorLabelNumero = (Color)Application.Current.Resources["TextColor"];
        public Color ColorLabelNumero
        {
            get { return _colorLabelNumero; }
            set
            {
                SetProperty(ref _colorLabelNumero, value);
            }
        }

        /// <summary>
        /// No setter in this class changes ColorLabelCodigo, so it keeps the TextColor it starts
        /// with.
        /// </summary>
        private Color _colorLabelcodigo = (Color)Application.Current.Resources["TextColor"];
        public Color ColorLabelCodigo
        {
            get { return _colorLabelcodigo; }
            set
            {
                SetProperty(ref _colorLabelcodigo, value);
            }
        }
        /// <summary>
        /// Fixed default text; unlike the other labels it is not taken from the form configuration.
        /// </summary>
        private string _labelNumeroIdentificacion = "Número de identificación";
        public string LabelNumeroIdentificacion
        {
            get { return _labelNumeroIdentificacion; }
            set
            {
                SetProperty(ref _labelNumeroIdentificacion, value);
            }
        }


        public bool IsInvalidNumero
        {
            get { return _isInvalidNumero; }
            set
            {
                // Turning the flag on paints the label with ErrorEntryColor and turning it off
                // uses PrimaryColor. The color is assigned before the flag, so the color change is
                // raised first.
                ColorLabelNumero = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidNumero, value);
            }
        }

        public bool IsInvalidTipo
        {
            get { return _isInvalidTipo; }
            set
            {
                // Same rule as IsInvalidNumero: ErrorEntryColor when flagged, PrimaryColor when
                // cleared.
                ColorLabelTipo = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidTipo, value);
            }
        }

        /// <summary>
        /// Filled from the registration response and then from the login response during the social
        /// login flow.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        /// <summary>
        /// Inverse of App.CurrentProgram.AppEsCerrada, set once in the constructor.
        /// </summary>
        public bool IsOpenApp
        {
            get { return _isOpenApp; }
            set
            {
                SetProperty(ref _isOpenApp, value);
            }
        }

        /// <summary>
        /// Each field's label, placeholder and visible flag come from the same Propiedades entry,
        /// so the three change together when the form loads.
        /// </summary>
        public string PlaceHolderIdentificacion { get => _placeHolderIdentificacion; set => SetProperty(ref _placeHolderIdentificacion, value); }
        public string PlaceHolderTipoIdentificacion { get => _placeHolderTipoIdentificacion; set => SetProperty(ref _placeHolderTipoIdentificacion, value); }
        public string PlaceHolderCodigoInvitacion { get => _placeHolderCodigoInvitacion; set => SetProperty(ref _placeHolderCodigoInvitacion, value); }
        public string PlaceHolderPais { get => _placeHolderPais; set => SetProperty(ref _placeHolderPais, value); }
        public string LabelIdentificacion { get => _labelIdentificacion; set => SetProperty(ref _labelIdentificacion, value); }
        public string LabelTipoIdentificacion { get => _labelTipoIdentificacion; set => SetProperty(ref _labelTipoIdentificacion, value); }
        public string LabelCodigoInvitacion { get => _labelCodigoInvitacion; set => SetProperty(ref _labelCodigoInvitacion, value); }
        public string LabelPais { get => _labelPais; set => SetProperty(ref _labelPais, value); }
        public bool VisibleIdentificacion { get => _visibleIdentificacion; set => SetProperty(ref _visibleIdentificacion, value); }
        public bool VisibleTipoIdentificacion { get => _visibleTipoIdentificacion; set => SetProperty(ref _visibleTipoIdentificacion, value); }
        public bool VisibleCodigoInvitacion { get => _visibleCodigoInvitacion; set => SetProperty(ref _visibleCodigoInvitacion, value); }
        public bool VisiblePais { get => _visiblePais; set => SetProperty(ref _visiblePais, value); }
        public List<ListaTabla> Paises { get => _paises; set => SetProperty(ref _paises, value); }
        public List<RespuestaOperadores> PaisesData { get => _paisesData; set => SetProperty(ref _paisesData, value); }
        public RespuestaOperadores PaisData { get => _paisData; set => SetProperty(ref _paisData, value); }

        /// <summary>
        /// Selects the flow: NextStep's AppEsCerrada branch switches on it, and
        /// OnAuthenticationCompleted uses it to choose which provider profile to read. It starts as
        /// Programa and is overwritten from the RedSocial navigation parameter.
        /// </summary>
        public RedesSociales Red { get; set; }
        /// <summary>
        /// NextStepCommand runs validation and navigation; EnterNowCommand and BackScreenCommand
        /// both go back one page.
        /// </summary>
        public DelegateCommand NextStepCommand { get; private set; }
        public DelegateCommand EnterNowCommand { get; set; }
        public DelegateCommand BackScreenCommand { get; }
        public StartRegisterPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            try
            {
                // The form layout (form 8 of the current program) loads asynchronously, and the
                // continuation runs on the UI thread. Until it finishes, CurrentFormulario is
                // null and every label, placeholder and visibility flag keeps its default (null
                // text, hidden).
                DataAccess.DataAccess.GetFormulario(8, App.CurrentProgram.IdPrograma).ContinueWith(t =>
                {
                    CurrentFormulario = t.Result;
                    // A property with no matching entry gives an empty label and placeholder and
                    // stays hidden. Each lookup is keyed by VariablePellarel, and NombreCampo is
                    // what validar checks later.
                    LabelIdentificacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "NumeroIdentificacion").FirstOrDefault() == null ? string.Empty : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "NumeroIdentificacion").FirstOrDefault().Label;
                    LabelTipoIdentificacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "IDTipoIdentificacion").FirstOrDefault() == null ? string.Empty : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "IDTipoIdentificacion").FirstOrDefault().Label;
                    LabelCodigoInvitacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "CodigoInvitacion").FirstOrDefault() == null ? string.Empty : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "CodigoInvitacion").FirstOrDefault().Label;
                    LabelPais = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "Pais").FirstOrDefault() == null ? string.Empty : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "Pais").FirstOrDefault().Label;
                    PlaceHolderIdentificacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "NumeroIdentificacion").FirstOrDefault() == null ? string.Empty : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "NumeroIdentificacion").FirstOrDefault().Placeholder;
                    PlaceHolderTipoIdentificacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "IDTipoIdentificacion").FirstOrDefault() == null ? string.Empty : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "IDTipoIdentificacion").FirstOrDefault().Placeholder;
                    PlaceHolderCodigoInvitacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "CodigoInvitacion").FirstOrDefault() == null ? string.Empty : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "CodigoInvitacion").FirstOrDefault().Placeholder;
                    PlaceHolderPais = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "Pais").FirstOrDefault() == null ? string.Empty : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "Pais").FirstOrDefault().Placeholder;
                    VisibleIdentificacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "NumeroIdentificacion").FirstOrDefault() == null ? false : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "NumeroIdentificacion").FirstOrDefault().Visible;
                    VisibleTipoIdentificacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "IDTipoIdentificacion").FirstOrDefault() == null ? false : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "IDTipoIdentificacion").FirstOrDefault().Visible;
                    VisibleCodigoInvitacion = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "CodigoInvitacion").FirstOrDefault() == null ? false : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "CodigoInvitacion").FirstOrDefault().Visible;
                    VisiblePais = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "Pais").FirstOrDefault() == null ? false : CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "Pais").FirstOrDefault().Visible;
                    // When the form has no Pais property, Paises keeps its previous value.
                    var p = CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "Pais").FirstOrDefault();
                    if (p!=null)
                    {
                        Paises = p.ListaTabla;
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
                IsOpenApp = !App.CurrentProgram.AppEsCerrada;
                _navigationService = navigationService;
                _PopUpService = PopUpService;
                _dialogService = dialogService;
                // Starts with a non-null, empty IdentificationType. Its setter clears
                // IsInvalidTipo, so ColorLabelTipo already holds PrimaryColor after construction
                // while the number and code labels keep TextColor.
                TipoIdentificacion = new IdentificationType();
                // Default flow until the RedSocial navigation parameter says otherwise.
                Red = RedesSociales.Programa;
                NextStepCommand = new DelegateCommand(NextStep);
                EnterNowCommand = new DelegateCommand(EnterNow);
                BackScreenCommand = new DelegateCommand(BackScreenAsync);
            }
            catch (Exception)
            {
                // An exception while starting the load or wiring the commands ends in the generic
                // error popup, whose close callback does nothing.
                var dialogParams = new DialogParameters();
                dialogParams.Add("Message", App.AppErrorMessage);
                dialogParams.Add("Button", "Aceptar");
                dialogParams.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
            }
        }
        /// <summary>
        /// Goes back without changing any state first.
        /// </summary>
        private async void EnterNow()
        {
            await _navigationService.GoBackAsync();
        }

        private async void BackScreenAsync()
        {
            // The flag goes into the app-wide Properties dictionary before the page is popped, so
            // it is already set when the previous page is shown again.
            Application.Current.Properties["RecoveryTypePhone"] = true;
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// validar runs first and shows its own popup on failure, so only a valid form reaches
        /// either branch. Because this is async void, an exception after an await is caught here
        /// and shown as the generic error, with the loading popup hidden.
        /// </summary>
        private async void NextStep()
        {
            try
            {
                if (validar())
                {
                    // With AppEsCerrada set, the flow continues only when the server returns an
                    // affiliate with a nonzero IdPersona.
                    if (App.CurrentProgram.AppEsCerrada)
                    {
                        // Checks stop at the first missing value, so in this branch at most one
                        // label turns red per tap.
                        if (TipoIdentificacion == null)
                        {
                            IsInvalidTipo = true;
                            return;
                        }
                        if (string.IsNullOrEmpty(NumeroIdentificacion))
                        {
                            IsInvalidNumero = true;
                            return;
                        }
                        IsInvalidNumero = false;

                        // Created up front because the Facebook case reuses it; the Google case
                        // replaces it with a new one.
                        var presenter = new OAuthLoginPresenter();

                        App.Instance.ShowPopupLoading(false);
                        // The affiliate is looked up by the stored Settings.UserName, not by the
                        // typed identification number; the loading popup is hidden again before
                        // the result is checked.
                        var Afiliado = await DataAccess.DataAccess.DatosAfiliadoAsync(Settings.UserName);
                        App.Instance.HidePopup();
                        if (Afiliado != null)
                        {
                            if (Afiliado.IdPersona != 0)
                            {
                                // Programa goes straight to RegisterPage with the fetched
                                // affiliate under the Afiliado key. Google and Facebook start an
                                // OAuth login whose outcome arrives later through
                                // OnAuthenticationCompleted, OnAuthenticationFailed or
                                // OnAuthenticationCanceled.
                                switch (Red)
                                {
                                    case RedesSociales.Programa:
                                        var navigationParams = new NavigationParameters { { "Afiliado", Afiliado } };
                                        navigationParams.Add("CFormulario", CurrentFormulario);
                                        await _navigationService.NavigateAsync("RegisterPage", navigationParams);
                                        break;
                                    case RedesSociales.Google:
                                        string IdClient = string.Empty;
                                        string IdRedirectUrl = string.Empty;
                                        // Client id and redirect URL depend on the platform; on
                                        // any platform other than iOS or Android both stay empty
                                        // strings.
                                        switch (Device.RuntimePlatform)
                                        {
                                            case "iOS":
                                                IdClient = App.AuthDataGoogle.GOOGLE_IOS_CLIENTID;
                                                IdRedirectUrl = App.AuthDataGoogle.RedirectUrlIos;
                                                break;
                                            case "Android":
                                                IdClient = App.AuthDataGoogle.GOOGLE_ANDROID_CLIENTID;
                                                IdRedirectUrl = App.AuthDataGoogle.RedirectUrlAndroid;
                                                break;
                                        }
                                        // The Authenticator goes into the static Auth field and
                                        // its authenticator into
                                        // AuthenticationState.Authenticator, and this view model
                                        // is passed as the delegate that receives the result.
                                        Auth = new Authenticator(IdClient, App.AuthDataGoogle.Scope, IdRedirectUrl, Red, this);
                                        AuthenticationState.Authenticator = Auth.GetAuthenticator();
                                        var authenticator = Auth.GetAuthenticator();
                                        presenter = new OAuthLoginPresenter();
                                        presenter.Login(authenticator);

                                        break;
                                    case RedesSociales.Facebook:
                                        // Facebook uses one client id and redirect URL on every
                                        // platform.
                                        Auth = new Authenticator(App.AuthDataFacebook.FACEBOOK_CLIENTID, App.AuthDataFacebook.Scope, App.AuthDataFacebook.RedirectUrl, Red, this);
                                        AuthenticationState.Authenticator = Auth.GetAuthenticator();
                                        var authenticatorx = Auth.GetAuthenticator();
                                        presenter.Login(authenticatorx);
                                        break;
                                }
                            }
                            else
                            {
                                // An affiliate with IdPersona zero and a null affiliate end in the
                                // same not-found message.
                                var dialogParams = new DialogParameters
                                {
                                    { "Message", "Persona no existente en el sistema. Por favor verifique" },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                            }
                        }
                        else
                        {

                            var dialogParams = new DialogParameters
                                {
                                    { "Message", "Persona no existente en el sistema. Por favor verifique" },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                        }
                    }
                    else
                    {
                        // Both checks run before deciding, so a missing type and a missing number
                        // are flagged together in one tap.
                        var send = true;
                        if (TipoIdentificacion == null)
                        {
                            send = false;
                            IsInvalidTipo = true;
                        }
                        if (string.IsNullOrEmpty(NumeroIdentificacion))
                        {
                            send = false;
                            IsInvalidNumero = true;
                        }
                        if (send)
                        {
                            // The affiliate is built from the typed values rather than fetched. It
                            // is passed under the Afiliado2 key, not the Afiliado key used by the
                            // closed-program branch, together with the form configuration.
                            Afiliado Afiliado = new Afiliado();
                            try
                            {
                                Afiliado.IdTipoIdentificacion = TipoIdentificacion.IdTipoIdentificacion;
                                Afiliado.NumeroIdentificacion = NumeroIdentificacion;
                                Afiliado.CodigoExterno = CodigoExterno;
                            }
                            catch (Exception) { }
                            var navigationParams = new NavigationParameters { { "Afiliado2", Afiliado } };
                            navigationParams.Add("CFormulario", CurrentFormulario);
                            await _navigationService.NavigateAsync("RegisterPage", navigationParams);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // HidePopup is needed because the exception can come while the loading popup from
                // the affiliate lookup is still shown.
                var dialogParams = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                App.Instance.HidePopup();
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
            }

        }

        /// <summary>
        /// Checks the identification number, type and invitation code against the form
        /// configuration and shows one popup listing every failing field's message. It returns true
        /// only when no check fails. If CurrentFormulario is still null the lookup throws, and the
        /// catch shows the generic error and moves to LoginPage when the popup closes.
        /// </summary>
        private bool validar()
        {
            try
            {
                // The Pais property is not checked. A missing property adds a null entry, which
                // the loop skips.
                var campos = new List<Campos>();
                campos.Add(CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "NumeroIdentificacion").FirstOrDefault());
                campos.Add(CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "IDTipoIdentificacion").FirstOrDefault());
                campos.Add(CurrentFormulario.Propiedades.Where(a => a.VariablePellarel == "CodigoInvitacion").FirstOrDefault());
                string error = string.Empty;
                bool esvalido = true;
                foreach (var item in campos)
                {
                    var valor = string.Empty;
                    // Hidden or disabled fields are skipped whatever their Requerido flag.
                    if (item != null && item.Habilitado && item.Visible)
                    {
                        // The value is chosen by NombreCampo, not VariablePellarel. Any other
                        // NombreCampo leaves valor empty, which fails a required field. The type
                        // is compared as its IdTipoIdentificacion number in text.
                        switch (item.NombreCampo)
                        {
                            case "ddlTipoIdentificacion":
                                valor = TipoIdentificacion == null ? string.Empty : TipoIdentificacion.IdTipoIdentificacion.ToString();
                                break;
                            case "txtNumeroIdentificacion":
                                valor = NumeroIdentificacion;
                                break;
                            case "txtCodigoInvitacion":
                                valor = CodigoExterno;
                                break;
                            default:
                                break;
                        }
                        // For a required field, an empty value sets esvalido to false at the first
                        // check, skips the regex because valor is empty, and adds its message once
                        // at the empty check. A non-empty value that doesn't match keeps esvalido
                        // true at the first check, then the regex failure sets it false and adds
                        // the message.
                        if (item.Requerido)
                        {
                            // Evaluated only while still valid, so an earlier failure is never
                            // turned back to true.
                            if (esvalido)
                            {
                                esvalido = (item.Requerido && !string.IsNullOrEmpty(valor)) ? true : false;
                            }
                            if (!string.IsNullOrEmpty(item.ExpresionRegular)&&!string.IsNullOrEmpty(valor))
                            {
                                // Regex.Match succeeds when the pattern matches anywhere in the
                                // value, so a pattern without anchors also accepts values that
                                // merely contain a match.
                                Regex regexLink = new Regex(item.ExpresionRegular ?? "");
                                if (!regexLink.Match(valor).Success)
                                {
                                    esvalido = false;
                                    // Each failure adds a dash, the field's Mensaje and two
                                    // newlines; fields with messages A and B give "-A\n\n-B\n\n".
                                    error = error + "-" + item.Mensaje + "\n\n";
                                }
                            }
                            if (string.IsNullOrEmpty(valor))
                            {
                                esvalido = false;
                                error = error + "-" + item.Mensaje + "\n\n";
                            }
                        }
                        else
                        {
                            // Optional fields are checked only when a value was entered and a
                            // pattern is set; an empty optional field is always accepted.
                            if (!string.IsNullOrEmpty(valor) && !string.IsNullOrEmpty(item.ExpresionRegular))
                            {
                                Regex regexLink = new Regex(item.ExpresionRegular ?? "");
                                if (!regexLink.Match(valor).Success)
                                {
                                    esvalido = false;
                                    error = error + "-" + item.Mensaje + "\n\n";
                                }
                            }
                        }
                    }
                }

                if (!esvalido)
                {
                    // Hides any loading popup before listing the collected messages; closing this
                    // popup does nothing further.
                    App.Instance.HidePopup();

                    var dialogParams = new DialogParameters
                                {
                                    { "Message", error },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                }
                return esvalido;
            }
            catch (Exception)
            {
                App.Instance.HidePopup();

                var dialogParams = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                // Unlike the validation popup, closing this one navigates to LoginPage.
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallbackNavigationLoginPage);
                return false;
            }
        }

        /// <summary>
        /// Close callback used after unexpected errors; it navigates to LoginPage once the popup is
        /// dismissed.
        /// </summary>
        private async void CloseDialogCallbackNavigationLoginPage(IDialogResult dialogResult)
        {
            await _navigationService.NavigateAsync("LoginPage");
        }

        /// <summary>
        /// Nothing is saved or released when leaving this page.
        /// </summary>
        public async void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Reads Red again after OnNavigatingTo, then loads the identification types and, on a
        /// visit where they are not cached yet, the countries, with the loading popup shown over
        /// the whole load.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // A null RedSocial value falls back to Programa. A value that isn't a
                // RedesSociales makes the cast throw, which shows the generic error and moves to
                // LoginPage after closing.
                Red = (RedesSociales)(parameters["RedSocial"] ?? RedesSociales.Programa);
            }
            catch (Exception)
            {
                var dialogParams = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallbackNavigationLoginPage);
            }

            App.Instance.ShowPopupLoading(false); ;
            try
            {
                IdTypes = await DataAccess.DataAccess.GetTiposIdentificacion();
                // Sets the id on the existing instance, so no PropertyChanged is raised for
                // TipoIdentificacion itself.
                if (TipoIdentificacion != null)
                    TipoIdentificacion.IdTipoIdentificacion = 1;
                // Countries are cached under TipoPaises in Application.Current.Properties, so
                // later visits skip the request; when the key already exists PaisesData is not
                // assigned here. A null result isn't cached, so the next visit requests it again.
                if (!Application.Current.Properties.ContainsKey("TipoPaises"))
                {

                    PaisesData = await DataAccess.DataAccess.GetPaisesAsync(App.CurrentProgram.IdPrograma);
                    if (PaisesData != null)
                    {
                        Application.Current.Properties["TipoPaises"] = PaisesData;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();

                // Load failures show the exception's own message with no close callback, so the
                // user stays on this page.
                var dialogParams = new DialogParameters
                                {
                                    { "Message", ex.Message },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams);
            }

            // Reached after both the success and the error path.
            App.Instance.HidePopup();
        }

        /// <summary>
        /// Runs before OnNavigatedTo, which repeats the same read and error handling.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {
            try
            {
                Red = (RedesSociales)(parameters["RedSocial"] ?? RedesSociales.Programa);
            }
            catch (Exception)
            {
                var dialogParams = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallbackNavigationLoginPage);
            }
        }

        /// <summary>
        /// Static, so the Authenticator from the latest NextStep is shared by every instance of
        /// this view model.
        /// </summary>
        public static Authenticator Auth;


        /// <summary>
        /// Called when the OAuth login started in NextStep succeeds. It reads the provider profile
        /// chosen by Red, registers the social account with the identification typed on this page,
        /// and on success logs in through InicioSesion.
        /// </summary>
        public async void OnAuthenticationCompleted(OAuthToken token)
        {
            try
            {
                var loginResponse = new RegisterResponse();
                int idtipoorigen;
                // iOS sends origin type 7; Android and any other platform send 4.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        idtipoorigen = 7;
                        break;
                    case Device.Android:
                        idtipoorigen = 4;
                        break;
                    default:
                        idtipoorigen = 4;
                        break;
                }
                // Terms and conditions are sent as accepted, and the identification comes from the
                // values entered on this page.
                var registroRedSocial = new RegisterRedSocial
                {
                    IDPrograma = Constants.IdProgram,
                    IdRole = Constants.IdRoleAutenticado,
                    IdTipoEquipoOrigen = idtipoorigen,
                    AceptaCondiciones = true,
                    AceptaTerminos = true,
                    IdTipoIdentificacion = TipoIdentificacion.IdTipoIdentificacion,
                    NumeroIdentificacion = NumeroIdentificacion,
                    UserName = null
                };
                var redSocialService = new RedesSocialesService();
                // The provider account id becomes the Password and is reused unchanged for the
                // login in InicioSesion.
                switch (Red)
                {
                    case RedesSociales.Google:
                        var googleInfo = await redSocialService.GetInfoGoogleAsync(token.TokenType, token.AccessToken);
                        registroRedSocial.Password = googleInfo.id;
                        registroRedSocial.Proveedor = "google";
                        // Without a display name, the first email entry's ToString is used as the
                        // external user name, while Email takes that entry's value.
                        registroRedSocial.UserNameExterno = string.IsNullOrEmpty(googleInfo.displayName) ? googleInfo.emails.FirstOrDefault().ToString() : googleInfo.displayName;
                        registroRedSocial.Email = googleInfo.emails.FirstOrDefault().value;
                        registroRedSocial.ExtraData = googleInfo.JsonInfo;
                        break;
                    case RedesSociales.Facebook:
                        var facebookInfo = await redSocialService.GetInfoFacebookAsync(token.AccessToken);
                        registroRedSocial.Password = facebookInfo.id;
                        registroRedSocial.Proveedor = "facebook";
                        registroRedSocial.UserNameExterno = facebookInfo.DisplayName;
                        registroRedSocial.Email = facebookInfo.email;
                        registroRedSocial.ExtraData = facebookInfo.JsonInfo;
                        break;
                }
                App.Instance.ShowPopupLoading(false);
                // The loading popup covers only the registration request, not the provider profile
                // calls before it.
                loginResponse = await Service.RegisterRedSocialAsync(registroRedSocial);
                App.Instance.HidePopup();
                // A null response and a nonzero IdError both show the generic error.
                if (loginResponse == null)
                {
                    var dialogParams = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                }
                else
                {
                    if (loginResponse.IdError == 0)
                    {
                        // The login request reuses the program, provider id, provider name, role
                        // and origin type just sent for registration.
                        var loginRedSocial = new LoginRedSocial
                        {
                            IdPrograma = registroRedSocial.IDPrograma,
                            Password = registroRedSocial.Password,
                            Proveedor = registroRedSocial.Proveedor,
                            IdRole = registroRedSocial.IdRole,
                            IdTipoEquipoOrigen = registroRedSocial.IdTipoEquipoOrigen
                        };
                        // InicioSesion is async void and isn't awaited, so it returns at its first
                        // await and UserName is first set from the registration response; the
                        // login result later overwrites it with login.UserName.
                        InicioSesion(loginRedSocial);
                        UserName = loginResponse.UserName;
                    }
                    else
                    {
                        var dialogParams = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                    }
                }
            }
            catch (Exception ex)
            {
                var dialogParams = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
            }

        }

        public async void OnAuthenticationFailed(string message, Exception exception)
        {
            // Any OAuth failure shows only the generic message; the message and exception passed
            // in are not shown.
            var dialogParams = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
            _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
        }

        /// <summary>
        /// Canceling the login leaves the page as it is.
        /// </summary>
        public void OnAuthenticationCanceled()
        {
        }

        /// <summary>
        /// Logs in with the social credentials. When IdError is 0 and IdPersonaAutenticada is
        /// nonzero it loads the account and program, stores the session and leaves this page; any
        /// other response shows the server's MensajeError or a fixed message.
        /// </summary>
        private async void InicioSesion(LoginRedSocial loginRedSocialModel)
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                var login = await Service.LoginRedSocialAsync(loginRedSocialModel);
                App.Instance.HidePopup();
                if (login != null)
                {
                    if (login.IdError == 0 && login.IdPersonaAutenticada != 0)
                    {
                        UserName = login.UserName;
                        App.Instance.ShowPopupLoading(false);
                        await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(UserName, Constants.IdProgram.ToString());

                        var username = UserName;
                        var password = login.IdPersonaAutenticada.ToString();
                        var sessionId = login.SessionId;
                        // Only the first account and the first permitted role are kept.
                        var idCuenta = login.Cuentas.FirstOrDefault();
                        var idRol = login.RolesPermiteAcceso.FirstOrDefault().IdRol;
                        var idPersonaAutenticada = login.IdPersonaAutenticada;

                        // An account already in App.CurrentUserAccount is kept; the mapped account
                        // is fetched only when none is set.
                        if (App.CurrentUserAccount == null)
                        {
                            App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);
                        }

                        App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                        App.IsLoggedIn = true;
                        App.Instance.HidePopup();
                        
                        // The session goes into Settings after the program and account are loaded;
                        // the stored Password is the authenticated person id as text.
                        Settings.SessionDate = DateTime.Now;
                        Settings.UserName = username;
                        Settings.Password = password;
                        Settings.SessionId = sessionId;
                        Settings.IdCuenta = idCuenta;
                        Settings.IdRol = idRol;
                        Settings.IdPersonaAutenticada = idPersonaAutenticada;

                        // Programs that require updated personal data go to UpdateContactPage with
                        // Home set to true; the others reset navigation to the home page.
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
                        if (!string.IsNullOrEmpty(login.MensajeError))
                        {
                            var dialogParams = new DialogParameters
                                {
                                    { "Message", login.MensajeError },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                        }
                        else
                        {
                            var dialogParams = new DialogParameters
                                {
                                    { "Message", "Ha ocurrido un problema inesperado" },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                        }
                    }
                }
                else
                {

                    var dialogParams = new DialogParameters
                                {
                                    { "Message", "Ha ocurrido un problema inesperado" },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                }
            }
            catch (Exception ex)
            {
                // The loading popup can still be shown from either login step, so it is hidden
                // before the error.
                App.Instance.HidePopup();
                var dialogParams = new DialogParameters
                                {
                                    { "Message", "Ha ocurrido un error inesperado" },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" },
                                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Shared no-op close callback for popups that leave the user on this page.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
    }
}
