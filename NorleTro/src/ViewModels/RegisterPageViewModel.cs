/*
 * Drives a sign-up page: it holds the bindable values, labels, placeholders and visibility flags
 * of the form, shapes them from a server form configuration, and submits the registration.
 * OnNavigatedTo gets that configuration, and ApplyConfig starts the cargo, departamento and
 * country lookups; choosing a country, departamento and ciudad then chains further lookups through
 * property setters. RegisterAsync checks each enabled, visible field, the password match and,
 * after repeated failures, a sum captcha. It then either registers and logs in, or starts a Google
 * or Facebook OAuth flow that returns through OnAuthenticationCompleted. Lists are cached in
 * Application.Current.Properties between visits.
 */
using System;
using System.Collections.Generic;
using NorleTro.Models;
using Prism.Commands;
using NorleTro.Views;
using Prism.Services;
using NorleTro.Services;
using Xamarin.Auth.Presenters;
using Xamarin.Forms;
using Xamarin.Auth;
using Prism.Navigation;
using NorleTro.Helpers;
using NorleTro.Models.Rest;
using NorleTro.DataAccess;
using Prism.Services.Dialogs;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Prism.Mvvm;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// BindableBase supplies SetProperty and change notification, INavigationAware lets Prism call
    /// OnNavigatedFrom, OnNavigatingTo and OnNavigatedTo, and IAuthenticatorDelegate lets the
    /// Services.Authenticator built in RegisterAsync report back through OnAuthenticationCompleted,
    /// OnAuthenticationFailed and OnAuthenticationCanceled.
    /// </summary>
    public class RegisterPageViewModel : BindableBase,INavigationAware, IAuthenticatorDelegate
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Copied from the Longitud of the "ddlAgencia" field in ApplyConfig and passed to
        /// GetEstacion by GetAgencia. It stays 0 when the configuration has no such field, or when
        /// a ciudad is chosen before the configuration has been applied.
        /// </summary>
        private int itemLongitud;

        /// <summary>
        /// Written only inside task continuations: by the "ddlDepartamento" case of ApplyConfig for
        /// the program country, and by GetDepartamentos whenever SelectedPais changes. Whichever
        /// continuation finishes last decides the list.
        /// </summary>
        public List<Ciudades> Departamentos
        {
            get => _Departamentos;
            set => SetProperty(ref _Departamentos, value, nameof(Departamentos));
        }
        /// <summary>
        /// Set to null when ApplyConfig reloads departamentos, to an empty list when
        /// SelectedDepartamento is cleared, and to the result of GetCiudades when a departamento is
        /// chosen.
        /// </summary>
        public List<Ciudades> Ciudades
        {

            get => _Ciudades;
            set => SetProperty(ref _Ciudades, value, nameof(Ciudades));
        }
        public List<Cargo> ListaCargos
        {
            get => _ListaCargos;
            set => SetProperty(ref _ListaCargos, value, nameof(ListaCargos));
        }
        public List<RespuestaOperadores> ListaPaises
        {
            get => _ListaPaises;
            set => this.SetProperty(ref _ListaPaises, value , nameof(ListaPaises));
        }
        public RespuestaOperadores SelectedPais
        {
            get => _SelectedPais;
            // The departamento lookup runs after SetProperty whether or not the value changed,
            // because the returned bool is not checked; assigning the same country again therefore
            // fetches again. A null country skips the lookup and leaves Departamentos as it was.
            set
            {
                this.SetProperty(ref _SelectedPais, value, nameof(SelectedPais));
                if (_SelectedPais != null)
                    this.GetDepartamentos(_SelectedPais.Codigo);
            }
        }
        public List<Ciudades> ListaDepartamentos
        {
            get => _listaDepartamentos;
            set => SetProperty(ref _listaDepartamentos, value , nameof(ListaDepartamentos));
        }
        public Ciudades DepartamentoSelected
        {
            get => _DepartamentoSelected;
            set => SetProperty(ref _DepartamentoSelected, value, nameof(DepartamentoSelected));
        }
        /// <summary>
        /// Filled only by getCiudades, from DepartamentoSelected. It is a separate list from
        /// Ciudades, which the SelectedDepartamento chain fills.
        /// </summary>
        public List<Ciudades> ListaCiudades
        {
            get => _listaCiudades;
            set
            {
                this.SetProperty(ref _listaCiudades, value, "ListaCiudades");
            }
        }
        /// <summary>
        /// Unlike SelectedCiudad, this setter has no side effects; the agency lookup and the value
        /// sent at registration both go through SelectedCiudad.
        /// </summary>
        public Ciudades CiudadSelected
        {
            get => _ciudadSelected;
            set => SetProperty(ref _ciudadSelected, value , nameof(CiudadSelected));
        }
        public List<Agencia> ListaAgencias
        {
            get => _ListaAgencias;
            set => SetProperty(ref _ListaAgencias, value , nameof(ListaAgencias));
        }

        /// <summary>
        /// This class only increments it, once for each rejected RegisterAsync attempt (field
        /// errors, password mismatch, wrong captcha, server error or null result). Compared with
        /// App.CurrentProgram.MaximoIntentosLogin, it decides when the captcha is demanded.
        /// </summary>
        public int IntentosFallidos { get; set; }
        /// <summary>
        /// Sum of the two digits drawn by LoadRecaptcha, so it ranges from 0 to 18; RegisterAsync
        /// compares it with the parsed ResultRecaptcha.
        /// </summary>
        public int SolucionRecaptcha { get; set; }

        /// <summary>
        /// Resource paths built by LoadRecaptcha from the two drawn digits; the page shows them
        /// while VisibleRecaptcha is true.
        /// </summary>
        public string Imagen1Recaptcha
        {
            get => _imagen1Recaptcha;
            set => SetProperty(ref _imagen1Recaptcha, value, nameof(Imagen1Recaptcha));
        }
        public string Imagen2Recaptcha
        {
            get => _imagen2Recaptcha;
            set => SetProperty(ref _imagen2Recaptcha, value, nameof(Imagen2Recaptcha));
        }
        public bool VisibleRecaptcha
        {
            get => _visibleRecaptcha;
            set => SetProperty(ref _visibleRecaptcha, value, nameof(VisibleRecaptcha));
        }
        /// <summary>
        /// Text the user types as the captcha answer. RegisterAsync accepts it only when it is all
        /// digits and its parsed value equals SolucionRecaptcha.
        /// </summary>
        public string ResultRecaptcha
        {
            get => _resultRecaptcha;
            set => SetProperty(ref _resultRecaptcha, value, nameof(ResultRecaptcha));
        }

        /// <summary>
        /// Starts as true and is sent unchanged as the eow argument of RegisterUserAsync unless the
        /// page changes it; the social sign-up path sends true without reading it.
        /// </summary>
        private bool _aceptaCondicion = true;

        private bool _aceptaTerminos;

        private int _idTipoIdentificacion;
        private bool _isBusy;
        private bool _isEditable;

        // Validators
        private bool _isInvalidEmail;

        // variables servicio insertar Afiliado
        private Afiliado _afiliado = new Afiliado();
        /// <summary>
        /// These initialisers read Application.Current.Resources while the view model is being
        /// constructed, so the "TextColor" key must exist and hold a Color, or construction throws.
        /// </summary>
        private Color _colorLabelApellido = (Color)Application.Current.Resources["TextColor"];
        private Color _colorLabelEmail = (Color)Application.Current.Resources["TextColor"];
        private Color _colorLabelNombre = (Color)Application.Current.Resources["TextColor"];
        private Color _colorLabelPassword = (Color)Application.Current.Resources["TextColor"];

        // Tiene que ser vacía
        private string _email = "";

        /// <summary>
        /// Both read App.CurrentProgram at construction, so that program must be loaded before the
        /// view model is created. IsOpenApp starts equal to AppEsCerrada, while IsEditable later
        /// receives its negation.
        /// </summary>
        private bool _isOpenApp = App.CurrentProgram.AppEsCerrada;
        private string _nameProgram = App.CurrentProgram.Programa;

        // Texts (PL)
        private string _textAlertNewPass = $"La contraseña debe tener mínimo {Constants.MinPassLength} caracteres";

        private string _textLabelApellido = "Apellidos";
        private string _textLabelEmail = "Correo electrónico";
        private string _textLabelNombre = "Nombre";
        private string _textLabelPassword = "Contraseña";
        private string _textLabelPassword2 = "Confirma tu contraseña";
        private bool _isInvalidName;
        private bool _isInvalidLastName;
        private bool _isInvalidPassword;
        private string _lastName;
        private string _name;
        private string _numeroIdentificacion;
        private string _password;
        private string _password2;
        private bool _seePassword;
        private string _userId;
        private string _userName;
        /// <summary>
        /// Each flag is set to true just before or inside the lookup it names. The continuations in
        /// GetDepartamentos and GetCiudades read flagDepartamento and flagCiudad to decide whether
        /// to empty a list before assigning a new result.
        /// </summary>
        private bool flagPais;
        private bool flagDepartamento;
        private bool flagCiudad;
        private bool flagAgencia;
        /// <summary>
        /// Points at the most recently constructed instance; the constructor overwrites it each
        /// time.
        /// </summary>
        public static RegisterPageViewModel Instance;

        private string _imagen1Recaptcha;
        private string _imagen2Recaptcha;
        private bool _visibleRecaptcha;
        private string _resultRecaptcha;
        private readonly IDialogService _PopUpService;
        /// <summary>
        /// Null until OnNavigatedTo assigns it, either directly or when GetFormulario completes.
        /// ApplyConfig and RegisterAsync both loop over its Propiedades, so a tap on register
        /// before it arrives ends in the catch block with the exception message.
        /// </summary>
        private RespuestaConfiguracionFormulario CurrentFormulario;
        /// <summary>
        /// Static and replaced on every Google or Facebook attempt, so only the latest
        /// authenticator is referenced here.
        /// </summary>
        public static Services.Authenticator Auth;

        /// <summary>
        /// Instance is set before Inicializar runs, and Inicializar starts the indicativo and
        /// country loads before any navigation parameters or form configuration exist.
        /// </summary>
        public RegisterPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            Instance = this;
            RegisterCommand = new DelegateCommand(RegisterAsync);
            OpenCondicionesCommand = new DelegateCommand(OpenCondiciones);
            OpenTerminosCommand = new DelegateCommand(OpenTerminos);

            // These six fields start visible so the core form shows before the configuration
            // arrives; ApplyConfig then replaces each flag with the Visible of its field.
            VisibleEmail = true;
            VisibleApellido = true;
            VisibleNombre = true;
            VisibleCelular = true;
            VisibleContraseña = true;
            VisibleConfirmarContraseña = true;

            Inicializar();

            EnableDisablePw = new DelegateCommand(EnableDisablePassword);
            EnableDisablePw2 = new DelegateCommand(EnableDisablePassword2);
        }
        /// <summary>
        /// The argument is stored unchanged in IsInvalidCelular: true paints the mobile label with
        /// Constants.ErrorEntryColor, and false paints it with PrimaryColor.
        /// </summary>
        public void TxtNumCellChanged(bool IsValid)
        {
            IsInvalidCelular = IsValid;
        }
        /// <summary>
        /// Walks every field of CurrentFormulario and, by NombreCampo, copies its label,
        /// placeholder and visibility into the matching properties, starting lookups for some of
        /// them. Names without a case fall to default and change nothing; fields such as
        /// "txtUserName" or "txtTelefonoFijo" keep their defaults here even though RegisterAsync
        /// validates them. Called on the UI path when the configuration is passed in, or from a
        /// task continuation when it is fetched.
        /// </summary>
        private void ApplyConfig()
        {
            foreach (Campos Campo in CurrentFormulario.Propiedades)
            {
                switch (Campo.NombreCampo)
                {
                    case "ddlAgencia":
                        VisibleConsesionario = Campo.Visible;
                        LabelConsesionario = Campo.Label;
                        PlaceHolderConsesionario = Campo.Placeholder;
                        // Kept for later agency lookups, so a ciudad chosen afterwards uses this
                        // value in GetEstacion.
                        itemLongitud = Campo.Longitud;
                        break;
                    case "ddlCiudad":
                        LabelCiudad = Campo.Label;
                        PlaceHolderCiudad = Campo.Placeholder;
                        VisibleCiudad = Campo.Visible;
                        break;
                    case "ddlClaseAfiliacion":
                        LabelCargo = Campo.Label;
                        PlaceHolderCargo = Campo.Placeholder;
                        VisibleCargo = Campo.Visible;
                        // The cargo list loads in the background; reading t.Result inside the
                        // continuation rethrows any failure of the fetch there, not inside the
                        // caller's flow.
                        DataAccess.DataAccess.GetCargosNuevo(App.CurrentProgram.IdPrograma).ContinueWith(t =>
                        {
                            ListaCargos = t.Result;
                        });
                        break;
                    case "ddlDepartamento":
                        LabelDepartamento = Campo.Label;
                        PlaceHolderDepartamento = Campo.Placeholder;
                        VisibleDepartamento = Campo.Visible;
                        // Loads departamentos for the program country. Ciudades is cleared first,
                        // so no ciudad list from an earlier departamento remains next to the new
                        // departamentos.
                        DataAccess.DataAccess.GetDepartamentos(App.CurrentProgram.IdPais).ContinueWith(t =>
                        {
                            Ciudades = null;
                            Departamentos = t.Result;
                        });
                        break;
                    case "txtCelular":
                        LabelCelular = Campo.Label;
                        PlaceHolderCelular = Campo.Placeholder;
                        VisibleCelular = Campo.Visible;
                        break;
                    case "txtClave":
                        LabelContraseña = Campo.Label;
                        PlaceHolderContraseña = Campo.Placeholder;
                        VisibleContraseña = Campo.Visible;
                        break;
                    case "txtConfirmarPassword":
                        LabelConfirmarContraseña = Campo.Label;
                        PlaceHolderConfirmarContraseña = Campo.Placeholder;
                        VisibleConfirmarContraseña = Campo.Visible;
                        break;
                    case "txtEmail":
                        LabelEmail = Campo.Label;
                        PlaceHolderEmail = Campo.Placeholder;
                        VisibleEmail = Campo.Visible;
                        break;
                    case "txtNombre":
                        LabelNombre = Campo.Label;
                        PlaceHolderNombre = Campo.Placeholder;
                        VisibleNombre = Campo.Visible;
                        break;
                    case "txtApellido":
                        LabelApellido = Campo.Label;
                        PlaceHolderApellido = Campo.Placeholder;
                        VisibleApellido = Campo.Visible;
                        break;
                    case "txtPais":
                        LabelPais = Campo.Label;
                        PlaceHolderPais = Campo.Placeholder;
                        VisiblePais = Campo.Visible;
                        // For multi-country programs the departamento and ciudad labels become
                        // fixed texts, and their visibility follows the country field. Fields are
                        // handled in list order, so a "ddlDepartamento" or "ddlCiudad" entry that
                        // appears later in Propiedades overwrites these labels with its own.
                        if (App.CurrentProgram.EsMultiPais)
                        {
                            LabelDepartamento = "Departamento";
                            PlaceHolderDepartamento = "Seleccione un Departamento";
                            VisibleDepartamento = Campo.Visible;
                            VisibleDepartamento = Campo.Visible;

                            LabelCiudad = "Ciudad";
                            VisibleCiudad = Campo.Visible;
                            PlaceHolderCiudad = "Seleccione una Ciudad";
                            VisibleCiudad = Campo.Visible;
                        }

                        // The country list is cached under "TipoPaises" only once a fetch
                        // completes. Inicializar performs the same check, so on a first visit both
                        // it and this case can start a fetch before either stores the list.
                        if (!Application.Current.Properties.ContainsKey("TipoPaises"))
                        {
                            DataAccess.DataAccess.GetPaisesAsync(App.CurrentProgram.IdPrograma).ContinueWith(t =>
                            {
                                this.ListaPaises = t.Result;
                                // The default country is the one whose Codigo equals
                                // App.CurrentProgram.IdPais as text; assigning it runs the
                                // SelectedPais setter and therefore GetDepartamentos, which can
                                // replace the departamentos loaded by the "ddlDepartamento" case.
                                this.SelectedPais = this.ListaPaises.FirstOrDefault(x => x.Codigo == App.CurrentProgram.IdPais.ToString());
                                if (this.SelectedPais != null)
                                    this.TipoIndicativo.IdPais = App.CurrentProgram.IdPais;
                                Application.Current.Properties["TipoPaises"] = this.ListaPaises;
                            });
                        }
                        else
                        {
                            this.ListaPaises = (List<RespuestaOperadores>)Application.Current.Properties["TipoPaises"];
                            this.SelectedPais = this.ListaPaises.FirstOrDefault(x => x.Codigo == App.CurrentProgram.IdPais.ToString());
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Loads the dialing indicativos and the countries, each cached in
        /// Application.Current.Properties so later instances reuse them. With a cached list the
        /// selection happens at once; otherwise it happens when the fetch completes, on a
        /// continuation, and the list is stored only then.
        /// </summary>
        private void Inicializar()
        {
            if (!Application.Current.Properties.ContainsKey("TipoIndicativos"))
            {
                DataAccess.DataAccess.GetIndicativosPaisAsync().ContinueWith(t =>
                {
                    this.TiposIndicativo = t.Result;
                    // Picks the indicativo whose IdPais equals the program country. It stays null
                    // when no entry matches, and RegisterAsync then stops with the "No fue posible
                    // cargar los indicativos" message.
                    this.TipoIndicativo = this.TiposIndicativo.FirstOrDefault(x => x.IdPais == App.CurrentProgram.IdPais);
                    if (this.TipoIndicativo != null)
                        this.TipoIndicativo.IdPais = App.CurrentProgram.IdPais;
                    Application.Current.Properties["TipoIndicativos"] = this.TiposIndicativo;
                });
            }
            else
            {
                this.TiposIndicativo = (List<IndicativeType>)Application.Current.Properties["TipoIndicativos"];
                this.TipoIndicativo = this.TiposIndicativo.FirstOrDefault(x => x.IdPais == App.CurrentProgram.IdPais);
                if (this.TipoIndicativo != null)
                    this.TipoIndicativo.IdPais = App.CurrentProgram.IdPais;
            }
            if (!Application.Current.Properties.ContainsKey("TipoPaises"))
            {
                DataAccess.DataAccess.GetPaisesAsync(App.CurrentProgram.IdPrograma).ContinueWith(t =>
                {
                    this.ListaPaises = t.Result;
                    this.SelectedPais = this.ListaPaises.FirstOrDefault(x => x.Codigo == App.CurrentProgram.IdPais.ToString());
                    Application.Current.Properties["TipoPaises"] = this.ListaPaises;
                });
            }
            else
            {
                this.ListaPaises = (List<RespuestaOperadores>)Application.Current.Properties["TipoPaises"];
                this.SelectedPais = this.ListaPaises.FirstOrDefault(x => x.Codigo == App.CurrentProgram.IdPais.ToString());
            }
        }
        /// <summary>
        /// Celular is bindable but RegisterAsync reads TxtCelular, not this property, for
        /// validation and for the epa argument.
        /// </summary>
        private string _celular = string.Empty;
        public String Celular
        {
            get => _celular;
            set => this.SetProperty(ref _celular, value, nameof(Celular));
        }
        private string _textLabelCelular = "Celular";
        public string TextLabelCelular
        {
            get => _textLabelCelular;
            set => this.SetProperty(ref _textLabelCelular, value, nameof(TextLabelCelular));
        }
        private Color _colorLabelCelular = (Color)Application.Current.Resources["TextColor"];
        public Color ColorLabelCelular
        {
            get => _colorLabelCelular;
            set => this.SetProperty(ref _colorLabelCelular, value, nameof(ColorLabelCelular));
        }
        private bool _isInvalidCelular;
        /// <summary>
        /// The label colour is updated before the flag is stored. ColorLabelCelular is also driven
        /// by IsInvalidTipoIndicativo, so the last of the two setters called decides it:
        /// IsInvalidCelular = true followed by IsInvalidTipoIndicativo = false leaves PrimaryColor.
        /// </summary>
        public bool IsInvalidCelular
        {
            get => _isInvalidCelular;
            set
            {
                ColorLabelCelular = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["PrimaryColor"];
                // Without a name argument, Prism's SetProperty takes the property name from
                // CallerMemberName, here "IsInvalidCelular".
                SetProperty(ref _isInvalidCelular, value);
            }
        }
        private bool _isInvalidTipoIndicativo;
        public bool IsInvalidTipoIndicativo
        {
            get => _isInvalidTipoIndicativo;
            set
            {
                ColorLabelCelular = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidTipoIndicativo, value);
            }
        }
        private IndicativeType _tipoIndicativo;
        public IndicativeType TipoIndicativo
        {
            get => _tipoIndicativo;
            set => this.SetProperty(ref _tipoIndicativo, value, nameof(TipoIndicativo));
        }
        private List<IndicativeType> _tiposIndicativo;
        public List<IndicativeType> TiposIndicativo
        {
            get => _tiposIndicativo;
            set => this.SetProperty(ref _tiposIndicativo, value, nameof(TiposIndicativo));
        }
        public bool IsOpenApp
        {
            get => _isOpenApp;
            set => SetProperty(ref _isOpenApp, value);
        }

        /// <summary>
        /// Set to the negation of App.CurrentProgram.AppEsCerrada in both navigation callbacks.
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        /// <summary>
        /// Name and LastName are filled from the "Afiliado" navigation parameter and, for a closed
        /// app, again in RegisterAsync; the registration call itself sends TxtNombre and
        /// TxtApellido.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        /// <summary>
        /// RegisterAsync trims spaces from this value, and an empty value becomes null before
        /// validation and before it is sent as the doc argument.
        /// </summary>
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        /// <summary>
        /// Reset to false on every navigation to the page.
        /// </summary>
        public bool SeePassword
        {
            get => _seePassword;
            set => SetProperty(ref _seePassword, value);
        }

        public string TextAlertNewPass
        {
            get => _textAlertNewPass;
            set => SetProperty(ref _textAlertNewPass, value);
        }

        /// <summary>
        /// Password and Password2 are not read by the registration; RegisterAsync compares and
        /// sends TxtContraseña and TxtConfirmarContraseña.
        /// </summary>
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string Password2
        {
            get => _password2;
            set => SetProperty(ref _password2, value);
        }

        public string UserId
        {
            get => _userId;
            set => SetProperty(ref _userId, value);
        }

        public bool AceptaTerminos
        {
            get => _aceptaTerminos;
            set => SetProperty(ref _aceptaTerminos, value);
        }

        public bool AceptaCondicion
        {
            get => _aceptaCondicion;
            set => SetProperty(ref _aceptaCondicion, value);
        }

        public string NumeroIdentificacion
        {
            get => _numeroIdentificacion;
            set => SetProperty(ref _numeroIdentificacion, value);
        }

        /// <summary>
        /// RegisterAsync copies this from Afiliado only on the Programa route. The social route
        /// reads it in OnAuthenticationCompleted without copying it first, so there it holds
        /// whatever value it already had, 0 by default.
        /// </summary>
        public int IdTipoIdentificacion
        {
            get => _idTipoIdentificacion;
            set => SetProperty(ref _idTipoIdentificacion, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public string NameProgram
        {
            get => _nameProgram;
            set => SetProperty(ref _nameProgram, value);
        }
        public Color ColorLabelEmail
        {
            get => _colorLabelEmail;
            set => SetProperty(ref _colorLabelEmail, value);
        }
        public string TextLabelPassword
        {
            get => _textLabelPassword;
            set => SetProperty(ref _textLabelPassword, value);
        }

        public string TextLabelPassword2
        {
            get => _textLabelPassword2;
            set => SetProperty(ref _textLabelPassword2, value);
        }
        public Color ColorLabelPassword
        {
            get => _colorLabelPassword;
            set => SetProperty(ref _colorLabelPassword, value);
        }
        public string TextLabelApellido
        {
            get => _textLabelApellido;
            set => SetProperty(ref _textLabelApellido, value);
        }
        public Color ColorLabelApellido
        {
            get => _colorLabelApellido;
            set => SetProperty(ref _colorLabelApellido, value);
        }
        public string TextLabelNombre
        {
            get => _textLabelNombre;
            set => SetProperty(ref _textLabelNombre, value);
        }

        public Color ColorLabelNombre
        {
            get => _colorLabelNombre;
            set => SetProperty(ref _colorLabelNombre, value);
        }
        public bool IsInvalidName
        {
            get => _isInvalidName;
            set
            {
                ColorLabelNombre = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["PrimaryColor"];

                SetProperty(ref _isInvalidName, value);
            }
        }
        public bool IsInvalidLastName
        {
            get => _isInvalidLastName;
            set
            {
                ColorLabelApellido = value ? Constants.ErrorEntryColor : (Color)Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidLastName, value);
            }
        }

        /// <summary>
        /// Bound to the two eye buttons; each runs its toggle method, which flips the masking flag
        /// and swaps the icon.
        /// </summary>
        public DelegateCommand EnableDisablePw { get; }
        public DelegateCommand EnableDisablePw2 { get; }
        /// <summary>
        /// Both icons start with the glyph code that the toggles use when the masking flag is true,
        /// matching the initial true of IsPW and IsPW2.
        /// </summary>
        private string _IconoPass = "\uE98A";
        private string _IconoPass2 = "\uE98A";
        public string IconoPass
        {
            get => _IconoPass;
            set => SetProperty(ref _IconoPass, value);
        }
        public string IconoPass2
        {
            get => _IconoPass2;
            set => SetProperty(ref _IconoPass2, value);
        }
        /// <summary>
        /// True keeps the first password entry masked; EnableDisablePassword flips it.
        /// </summary>
        private bool _IsPW = true;
        public bool IsPW
        {
            get => _IsPW;
            set => SetProperty(ref _IsPW, value);
        }
        private bool _IsPW2 = true;
        public bool IsPW2
        {
            get => _IsPW2;
            set => SetProperty(ref _IsPW2, value);
        }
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
        /// Same toggle as EnableDisablePassword, applied to IsPW2 and IconoPass2 for the
        /// confirmation entry.
        /// </summary>
        public void EnableDisablePassword2()
        {
            IsPW2 = !IsPW2;
            if (IsPW2)
            {
                IconoPass2 = "\uE98A";
            }
            else
            {
                IconoPass2 = "\uE98B";
            }

        }
        /// <summary>
        /// Set from server responses on the social route: first from the registration result, then
        /// from the social login result inside InicioSesion.
        /// </summary>
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        private string _labelTipoIdentificacion;
        private string _labelNumeroIdentificacion;
        private string _labelTelFijo;
        private string _labelConsesionario;
        private string _labelPais;
        private string _labelCiudad;
        private string _labelCargo;
        private string _labelDepartamento;

        /// <summary>
        /// These labels hold defaults until ApplyConfig assigns the Label of the matching field,
        /// whatever that value is, including null or empty.
        /// </summary>
        private string _labelCelular = "Celular";
        public string LabelCelular
        {
            get => _labelCelular;
            set => SetProperty(ref _labelCelular, value);
        }
        private string _labelContraseña = "Contraseña";
        public string LabelContraseña
        {
            get => _labelContraseña;
            set => SetProperty(ref _labelContraseña, value);
        }
        private string _labelConfirmarContraseña = "Confirmar contraseña";
        public string LabelConfirmarContraseña
        {
            get => _labelConfirmarContraseña;
            set => SetProperty(ref _labelConfirmarContraseña, value);
        }

        private string _labelEmail = "Correo electrónico";
        public string LabelEmail
        {
            get => _labelEmail;
            set => SetProperty(ref _labelEmail, value);
        }
        private string _labelNombre = "Nombres";
        private string _labelApellido = "Apellidos";
        public string LabelTipoIdentificacion
        {
            get => _labelTipoIdentificacion;
            set => SetProperty(ref _labelTipoIdentificacion, value);
        }

        public string LabelNumeroIdentificacion
        {
            get => _labelNumeroIdentificacion;
            set => SetProperty(ref _labelNumeroIdentificacion, value);
        }

        public string LabelTelFijo
        {
            get => _labelTelFijo;
            set => SetProperty(ref _labelTelFijo, value);
        }

        public string LabelConsesionario
        {
            get => _labelConsesionario;
            set => SetProperty(ref _labelConsesionario, value);
        }
        public string LabelPais
        {
            get => _labelPais;
            set => SetProperty(ref _labelPais, value);
        }

        public string LabelCiudad
        {
            get => _labelCiudad;
            set => SetProperty(ref _labelCiudad, value);
        }

        public string LabelCargo
        {
            get => _labelCargo;
            set => SetProperty(ref _labelCargo, value);
        }

        public string LabelDepartamento
        {
            get => _labelDepartamento;
            set => SetProperty(ref _labelDepartamento, value);
        }
        public string LabelNombre
        {
            get => _labelNombre;
            set => SetProperty(ref _labelNombre, value);
        }

        public string LabelApellido
        {
            get => _labelApellido;
            set => SetProperty(ref _labelApellido, value);
        }

        /// <summary>
        /// Placeholders stay null until ApplyConfig assigns them from the configuration; fields it
        /// never handles keep null.
        /// </summary>
        private string _placeHolderTipoIdentificacion;
        private string _placeHolderCelular;
        private string _placeHolderContraseña;
        private string _placeHolderConfirmarContraseña;
        private string _placeHolderUser;
        private string _placeNumeroIdentificacion;
        private string _placeHolderEmail;
        private string _placeHolderTelFijo;
        private string _placeHolderConsesionario;
        private string _placeHolderPais;
        private string _placeHolderCiudad;
        private string _placeHolderCargo;
        private string _placeHolderDepartamento;

        private string _placeHolderNombre;
        private string _placeHolderApellido;

        public string PlaceHolderTipoIdentificacion
        {
            get => _placeHolderTipoIdentificacion;
            set => SetProperty(ref _placeHolderTipoIdentificacion, value);
        }
        public string PlaceHolderCelular
        {
            get => _placeHolderCelular;
            set => SetProperty(ref _placeHolderCelular, value);
        }
        public string PlaceHolderContraseña
        {
            get => _placeHolderContraseña;
            set => SetProperty(ref _placeHolderContraseña, value);
        }
        public string PlaceHolderConfirmarContraseña
        {
            get => _placeHolderConfirmarContraseña;
            set => SetProperty(ref _placeHolderConfirmarContraseña, value);
        }

        public string PlaceHolderUser
        {
            get => _placeHolderUser;
            set => SetProperty(ref _placeHolderUser, value);
        }
        public string PlaceNumeroIdentificacion
        {
            get => _placeNumeroIdentificacion;
            set => SetProperty(ref _placeNumeroIdentificacion, value);
        }
        public string PlaceHolderEmail
        {
            get => _placeHolderEmail;
            set => SetProperty(ref _placeHolderEmail, value);
        }


        public string PlaceHolderTelFijo
        {
            get => _placeHolderTelFijo;
            set => SetProperty(ref _placeHolderTelFijo, value);
        }
        public string PlaceHolderConsesionario
        {
            get => _placeHolderConsesionario;
            set => SetProperty(ref _placeHolderConsesionario, value);
        }
        public string PlaceHolderPais
        {
            get => _placeHolderPais;
            set => SetProperty(ref _placeHolderPais, value);
        }

        public string PlaceHolderCiudad
        {
            get => _placeHolderCiudad;
            set => SetProperty(ref _placeHolderCiudad, value);
        }

        public string PlaceHolderCargo
        {
            get => _placeHolderCargo;
            set => SetProperty(ref _placeHolderCargo, value);
        }

        public string PlaceHolderDepartamento
        {
            get => _placeHolderDepartamento;
            set => SetProperty(ref _placeHolderDepartamento, value);
        }
        public string PlaceHolderNombre
        {
            get => _placeHolderNombre;
            set => SetProperty(ref _placeHolderNombre, value);
        }

        public string PlaceHolderApellido
        {
            get => _placeHolderApellido;
            set => SetProperty(ref _placeHolderApellido, value);
        }

        /// <summary>
        /// Visibility flags default to false. Only the six set in the constructor start visible,
        /// and VisibleTipoIdentificacion, VisibleUser, VisibleNumeroIdentificacion and
        /// VisibleTelFijo are not assigned anywhere in this class.
        /// </summary>
        private bool _visibleTipoIdentificacion;
        private bool _visibleCelular;
        private bool _visibleContraseña;
        private bool _visibleConfirmarContraseña;
        private bool _visibleUser;

        private bool _visibleNumeroIdentificacion;
        private bool _visibleEmail;
        private bool _visibleTelFijo;
        private bool _visibleConsesionario;
        private bool _visiblePais;

        private bool _visibleCiudad;
        private bool _visibleCargo;
        private bool _visibleDepartamento;
        private bool visibleNombre;
        private bool visibleApellido;

        public bool VisibleCelular { get => _visibleCelular; set => SetProperty(ref _visibleCelular, value); }
        private string _txtTipoIdentificacion;
        private string _txtCelular;
        private string _txtContraseña;
        private string _txtConfirmarContraseña;
        private string _txtUser;
        private string _txtNumeroIdentificacion;
        private string _txtTelFijo;


        private string _txtNombre;
        private string _txtApellido;
        private string _txtPais;

        /// <summary>
        /// These Txt properties hold what RegisterAsync actually reads for mobile, password,
        /// confirmation, user name, landline, first name and last name.
        /// </summary>
        public string TxtTipoIdentificacion
        {
            get => _txtTipoIdentificacion;
            set => SetProperty(ref _txtTipoIdentificacion, value);
        }
        public string TxtCelular
        {
            get => _txtCelular;
            set => SetProperty(ref _txtCelular, value);
        }
        public string TxtContraseña
        {
            get => _txtContraseña;
            set => SetProperty(ref _txtContraseña, value);
        }
        public string TxtConfirmarContraseña
        {
            get => _txtConfirmarContraseña;
            set => SetProperty(ref _txtConfirmarContraseña, value);
        }
        public string TxtUser
        {
            get => _txtUser;
            set => SetProperty(ref _txtUser, value);
        }
        public string TxtNumeroIdentificacion
        {
            get => _txtNumeroIdentificacion;
            set => SetProperty(ref _txtNumeroIdentificacion, value);
        }

        public string TxtTelFijo
        {
            get => _txtTelFijo;
            set => SetProperty(ref _txtTelFijo, value);
        }

        public string TxtNombre
        {
            get => _txtNombre;
            set => SetProperty(ref _txtNombre, value);
        }
        public string TxtApellido
        {
            get => _txtApellido;
            set => SetProperty(ref _txtApellido, value);
        }
        public string TxtPais
        {
            get => _txtPais;
            set => SetProperty(ref _txtPais, value);
        }
        /// <summary>
        /// Backing fields of the selections that RegisterAsync validates and sends;
        /// _selectedDepartamento and _selectedCiudad also drive the ciudad and agency lookups
        /// through their setters.
        /// </summary>
        private Cargo _selectedCargo;
        private Agencia _selectedAgencia;
        private Ciudades _selectedDepartamento;
        private Ciudades _selectedCiudad;

        public bool VisibleTipoIdentificacion
        {
            get => _visibleTipoIdentificacion;
            set => SetProperty(ref _visibleTipoIdentificacion, value);
        }

        public bool VisibleContraseña
        {
            get => _visibleContraseña;
            set => SetProperty(ref _visibleContraseña, value);
        }
        public bool VisibleConfirmarContraseña
        {
            get => _visibleConfirmarContraseña;
            set => SetProperty(ref _visibleConfirmarContraseña, value);
        }
        public bool VisibleUser
        {
            get => _visibleUser;
            set => SetProperty(ref _visibleUser, value);
        }

        public bool VisibleNumeroIdentificacion
        {
            get => _visibleNumeroIdentificacion;
            set => SetProperty(ref _visibleNumeroIdentificacion, value);
        }
        public bool VisibleEmail
        {
            get => _visibleEmail;
            set => SetProperty(ref _visibleEmail, value);
        }

        public bool VisibleTelFijo
        {
            get => _visibleTelFijo;
            set => SetProperty(ref _visibleTelFijo, value);
        }
        public bool VisibleConsesionario
        {
            get => _visibleConsesionario;
            set => SetProperty(ref _visibleConsesionario, value);
        }

        public bool VisiblePais
        {
            get => _visiblePais;
            set => SetProperty(ref _visiblePais, value);
        }

        public bool VisibleCiudad
        {
            get => _visibleCiudad;
            set => SetProperty(ref _visibleCiudad, value);
        }
        public bool VisibleCargo
        {
            get => _visibleCargo;
            set => SetProperty(ref _visibleCargo, value);
        }
        public bool VisibleDepartamento
        {
            get => _visibleDepartamento;
            set => SetProperty(ref _visibleDepartamento, value);
        }

        public bool VisibleNombre
        {
            get => visibleNombre;
            set => SetProperty(ref visibleNombre, value);
        }

        public bool VisibleApellido
        {
            get => visibleApellido;
            set => SetProperty(ref visibleApellido, value);
        }

        private List<Ciudades> _Departamentos;
        private List<Ciudades> _Ciudades;
        private List<Cargo> _ListaCargos;
        private List<RespuestaOperadores> _ListaPaises;
        private RespuestaOperadores _SelectedPais;
        private List<Ciudades> _listaDepartamentos;
        private Ciudades _DepartamentoSelected;
        private List<Ciudades> _listaCiudades;
        private Ciudades _ciudadSelected;
        private List<Agencia> _ListaAgencias;


        public Cargo SelectedCargo
        {
            get => _selectedCargo;
            set => SetProperty(ref _selectedCargo, value);
        }
        public Agencia SelectedAgencia
        {
            get => _selectedAgencia;
            set => SetProperty(ref _selectedAgencia, value);
        }
        public Ciudades SelectedDepartamento
        {
            get => _selectedDepartamento;
            // A null departamento empties Ciudades and returns without a fetch; any other value
            // loads its ciudades through GetCiudades with its Codigo.
            set
            {
                SetProperty(ref _selectedDepartamento, value);
                if (value == null)
                {
                    Ciudades = new List<Ciudades>();
                    return;
                }
                GetCiudades(value.Codigo);
            }
        }
        public Ciudades SelectedCiudad
        {
            get => _selectedCiudad;
            // A null ciudad becomes "0", which GetAgencia treats as no ciudad, so no agency lookup
            // starts and ListaAgencias keeps its current contents.
            set
            {
                this.SetProperty(ref _selectedCiudad, value);
                this.GetAgencia(value != null ? value.Codigo : "0");
            }
        }

        /// <summary>
        /// For any code other than "0", loads the stations for the program, itemLongitud and that
        /// ciudad into ListaAgencias, on a continuation.
        /// </summary>
        private void GetAgencia(string idCiudad)
        {
            if (!idCiudad.Equals("0"))
            {
                flagCiudad = true;
                DataAccess.DataAccess.GetEstacion(App.CurrentProgram.IdPrograma, itemLongitud, idCiudad).ContinueWith(f =>
                {
                    this.ListaAgencias = f.Result;
                    flagAgencia = true;

                });
            };
        }

        /// <summary>
        /// Convert.ToInt32 turns a null code into 0 and throws FormatException for non-numeric
        /// text; that exception is raised before the fetch starts, so the catch below shows the
        /// generic popup. Failures inside the continuation do not reach this catch.
        /// </summary>
        private void GetDepartamentos(string idPais)
        {
            try
            {
                flagPais = true;
                DataAccess.DataAccess.GetDepartamentos(Convert.ToInt32(idPais)).ContinueWith(f =>
                {
                    // Once a departamento lookup has run (flagDepartamento), the list is first set
                    // to empty and is replaced only by a non-null result; before that, the result
                    // is assigned directly.
                    if (flagPais)
                    {
                        if (flagDepartamento)
                        {
                            Departamentos = new List<Ciudades>();
                            if (f != null && f.Result != null)
                                Departamentos = f.Result;
                        }
                        else
                            Departamentos = f.Result;

                    }
                    else
                        ListaAgencias = null;

                });
            }
            catch (Exception)
            {
                var pagePopUp = new DialogParameters();
                pagePopUp.Add("Message", "Ha ocurrido un error inesperado");
                pagePopUp.Add("Button", "Aceptar");
                pagePopUp.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pagePopUp, CloseDialogCallback);
            }
        }

        /// <summary>
        /// An empty departamento code is sent as "0". The country id is the selected country's
        /// Codigo parsed as int for multi-country programs, otherwise the program's IdPais; in the
        /// multi-country case a null SelectedPais throws here and the catch shows the generic
        /// popup.
        /// </summary>
        private void GetCiudades(string idDepartamento)
        {
            try
            {

                flagDepartamento = true;
                if (string.IsNullOrEmpty(idDepartamento))
                {
                    idDepartamento = "0";
                }
                DataAccess.DataAccess.GetCiudadesAddress(idDepartamento, App.CurrentProgram.EsMultiPais ? Convert.ToInt32(this.SelectedPais.Codigo) : App.CurrentProgram.IdPais)
                    .ContinueWith(f =>
                {
                    if (flagDepartamento)
                    {
                        // After any ciudad has been chosen (flagCiudad), the agency list is
                        // emptied too, so stations from the previous ciudad do not remain while
                        // the new ciudades load.
                        if (flagCiudad)
                        {
                            Ciudades = new List<Ciudades>();
                            ListaAgencias = new List<Agencia>();
                            if (f != null && f.Result != null)
                                Ciudades = f.Result;
                        }
                        else
                            Ciudades = f.Result;
                    }
                    else
                        ListaAgencias = null;
                });

            }
            catch (Exception)
            {
                var pagePopUp = new DialogParameters();
                pagePopUp.Add("Message", "Ha ocurrido un error inesperado");
                pagePopUp.Add("Button", "Aceptar");
                pagePopUp.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pagePopUp, CloseDialogCallback);
            }
        }


        /// <summary>
        /// Comes from the "Afiliado" or "Afiliado2" navigation parameter and supplies
        /// IdTipoIdentificacion, NumeroIdentificacion and CodigoExterno to validation and
        /// registration.
        /// </summary>
        public Afiliado Afiliado
        {
            get => _afiliado;
            set => SetProperty(ref _afiliado, value);
        }

        /// <summary>
        /// Chooses the registration route in RegisterAsync and the profile source in
        /// OnAuthenticationCompleted.
        /// </summary>
        public RedesSociales Red { get; set; }
        public DelegateCommand RegisterCommand { get; }
        public DelegateCommand OpenCondicionesCommand { get; }
        public DelegateCommand OpenTerminosCommand { get; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// "Afiliado" also fills Name and LastName, while "Afiliado2" only replaces Afiliado;
        /// because it is checked second, it wins when both are passed. The form configuration is
        /// loaded only here, not in OnNavigatingTo.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                if (parameters["Afiliado"] is Afiliado)
                {
                    Afiliado = (Afiliado)parameters["Afiliado"];
                    Name = Afiliado.Nombres;
                    LastName = Afiliado.Apellidos;
                }

                if (parameters["Afiliado2"] is Afiliado)
                {
                    Afiliado = (Afiliado)parameters["Afiliado2"];
                }

                if (parameters["CFormulario"] is RespuestaConfiguracionFormulario)
                {
                    CurrentFormulario = (RespuestaConfiguracionFormulario)parameters["CFormulario"];
                    // With a configuration passed in, ApplyConfig runs at once on this call.
                    ApplyConfig();
                }
                else
                {
                    // Without one, the form identified by 8 for Constants.IdProgram is fetched,
                    // and ApplyConfig runs on the continuation once it arrives.
                    DataAccess.DataAccess.GetFormulario(8, Constants.IdProgram).ContinueWith(t =>
                    {
                        CurrentFormulario = t.Result;
                        ApplyConfig();
                    });
                }

                // A missing "RedSocial" value falls back to Programa; a value of another type
                // fails the cast, and the catch shows the generic popup.
                Red = (RedesSociales)(parameters["RedSocial"] ?? RedesSociales.Programa);

                IsEditable = !App.CurrentProgram.AppEsCerrada;

                SeePassword = false;
            }
            catch (Exception)
            {
                var pagePopUp = new DialogParameters();
                pagePopUp.Add("Message", "Ha ocurrido un error inesperado");
                pagePopUp.Add("Button", "Aceptar");
                pagePopUp.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pagePopUp, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Prism calls this before OnNavigatedTo, so Afiliado, Red, IsEditable and SeePassword are
        /// already set by the time the form configuration is applied.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {
            try
            {
                if (parameters["Afiliado"] is Afiliado)
                {
                    Afiliado = (Afiliado)parameters["Afiliado"];
                    Name = Afiliado.Nombres;
                    LastName = Afiliado.Apellidos;
                }

                if (parameters["Afiliado2"] is Afiliado)
                {
                    Afiliado = (Afiliado)parameters["Afiliado2"];
                }

                Red = (RedesSociales)(parameters["RedSocial"] ?? RedesSociales.Programa);
                IsEditable = !App.CurrentProgram.AppEsCerrada;

                SeePassword = false;

            }
            catch (Exception)
            {
                var pagePopUp = new DialogParameters();
                pagePopUp.Add("Message", "Ha ocurrido un error inesperado");
                pagePopUp.Add("Button", "Aceptar");
                pagePopUp.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pagePopUp, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Opens WebViewPage with the terms title and App.CurrentProgram.UrlTerminosCondicionesApp;
        /// a navigation failure shows the fixed error text.
        /// </summary>
        private async void OpenTerminos()
        {
            try
            {
                var navegationParams = new NavigationParameters
                {
                    { "Title", "Términos y condiciones" },
                    {"Url", App.CurrentProgram.UrlTerminosCondicionesApp }
                };

                await _navigationService.NavigateAsync("WebViewPage", navegationParams);
            }
            catch (Exception)
            {
                var pagePopUp = new DialogParameters();
                pagePopUp.Add("Message", "Ha ocurrido un error inesperado");
                pagePopUp.Add("Button", "Aceptar");
                pagePopUp.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pagePopUp, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Opens WebViewPage with the privacy notice URL; unlike OpenTerminos, its catch shows
        /// App.AppErrorMessage.
        /// </summary>
        private async void OpenCondiciones()
        {
            try
            {

                var navegationParams = new NavigationParameters
                {
                    { "Title", "Aviso de privacidad" },
                    {"Url", App.CurrentProgram.UrlCondicionesProgramaApp }
                };

                await _navigationService.NavigateAsync("WebViewPage", navegationParams);
            }
            catch (Exception)
            {
                var pagePopUp = new DialogParameters();
                pagePopUp.Add("Message", App.AppErrorMessage);
                pagePopUp.Add("Button", "Aceptar");
                pagePopUp.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pagePopUp, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Validates the configured fields, the password match and the captcha, then follows Red:
        /// Programa registers through Service and logs in at once, while Google and Facebook start
        /// an OAuth login whose outcome arrives later in OnAuthenticationCompleted. Any exception
        /// thrown along the way, including from awaited calls, lands in the final catch and shows
        /// its message.
        /// </summary>
        private async void RegisterAsync()
        {
            try
            {
                var message = string.Empty;
                var flag = true;

                // Only fields that are both Habilitado and Visible are checked; for each one, txt
                // receives the current value of the matching control or selection.
                for (int i = 0; i < CurrentFormulario.Propiedades.Count(); i++)
                {
                    var txt = string.Empty;
                    if (CurrentFormulario.Propiedades[i].Habilitado && CurrentFormulario.Propiedades[i].Visible)
                    {
                        switch (CurrentFormulario.Propiedades[i].NombreCampo)
                        {
                            case "ddlAgencia":
                                // String.Concat turns the id into text, for example an IDAgencia
                                // of 12 gives "12"; no selection gives "", which counts as
                                // missing.
                                txt = SelectedAgencia != null ? String.Concat(SelectedAgencia.IDAgencia) : string.Empty;
                                break;
                            case "ddlCiudad":
                                txt = SelectedCiudad != null ? String.Concat(SelectedCiudad.Codigo) : string.Empty;
                                break;
                            case "ddlClaseAfiliacion":
                                txt = SelectedCargo != null ? String.Concat(SelectedCargo.Codigo) : string.Empty;
                                break;
                            case "ddlDepartamento":
                                txt = SelectedDepartamento != null ? SelectedDepartamento.Codigo : string.Empty;
                                break;
                            case "ddlTipoIdentificacion":
                                txt = String.Concat(Afiliado.IdTipoIdentificacion);
                                break;
                            case "txtCelular":
                                // Text values lose leading and trailing spaces only, and an empty
                                // value becomes null: " 42 " gives "42".
                                txt = !string.IsNullOrEmpty(TxtCelular) ? TxtCelular.Trim(' ') : null;
                                break;
                            case "txtClave":
                                // Password values are not trimmed, so spaces count and must match
                                // the confirmation exactly.
                                txt = TxtContraseña;
                                break;
                            case "txtConfirmarPassword":
                                txt = TxtConfirmarContraseña;
                                break;
                            case "txtEmail":
                                txt = !string.IsNullOrEmpty(Email) ? Email.Trim(' ') : null;
                                break;
                            case "txtNumeroIdentificacion":
                                // The identification number comes from Afiliado, not from
                                // TxtNumeroIdentificacion.
                                txt = !string.IsNullOrEmpty(Afiliado.NumeroIdentificacion) ? Afiliado.NumeroIdentificacion.Trim(' ') : null;
                                break;
                            case "txtTelefonoFijo":
                                txt = !string.IsNullOrEmpty(TxtTelFijo) ? TxtTelFijo.Trim(' ') : null;
                                break;
                            case "txtUserName":
                                txt = !string.IsNullOrEmpty(TxtUser) ? TxtUser.Trim(' ') : null;
                                break;
                            case "txtCodigoInvitacion":
                                txt = !string.IsNullOrEmpty(Afiliado.CodigoExterno) ? Afiliado.CodigoExterno.Trim(' ') : null;
                                break;
                            case "txtNombre":
                                txt = !string.IsNullOrEmpty(TxtNombre) ? TxtNombre.Trim(' ') : null;
                                break;
                            case "txtApellido":
                                txt = !string.IsNullOrEmpty(TxtApellido) ? TxtApellido.Trim(' ') : null;
                                break;
                            case "txtPais":
                                txt = SelectedPais != null ? SelectedPais.Codigo.ToString() : string.Empty;
                                break;
                        }
                        if (CurrentFormulario.Propiedades[i].Requerido)
                        {
                            // For a required field, flag turns false on an empty value and, once
                            // false, stays false for the rest of the loop.
                            flag = flag ? CurrentFormulario.Propiedades[i].Requerido && !string.IsNullOrEmpty(txt)  : flag;

                            // Regex.Match succeeds on a match anywhere in the text, so a pattern
                            // without ^ and $ accepts partial matches: "[0-9]+" passes "a1". An
                            // invalid pattern throws and ends in the outer catch with its message.
                            if (!string.IsNullOrEmpty(CurrentFormulario.Propiedades[i].ExpresionRegular) && !string.IsNullOrEmpty(txt))
                            {
                                Regex ItemRegex = new Regex(CurrentFormulario.Propiedades[i].ExpresionRegular);
                                if (!ItemRegex.Match(txt).Success)
                                {
                                    flag = false;
                                    message += "-" + CurrentFormulario.Propiedades[i].Mensaje + "\n\n";
                                }
                            }
                            // An empty required value adds its message here; the regular
                            // expression is skipped for empty values, so each field adds at most
                            // one message for emptiness.
                            if (string.IsNullOrEmpty(txt))
                            {
                                flag = false;
                                message += "-" + CurrentFormulario.Propiedades[i].Mensaje + "\n\n";
                            }
                        }
                        else
                        {
                            // Optional fields are checked only when filled in; an empty optional
                            // field always passes.
                            if (!string.IsNullOrEmpty(txt))
                            {
                                if (!string.IsNullOrEmpty(CurrentFormulario.Propiedades[i].ExpresionRegular))
                                {
                                    Regex ItemRegex = new Regex(CurrentFormulario.Propiedades[i].ExpresionRegular);
                                    if (!ItemRegex.Match(txt).Success)
                                    {
                                        flag = false;
                                        message += "-" + CurrentFormulario.Propiedades[i].Mensaje + "\n\n";
                                    }
                                }
                            }
                        }
                    }
                }

                // All collected messages are shown in one dialog. The attempt counts as failed,
                // and LoadRecaptcha may then show a new captcha.
                if (!flag)
                {
                    App.Instance.HidePopup();
                    var paramsDialog = new DialogParameters();
                    paramsDialog.Add("Message", message);
                    paramsDialog.Add("Button", "Aceptar");
                    paramsDialog.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramsDialog, CloseDialogCallback);

                    IntentosFallidos++;

                    LoadRecaptcha();
                    return;
                }

                // Compared only after the field checks pass; both values are untrimmed strings
                // compared exactly, and two nulls count as equal.
                if (TxtConfirmarContraseña != TxtContraseña)
                {
                    App.Instance.HidePopup();
                    var paramsDialog = new DialogParameters();
                    paramsDialog.Add("Message", "Las contraseñas no son iguales");
                    paramsDialog.Add("Button", "Aceptar");
                    paramsDialog.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramsDialog, CloseDialogCallback);
                    IntentosFallidos++;
                    LoadRecaptcha();
                    return;
                }
                // Once validation passes, every label colour returns to PrimaryColor.
                ColorLabelPassword = (Color)Application.Current.Resources["PrimaryColor"];
                ColorLabelEmail = (Color)Application.Current.Resources["PrimaryColor"];
                ColorLabelNombre = (Color)Application.Current.Resources["PrimaryColor"];
                ColorLabelApellido = (Color)Application.Current.Resources["PrimaryColor"];
                ColorLabelCelular = (Color)Application.Current.Resources["PrimaryColor"];

                // The loading popup opens here; the later exits hide it with HidePopup or
                // HideAllPopup where they show a dialog or navigate.
                App.Instance.ShowPopupLoading(false);
                var loginPresenter = new OAuthLoginPresenter();

                switch (Red)
                {
                    case RedesSociales.Programa:
                        // Both branches copy the identification type and number from Afiliado; a
                        // closed app also copies the names.
                        if (App.CurrentProgram.AppEsCerrada)
                        {
                            Name = Afiliado.Nombres;
                            LastName = Afiliado.Apellidos;
                            IdTipoIdentificacion = Afiliado.IdTipoIdentificacion;
                            NumeroIdentificacion = Afiliado.NumeroIdentificacion;
                        }
                        else
                        {
                            IdTipoIdentificacion = Afiliado.IdTipoIdentificacion;
                            NumeroIdentificacion = Afiliado.NumeroIdentificacion;
                        }

                        // TipoIndicativo is null while the indicativos are still loading or when
                        // none matches the program country; registration stops without counting an
                        // attempt.
                        if(this.TipoIndicativo == null)
                        {
                            App.Instance.HidePopup();
                            var paramsDialog = new DialogParameters();
                            paramsDialog.Add("Message", "No fue posible cargar los indicativos, por favor intente más tarde");
                            paramsDialog.Add("Button", "Aceptar");
                            paramsDialog.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramsDialog, CloseDialogCallback);
                            return;
                        }

                        var recaptchaOk = false;
                        var recaptchaValid = false;
                        // The captcha is demanded only when the program shows it and the failures
                        // have reached MaximoIntentosLogin. With images 3 and 5 the solution is 8:
                        // "8" and "08" pass, " 8" fails the digit check, and a digit string too
                        // long for int makes int.Parse throw, which the outer catch reports.
                        if (App.CurrentProgram.RecaptchaVisible && IntentosFallidos >= App.CurrentProgram.MaximoIntentosLogin)
                        {
                            recaptchaValid = ResultRecaptcha != null && (new Regex(@"^[0-9]+$").Match(ResultRecaptcha).Success);
                            recaptchaOk = ResultRecaptcha != null && recaptchaValid && int.Parse(ResultRecaptcha.ToString()) == SolucionRecaptcha;
                        }
                        else
                            recaptchaOk = true;

                        // A wrong answer counts as a failure and LoadRecaptcha draws new digits,
                        // so the next attempt shows a fresh sum.
                        if (!recaptchaOk)
                        {
                            var pageParams = new DialogParameters();
                            pageParams.Add("Message", "Por favor resuelva el ReCaptcha");
                            pageParams.Add("Button", "Aceptar");
                            pageParams.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", pageParams, CloseDialogCallback);
                            IntentosFallidos++;
                            LoadRecaptcha();
                            App.Instance.HideAllPopup();
                            return;
                        }

                        RegisterResponse result = null;

                        if (recaptchaOk)
                        {
                            // These locals are passed by position to RegisterUserAsync, so the
                            // order in that call is the only link to the service's parameters; eos
                            // and eot are always empty strings.
                            var Add = !string.IsNullOrEmpty(TxtNombre) ? TxtNombre.Trim(' ') : null;
                            var all = !string.IsNullOrEmpty(TxtApellido) ? TxtApellido.Trim(' ') : null;
                            var and = !string.IsNullOrEmpty(TxtUser) ? TxtUser.Trim(' ') : null;
                            var arg = TxtContraseña;
                            var doc = !string.IsNullOrEmpty(Email) ? Email.Trim(' ') : null;
                            var eos = string.Empty;
                            var eot = string.Empty;
                            var eou = Afiliado.IdTipoIdentificacion;
                            var eov = !string.IsNullOrEmpty(Afiliado.NumeroIdentificacion) ? Afiliado.NumeroIdentificacion.Trim(' ') : null;
                            var eow = AceptaCondicion;
                            var eox = Constants.IdProgram;
                            var eoy = Constants.EquipoOrigen;
                            // TipoIndicativo is not null here because of the earlier check; its
                            // Indicativo is trimmed like the text fields.
                            var eoz = !string.IsNullOrEmpty(TipoIndicativo.Indicativo) ? TipoIndicativo.Indicativo.Trim(' ') : null;
                            var epa = !string.IsNullOrEmpty(TxtCelular) ? TxtCelular.Trim(' ') : null;
                            var epb = !string.IsNullOrEmpty(Afiliado.CodigoExterno) ? Afiliado.CodigoExterno.Trim(' ') : null;
                            var epc = SelectedCargo != null ? String.Concat(SelectedCargo.Codigo) : null;
                            var epd = SelectedCiudad != null ? SelectedCiudad.Codigo : null;
                            var epe = SelectedAgencia != null ? String.Concat(SelectedAgencia.IDAgencia) : null;

                            // After the eighteen locals, the call passes null and then the
                            // selected country's Codigo, or null when no country is selected.
                            result = await Service.RegisterUserAsync(Add, all, and, arg, doc, eos, eot, eou, eov, eow, eox, eoy, eoz, epa, epb, epc, epd, epe, null, this.SelectedPais != null ? this.SelectedPais.Codigo : null);
                        }

                        if (result != null)
                        {
                            // IdError 0 means the account was created: the "sign_up" event is
                            // tracked, and the new account logs in at once with the user name the
                            // server returned and the password typed.
                            if(result.IdError == 0)
                            {
                                GasCall.Track_Event("sign_up", new Dictionary<string, string>
                                {
                                   { "kParameterContentType", "correo" }
                                });
                                var loginRes = await Service.LoginUserAsync(new LoginData()
                                {
                                    UserName = result.UserName,
                                    Password = TxtContraseña,
                                    IDPrograma = Constants.IdProgram,
                                    IDTipoEquipoOrigen = Constants.EquipoOrigen
                                });

                                // A login counts as successful only when the response exists,
                                // IdError is 0 and IdPersonaAutenticada is not 0; the token is
                                // stored with a "Bearer " prefix.
                                if (loginRes!=null && loginRes.IdError == 0 && loginRes.IdPersonaAutenticada != 0)
                                {
                                    Settings.jwtToken = "Bearer " + loginRes.Token;
                                    var username = result.UserName;
                                    var password = TxtContraseña;
                                    var sessionId = loginRes.SessionId;
                                    // The first account and the first role are used. An empty
                                    // RolesPermiteAcceso makes FirstOrDefault return null, the
                                    // IdRol access then throws, and the outer catch reports the
                                    // message.
                                    var idCuenta = loginRes.Cuentas.FirstOrDefault();
                                    var idRol = loginRes.RolesPermiteAcceso.FirstOrDefault().IdRol;
                                    var idPersonaAutenticada = loginRes.IdPersonaAutenticada;

                                    // The program is reloaded first because the notifications call
                                    // reads the new App.CurrentProgram.IdPrograma.
                                    App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                                    App.CurrentNotifications = await DataAccess.DataAccess.GetNotificaciones(idCuenta, App.CurrentProgram.IdPrograma);
                                    App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);

                                    App.IsLoggedIn = true;

                                    // The session details, including the typed password, are
                                    // written to Settings only after all three loads succeed.
                                    Settings.SessionDate = DateTime.Now;
                                    Settings.UserName = username;
                                    Settings.Password = password;
                                    Settings.SessionId = sessionId;
                                    Settings.IdCuenta = idCuenta;
                                    Settings.IdRol = idRol;
                                    Settings.IdPersonaAutenticada = idPersonaAutenticada;
                                    App.Instance.HidePopup();

                                    // Programs that require updated personal data open
                                    // UpdateContactPage with Home set to true; otherwise the
                                    // navigation stack is cleared to the home page.
                                    if(App.CurrentProgram.RequiereActualizarInfoPersona)
                                    {
                                        var navigationParams = new NavigationParameters
                                        {
                                            { "Home", true }
                                        };

                                        await _navigationService.NavigateAsync("UpdateContactPage", navigationParams);
                                    }
                                    else
                                    {
                                        App.Instance.ClearNavigationToHome();
                                    }
                                }
                            }
                            else
                            {
                                // Server rejection: the attempt counts, a captcha may appear, and
                                // the server's MensajeError is shown.
                                App.Instance.HidePopup();
                                IntentosFallidos++;

                                LoadRecaptcha();
                                var pageParams = new DialogParameters();
                                pageParams.Add("Message", result.MensajeError);
                                pageParams.Add("Button", "Aceptar");
                                pageParams.Add("SVGImage", "SVGError.svg");
                                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pageParams, CloseDialogCallback);
                            }
                        }
                        else
                        {
                            // A null result shows the generic App.AppErrorMessage and also counts
                            // as a failed attempt.
                            App.Instance.HidePopup();
                            IntentosFallidos++;

                            LoadRecaptcha();
                            var pageParams = new DialogParameters();
                            pageParams.Add("Message", App.AppErrorMessage);
                            pageParams.Add("Button", "Aceptar");
                            pageParams.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", pageParams, CloseDialogCallback);
                        }

                        break;

                    case RedesSociales.Google:
                        var androidClientId = string.Empty;
                        var androidRedirectId = string.Empty;
                        // On iOS the iOS client id and redirect URL are used, on Android the
                        // Android ones; on any other platform both remain empty strings.
                        switch (Xamarin.Forms.Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                androidClientId = App.AuthDataGoogle.GOOGLE_IOS_CLIENTID;
                                androidRedirectId = App.AuthDataGoogle.RedirectUrlIos;
                                break;

                            case Device.Android:
                                androidClientId = App.AuthDataGoogle.GOOGLE_ANDROID_CLIENTID;
                                androidRedirectId = App.AuthDataGoogle.RedirectUrlAndroid;
                                break;

                            default:
                                break;
                        }

                        // The view model passes itself as the delegate so the authenticator
                        // reports back here, and the authenticator is stored in
                        // AuthenticationState.Authenticator before the presenter starts the login.
                        Auth = new Services.Authenticator(androidClientId, App.AuthDataGoogle.Scope, androidRedirectId, Red, this);
                        AuthenticationState.Authenticator = Auth.GetAuthenticator();
                        var googleAuthenticator = Auth.GetAuthenticator();
                        loginPresenter = new OAuthLoginPresenter();
                        loginPresenter.Login(googleAuthenticator);

                        break;

                    case RedesSociales.Facebook:

                        // Same flow as Google but with the Facebook client id, scope and redirect
                        // URL, and it reuses the presenter created before the switch.
                        Auth = new Services.Authenticator(App.AuthDataFacebook.FACEBOOK_CLIENTID, App.AuthDataFacebook.Scope, App.AuthDataFacebook.RedirectUrl, Red, this);
                        AuthenticationState.Authenticator = Auth.GetAuthenticator();
                        var fbAuthenticator = Auth.GetAuthenticator();
                        loginPresenter.Login(fbAuthenticator);

                        break;
                }
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                var paramsDialog = new DialogParameters();
                paramsDialog.Add("Message", ex.Message);
                paramsDialog.Add("Button", "Aceptar");
                paramsDialog.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramsDialog, CloseDialogCallback);
            }
        }
        /// <summary>
        /// Uses the same condition as the check in RegisterAsync and is called after
        /// IntentosFallidos++. With MaximoIntentosLogin at 3, the first two failures show nothing;
        /// the third raises the count to 3 and shows the captcha, which the next submission must
        /// solve.
        /// </summary>
        private void LoadRecaptcha()
        {
            if (App.CurrentProgram.RecaptchaVisible && IntentosFallidos >= App.CurrentProgram.MaximoIntentosLogin)
            {
                var numero1 = RandomNumber();
                var numero2 = RandomNumber();

                SolucionRecaptcha = (numero1 + numero2);

                // Each image path is built from a digit from 0 to 9, so the resources
                // RecaptchaNum_0 to RecaptchaNum_9 must exist.
                Imagen1Recaptcha = $"resource://NorleTro.Images.RecaptchaNum_{numero1}.png";
                Imagen2Recaptcha = $"resource://NorleTro.Images.RecaptchaNum_{numero2}.png";
                VisibleRecaptcha = true;
            }
        }
        /// <summary>
        /// RandomNumberGenerator.GetInt32 excludes its upper bound, so this returns 0 through 9
        /// from the cryptographic generator.
        /// </summary>
        private int RandomNumber()
        {
            return RandomNumberGenerator.GetInt32(0, 10);
        }

        /// <summary>
        /// Navigates to LoginPage when the dialog it is attached to closes.
        /// </summary>
        private async void CloseDialogCallbackLoginRedirection(IDialogResult dialogResult)
        {

            await _navigationService.NavigateAsync("LoginPage");
        }

        /// <summary>
        /// Passed to ShowDialog by most dialogs here; it does nothing, so closing a dialog leaves
        /// the page as it is.
        /// </summary>
        private async void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Runs after the OAuth flow succeeds. It builds a social registration request, fills it
        /// from the Google or Facebook profile fetched with the token, registers it and, on
        /// success, logs in through InicioSesion.
        /// </summary>
        public async void OnAuthenticationCompleted(OAuthToken token)
        {
            try
            {
                RegisterResponse userInformationGoogle = new RegisterResponse();

                int equipoOrigen;
                // Platforms other than iOS and Android are reported as Android.
                switch (Xamarin.Forms.Device.RuntimePlatform)
                {
                    case Device.iOS:
                        equipoOrigen = (int)eTipoEquipoOrigen.iOS;
                        break;

                    case Device.Android:
                        equipoOrigen = (int)eTipoEquipoOrigen.Android;
                        break;

                    default:
                        equipoOrigen = (int)eTipoEquipoOrigen.Android;
                        break;
                }

                // Conditions and terms are sent as accepted without reading AceptaCondicion or
                // AceptaTerminos, and the identification fields come from this view model's
                // properties.
                RegisterRedSocial registroRedSocial = new RegisterRedSocial()
                {
                    IDPrograma = Constants.IdProgram,
                    IdRole = Constants.IdRoleAutenticado,
                    IdTipoEquipoOrigen = equipoOrigen,
                    AceptaCondiciones = true,
                    AceptaTerminos = true,
                    IdTipoIdentificacion = IdTipoIdentificacion,
                    NumeroIdentificacion = NumeroIdentificacion,
                    UserName = null,
                };

                var redSocialService = new RedesSocialesService();

                switch (Red)
                {
                    case RedesSociales.Google:
                        var user = await redSocialService.GetInfoGoogleAsync(token.TokenType, token.AccessToken);
                        // The provider's user id is sent as Password. UserNameExterno falls back
                        // to the text of the first email when displayName is empty; a profile with
                        // no emails throws here, and the catch shows the generic message.
                        registroRedSocial.Password = user.id;
                        registroRedSocial.Proveedor = "google";
                        registroRedSocial.UserNameExterno = string.IsNullOrEmpty(user.displayName) ? user.emails.FirstOrDefault().ToString() : user.displayName;
                        registroRedSocial.Email = user.emails.FirstOrDefault().value;
                        registroRedSocial.ExtraData = user.JsonInfo;
                        break;

                    case RedesSociales.Facebook:
                        var userFacebook = await redSocialService.GetInfoFacebookAsync(token.AccessToken);
                        registroRedSocial.Password = userFacebook.id;
                        registroRedSocial.Proveedor = "facebook";
                        registroRedSocial.UserNameExterno = userFacebook.DisplayName;
                        registroRedSocial.Email = userFacebook.email;
                        registroRedSocial.ExtraData = userFacebook.JsonInfo;
                        break;

                    // For any other Red no profile is fetched, and the request is sent without
                    // provider data.
                    default:
                        break;
                }
                App.Instance.ShowPopupLoading(false);

                userInformationGoogle = await Service.RegisterRedSocialAsync(registroRedSocial);

                App.Instance.HidePopup();

                if (userInformationGoogle == null)
                {
                    var pageParams = new DialogParameters();
                    pageParams.Add("Message", App.AppErrorMessage);
                    pageParams.Add("Button", "Aceptar");
                    pageParams.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", pageParams, CloseDialogCallback);
                }
                else
                {
                    // The login reuses the provider id as Password. InicioSesion is async void and
                    // is not awaited, so UserName is set from the registration right away and
                    // later overwritten by the login's UserName if that login succeeds.
                    if (userInformationGoogle.IdError == 0)
                    {
                        var loginRedSocialModel = new LoginRedSocial()
                        {
                            IdPrograma = registroRedSocial.IDPrograma,
                            Password = registroRedSocial.Password,
                            Proveedor = registroRedSocial.Proveedor,
                            IdRole = registroRedSocial.IdRole,
                            IdTipoEquipoOrigen = registroRedSocial.IdTipoEquipoOrigen


                        };
                        InicioSesion(loginRedSocialModel);
                        UserName = userInformationGoogle.UserName;
                    }
                    else
                    {
                        var pageParams = new DialogParameters();
                        pageParams.Add("Message", userInformationGoogle.MensajeError);
                        pageParams.Add("Button", "Aceptar");
                        pageParams.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", pageParams, CloseDialogCallback);
                    }
                }
            }
            catch (Exception)
            {
                var pageParams = new DialogParameters();
                pageParams.Add("Message", App.AppErrorMessage);
                pageParams.Add("Button", "Aceptar");
                pageParams.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pageParams, CloseDialogCallback);
            }
        }
        /// <summary>
        /// Loads ListaCiudades for DepartamentoSelected through the single-argument
        /// GetCiudadesAddress; it does nothing while no departamento is selected.
        /// </summary>
        public async void getCiudades()
        {
            if (DepartamentoSelected != null)
            {
                ListaCiudades = await DataAccess.DataAccess.GetCiudadesAddress(DepartamentoSelected.Codigo);
            }
        }
        
        /// <summary>
        /// The message and exception from the authenticator are not shown; the user sees
        /// App.AppErrorMessage.
        /// </summary>
        public async void OnAuthenticationFailed(string message, Exception exception)
        {
            var paramsDialog = new DialogParameters();
            paramsDialog.Add("Message", App.AppErrorMessage);
            paramsDialog.Add("Button", "Aceptar");
            paramsDialog.Add("SVGImage", "SVGError.svg");
            _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramsDialog, CloseDialogCallback);
        }

        /// <summary>
        /// Cancelling the OAuth flow leaves the page unchanged.
        /// </summary>
        public void OnAuthenticationCanceled()
        {
        }

        /// <summary>
        /// Logs in with the social credentials, loads the affiliate data and the program, stores
        /// the session in Settings and navigates on, like the success path of RegisterAsync. The
        /// value stored as Password is IdPersonaAutenticada as text.
        /// </summary>
        private async void InicioSesion(LoginRedSocial loginRedSocialModel)
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                var login = await Service.LoginRedSocialAsync(loginRedSocialModel);
                App.Instance.HidePopup();

                if (login != null && login.IdError == 0 && login.IdPersonaAutenticada != 0)
                {
                    UserName = login.UserName;

                    App.Instance.ShowPopupLoading(false);

                    await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(UserName, Constants.IdProgram.ToString());

                    var username = UserName;
                    var password = login.IdPersonaAutenticada.ToString();
                    var sessionId = login.SessionId;
                    var idCuenta = login.Cuentas.FirstOrDefault();
                    var idRol = login.RolesPermiteAcceso.FirstOrDefault().IdRol;
                    var idPersonaAutenticada = login.IdPersonaAutenticada;

                    // The account map is fetched only when none is loaded yet, unlike
                    // RegisterAsync, which always reloads it.
                    if (App.CurrentUserAccount == null)
                    {
                        App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(idCuenta);
                    }

                    App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                    // The notifications use App.CurrentAccount.IDCuenta rather than the local
                    // idCuenta, so App.CurrentAccount must already be set when this line runs.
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
                    if (App.CurrentProgram.RequiereActualizarInfoPersona)
                    {
                        var navigationParams = new NavigationParameters
                        {
                            { "Home", true }
                        };

                        await _navigationService.NavigateAsync("UpdateContactPage", navigationParams);
                    }
                    else
                    {
                        App.Instance.ClearNavigationToHome();
                    }
                }
                else if (login != null && !string.IsNullOrEmpty(login.MensajeError))
                {
                    var pageParams = new DialogParameters();
                    pageParams.Add("Message", login.MensajeError);
                    pageParams.Add("Button", "Aceptar");
                    pageParams.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", pageParams, CloseDialogCallback);
                }
                else
                {
                    var pageParams = new DialogParameters();
                    pageParams.Add("Message", App.AppErrorMessage);
                    pageParams.Add("Button", "Aceptar");
                    pageParams.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", pageParams, CloseDialogCallback);
                }
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();

                var pagePopUp = new DialogParameters();
                pagePopUp.Add("Message", ex.Message);
                pagePopUp.Add("Button", "Aceptar");
                pagePopUp.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", pagePopUp);
            }
        }
    }
}
