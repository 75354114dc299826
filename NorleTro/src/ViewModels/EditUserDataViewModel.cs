/*
 * Drives the edit-profile form: it loads the user's saved data and a server-side form
 * configuration, applies that configuration to a fixed set of standard fields, and on save
 * validates the input and sends the update. Each standard field has label, visibility, enabled,
 * length, placeholder and value properties for binding, and the loop in Inicializar fills them by
 * matching each configured field name. Fields flagged as dynamic go to EditUserData.Instance,
 * which later returns their values and validity through GetdataParametros. Saving either calls the
 * update service directly or, when the program requires an authorization code, sends a code and
 * navigates to RecoveryCodePage with the built data. Inicializar must finish before RegisterAsync
 * runs, because saving reads the loaded form and response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Models.Rest;
using NorleTro.Util;
using NorleTro.Views;
using NorleTro.Helpers;
using Prism.Services.Dialogs;
using NorleTro.Models.SalesManago;
using NorleTro.Services;

namespace NorleTro.ViewModels
{
    class EditUserDataViewModel : BindableBase, INavigationAware
    {

        /// <summary>
        /// Static holder, so FlagValidateCode is one value shared by every instance and by any code
        /// that reads it. Within this class only SalirPantalla touches it, and SalirPantalla only
        /// clears it.
        /// </summary>
        public static class GlobalVariables
        {
            public static bool FlagValidateCode = false;
        }

        #region Servicios y Variables
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;
        /// <summary>
        /// Set by Inicializar from the form-configuration call. RegisterAsync iterates its
        /// Propiedades to validate, so a save only works after loading has finished.
        /// </summary>
        private RespuestaConfiguracionFormulario CurrentFormulario;
        /// <summary>
        /// Built fresh on each successful validation in RegisterAsync. It is then sent directly, or
        /// passed to RecoveryCodePage and to the background contact task.
        /// </summary>
        private EditUser UserData;
        private List<Agencia> _ListaAgencias;
        /// <summary>
        /// Third element of the array returned when the code is sent. It is kept only so
        /// CloseDialogCallbackNavigateRecoveryCodePage can forward it.
        /// </summary>
        private EditUpdateDataUser sendCodewithDataUser;
        #endregion
        #region Commands
        /// <summary>
        /// Runs RegisterAsync. The object parameter supplied by the binding is accepted but not
        /// read.
        /// </summary>
        public DelegateCommand<object> RegisterCommand { get; }
        #endregion


        private string _userName;

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        private string _userID;

        public string UserId
        {
            get => _userID;
            set => SetProperty(ref _userID, value);
        }
        public SMUpdateProperties SMProperties { get; set; }
        public string SMPais { get; set; }
        /// <summary>
        /// Filled with four entries only in the authorization-code branch of RegisterAsync. It is
        /// recreated at the end of every successful pass so the next press can add the same keys
        /// again.
        /// </summary>
        public Dictionary<string, string> SMDiccionarioPropiedades { get; set; }
        /// <summary>
        /// Static reference to the most recently constructed instance, assigned in the constructor.
        /// </summary>
        public static EditUserDataViewModel Instance;
        /// <summary>
        /// Inicializar is async void, so it runs synchronously only until its first await and then
        /// returns. The constructor therefore completes and sets Instance before the form data
        /// arrives. Failures after that await are handled inside Inicializar, not by this catch.
        /// </summary>
        public EditUserDataViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            try
            {
                App.Instance.ShowPopupLoading();
                _PopUpService = PopUpService;
                _navigationService = navigationService;
                _dialogService = dialogService;
                RegisterCommand = new DelegateCommand<object>(RegisterAsync);
                SMDiccionarioPropiedades = new Dictionary<string, string>();
                Inicializar();
                Instance = this;
                App.Instance.HidePopup();
            }
            catch (Exception ex)
            {
                // Hides the loading popup before showing the error, so the two do not stack.
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", ex.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }

        }


        private bool _muestraDataAdicional;
        /// <summary>
        /// True when the loaded form has at least one dynamic field. This lets the view show the
        /// extra-data section only when there is something to fill.
        /// </summary>
        public bool MuestraDataAdicional
        {
            get { return _muestraDataAdicional; }
            set { SetProperty(ref _muestraDataAdicional, value); }
        }

        private List<Campos> _camposDinamicos;

        public List<Campos> CamposDinamicos
        {
            get { return _camposDinamicos; }
            set { SetProperty(ref _camposDinamicos, value); }
        }

        private List<DataAdicionalUpdateData> _dataAdicionalDinamica;
        /// <summary>
        /// Unlike the other properties, the setter stores the list without raising PropertyChanged,
        /// so bound controls are not told when it is replaced.
        /// </summary>
        public List<DataAdicionalUpdateData> DataAdicionalDinamica
        {
            get { return _dataAdicionalDinamica; }
            set
            {
                _dataAdicionalDinamica = value;

            }
        }

        public List<Agencia> ListaAgencias
        {
            get => _ListaAgencias;
            set => SetProperty(ref _ListaAgencias, value);
        }

        private List<IdentificationType> _listaTiposIdentificacion;

        public List<IdentificationType> ListaTiposIdentificacion
        {
            get => _listaTiposIdentificacion;
            set => SetProperty(ref _listaTiposIdentificacion, value);
        }

        private List<TablasReferenciales> _listaPaises;

        public List<TablasReferenciales> ListaPaises
        {
            get => _listaPaises;
            set => SetProperty(ref _listaPaises, value);
        }

        private List<TablasReferenciales> _listaGeneros;

        public List<TablasReferenciales> ListaGeneros
        {
            get => _listaGeneros;
            set => SetProperty(ref _listaGeneros, value);
        }

        private List<TablasReferenciales> _listaCargos;

        public List<TablasReferenciales> ListaCargos
        {
            get => _listaCargos;
            set => SetProperty(ref _listaCargos, value);
        }

        private List<TablasReferenciales> _listaEstadoCivil;

        public List<TablasReferenciales> ListaEstadoCivil
        {
            get => _listaEstadoCivil;
            set => SetProperty(ref _listaEstadoCivil, value);
        }

        private List<IndicativeType> _listaIndicativos;

        public List<IndicativeType> ListaIndicativos
        {
            get => _listaIndicativos;
            set => SetProperty(ref _listaIndicativos, value);
        }
        #region Campos
        /// <summary>
        /// Default label text, shown until the configuration loop replaces it with the configured
        /// label for txtNombre.
        /// </summary>
        private string _labelCampoNombre = "Nombres";
        public string LabelCampoNombre
        {
            get => _labelCampoNombre;
            set => SetProperty(ref _labelCampoNombre, value);
        }

        private bool _visibleCampoNombre;
        public bool VisibleCampoNombre
        {
            get => _visibleCampoNombre;
            set => SetProperty(ref _visibleCampoNombre, value);
        }

        private bool _habilitadoCampoNombre;
        public bool HabilitadoCampoNombre
        {
            get => _habilitadoCampoNombre;
            set => SetProperty(ref _habilitadoCampoNombre, value);
        }

        private int _longitudCampoNombre;
        public int LongitudCampoNombre
        {
            get => _longitudCampoNombre;
            set => SetProperty(ref _longitudCampoNombre, value);
        }

        private string _placeholderCampoNombre;
        public string PlaceholderCampoNombre
        {
            get => _placeholderCampoNombre;
            set => SetProperty(ref _placeholderCampoNombre, value);
        }

        private string _valorCampoNombre;
        public string ValorCampoNombre
        {
            get => _valorCampoNombre;
            // Trailing whitespace is stripped on every assignment, for example "Ana  " becomes
            // "Ana", while leading spaces stay. Because TrimEnd is called on the incoming value,
            // assigning null throws.
            set => SetProperty(ref _valorCampoNombre, value.TrimEnd());
        }

        private string _labelCampoApellido = "Apellidos";
        public string LabelCampoApellido
        {
            get => _labelCampoApellido;
            set => SetProperty(ref _labelCampoApellido, value);
        }

        private bool _visibleCampoApellido;
        public bool VisibleCampoApellido
        {
            get => _visibleCampoApellido;
            set => SetProperty(ref _visibleCampoApellido, value);
        }

        private bool _habilitadoCampoApellido;
        public bool HabilitadoCampoApellido
        {
            get => _habilitadoCampoApellido;
            set => SetProperty(ref _habilitadoCampoApellido, value);
        }

        private int _longitudCampoApellido;
        public int LongitudCampoApellido
        {
            get => _longitudCampoApellido;
            set => SetProperty(ref _longitudCampoApellido, value);
        }

        private string _placeholderCampoApellido;
        public string PlaceholderCampoApellido
        {
            get => _placeholderCampoApellido;
            set => SetProperty(ref _placeholderCampoApellido, value);
        }

        private string _valorCampoApellido;
        public string ValorCampoApellido
        {
            get => _valorCampoApellido;
            // Same trailing-trim rule as ValorCampoNombre. A null assignment throws inside the
            // setter.
            set => SetProperty(ref _valorCampoApellido, value.TrimEnd());
        }

        private string _labelCampoPais;
        public string LabelCampoPais
        {
            get => _labelCampoPais;
            set => SetProperty(ref _labelCampoPais, value);
        }

        private bool _visibleCampoPais;
        public bool VisibleCampoPais
        {
            get => _visibleCampoPais;
            set => SetProperty(ref _visibleCampoPais, value);
        }

        private bool _habilitadoCampoPais;
        public bool HabilitadoCampoPais
        {
            get => _habilitadoCampoPais;
            set => SetProperty(ref _habilitadoCampoPais, value);
        }

        private string _placeholderCampoPais;
        public string PlaceholderCampoPais
        {
            get => _placeholderCampoPais;
            set => SetProperty(ref _placeholderCampoPais, value);
        }

        private TablasReferenciales _valorCampoPais;
        /// <summary>
        /// Selected country entry. It stays null when the field is hidden, because the list is then
        /// never loaded, and saving then falls back to the stored country id.
        /// </summary>
        public TablasReferenciales ValorCampoPais
        {
            get => _valorCampoPais;
            set => SetProperty(ref _valorCampoPais, value);
        }

        private string _labelCampoTipoDocumento = "Tipo de identificación";
        public string LabelCampoTipoDocumento
        {
            get => _labelCampoTipoDocumento;
            set => SetProperty(ref _labelCampoTipoDocumento, value);
        }

        private bool _visibleCampoTipoDocumento;
        public bool VisibleCampoTipoDocumento
        {
            get => _visibleCampoTipoDocumento;
            set => SetProperty(ref _visibleCampoTipoDocumento, value);
        }

        private bool _habilitadoCampoTipoDocumento;
        public bool HabilitadoCampoTipoDocumento
        {
            get => _habilitadoCampoTipoDocumento;
            set => SetProperty(ref _habilitadoCampoTipoDocumento, value);
        }

        private string _placeholderCampoTipoDocumento;
        public string PlaceholderCampoTipoDocumento
        {
            get => _placeholderCampoTipoDocumento;
            set => SetProperty(ref _placeholderCampoTipoDocumento, value);
        }

        private IdentificationType _valorCampoTipoDocumento;
        /// <summary>
        /// Stays null unless the stored identification type exists in the loaded list. When null,
        /// saving uses the account's identification type instead.
        /// </summary>
        public IdentificationType ValorCampoTipoDocumento
        {
            get => _valorCampoTipoDocumento;
            set => SetProperty(ref _valorCampoTipoDocumento, value);
        }

        public EditUserResponse EditUserResponseData { get; set; }

        private string _labelCampoDocumento = "Tipo de identificación";
        public string LabelCampoDocumento
        {
            get => _labelCampoDocumento;
            set => SetProperty(ref _labelCampoDocumento, value);
        }

        private bool _visibleCampoDocumento;
        public bool VisibleCampoDocumento
        {
            get => _visibleCampoDocumento;
            set => SetProperty(ref _visibleCampoDocumento, value);
        }

        private bool _habilitadoCampoDocumento;
        public bool HabilitadoCampoDocumento
        {
            get => _habilitadoCampoDocumento;
            set => SetProperty(ref _habilitadoCampoDocumento, value);
        }

        private int _longitudCampoDocumento;
        public int LongitudCampoDocumento
        {
            get => _longitudCampoDocumento;
            set => SetProperty(ref _longitudCampoDocumento, value);
        }

        private string _placeholderCampoDocumento;
        public string PlaceholderCampoDocumento
        {
            get => _placeholderCampoDocumento;
            set => SetProperty(ref _placeholderCampoDocumento, value);
        }

        private string _valorCampoDocumento;
        public string ValorCampoDocumento
        {
            get => _valorCampoDocumento;
            // Trims trailing whitespace. ExpReg later tests the trimmed text against the
            // configured pattern.
            set => SetProperty(ref _valorCampoDocumento, value.TrimEnd());
        }

        private string _labelCampoFechaNacimiento;
        public string LabelCampoFechaNacimiento
        {
            get => _labelCampoFechaNacimiento;
            set => SetProperty(ref _labelCampoFechaNacimiento, value);
        }

        private bool _visibleCampoFechaNacimiento;
        public bool VisibleCampoFechaNacimiento
        {
            get => _visibleCampoFechaNacimiento;
            set => SetProperty(ref _visibleCampoFechaNacimiento, value);
        }

        private bool _habilitadoCampoFechaNacimiento;
        public bool HabilitadoCampoFechaNacimiento
        {
            get => _habilitadoCampoFechaNacimiento;
            set => SetProperty(ref _habilitadoCampoFechaNacimiento, value);
        }

        private DateTime _valorCampoFechaNacimiento;
        /// <summary>
        /// A non-nullable DateTime, so it always holds some date. CampoEsValido performs no check
        /// for this field.
        /// </summary>
        public DateTime ValorCampoFechaNacimiento
        {
            get => _valorCampoFechaNacimiento;
            set => SetProperty(ref _valorCampoFechaNacimiento, value);
        }

        private string _labelCampoGenero;
        public string LabelCampoGenero
        {
            get => _labelCampoGenero;
            set => SetProperty(ref _labelCampoGenero, value);
        }

        private bool _visibleCampoGenero;
        public bool VisibleCampoGenero
        {
            get => _visibleCampoGenero;
            set => SetProperty(ref _visibleCampoGenero, value);
        }

        private bool _habilitadoCampoGenero;
        public bool HabilitadoCampoGenero
        {
            get => _habilitadoCampoGenero;
            set => SetProperty(ref _habilitadoCampoGenero, value);
        }

        private string _placeholderCampoGenero;
        public string PlaceholderCampoGenero
        {
            get => _placeholderCampoGenero;
            set => SetProperty(ref _placeholderCampoGenero, value);
        }

        private TablasReferenciales _valorCampoGenero;
        public TablasReferenciales ValorCampoGenero
        {
            get => _valorCampoGenero;
            set => SetProperty(ref _valorCampoGenero, value);
        }

        private string _labelCampoCargo;
        public string LabelCampoCargo
        {
            get => _labelCampoCargo;
            set => SetProperty(ref _labelCampoCargo, value);
        }

        private bool _visibleCampoCargo;
        public bool VisibleCampoCargo
        {
            get => _visibleCampoCargo;
            set => SetProperty(ref _visibleCampoCargo, value);
        }

        private bool _habilitadoCampoCargo;
        public bool HabilitadoCampoCargo
        {
            get => _habilitadoCampoCargo;
            set => SetProperty(ref _habilitadoCampoCargo, value);
        }

        private string _placeholderCampoCargo;

        public string PlaceholderCampoCargo
        {
            get => _placeholderCampoCargo;
            set => SetProperty(ref _placeholderCampoCargo, value);
        }

        private TablasReferenciales _valorCampoCargo;
        public TablasReferenciales ValorCampoCargo
        {
            get => _valorCampoCargo;
            set => SetProperty(ref _valorCampoCargo, value);
        }

        private string _labelCampoEmail = "Correo eletrónico";
        public string LabelCampoEmail
        {
            get => _labelCampoEmail;
            set => SetProperty(ref _labelCampoEmail, value);
        }

        private bool _visibleCampoEmail;
        public bool VisibleCampoEmail
        {
            get => _visibleCampoEmail;
            set => SetProperty(ref _visibleCampoEmail, value);
        }

        private bool _habilitadoCampoEmail;
        public bool HabilitadoCampoEmail
        {
            get => _habilitadoCampoEmail;
            set => SetProperty(ref _habilitadoCampoEmail, value);
        }

        private int _longitudCampoEmail;
        public int LongitudCampoEmail
        {
            get => _longitudCampoEmail;
            set => SetProperty(ref _longitudCampoEmail, value);
        }

        private string _placeholderCampoEmail;
        public string PlaceholderCampoEmail
        {
            get => _placeholderCampoEmail;
            set => SetProperty(ref _placeholderCampoEmail, value);
        }

        private string _valorCampoEmail;
        public string ValorCampoEmail
        {
            get => _valorCampoEmail;
            // Trailing spaces are trimmed before the value reaches validation and, on success,
            // before it is stored in Settings.Email.
            set => SetProperty(ref _valorCampoEmail, value.TrimEnd());
        }

        private string _labelCampoCelular = "Celular";
        public string LabelCampoCelular
        {
            get => _labelCampoCelular;
            set => SetProperty(ref _labelCampoCelular, value);
        }

        private bool _visibleCampoCelular;
        public bool VisibleCampoCelular
        {
            get => _visibleCampoCelular;
            set => SetProperty(ref _visibleCampoCelular, value);
        }

        private bool _habilitadoCampoCelular;
        public bool HabilitadoCampoCelular
        {
            get => _habilitadoCampoCelular;
            set => SetProperty(ref _habilitadoCampoCelular, value);
        }

        private int _longitudCampoCelular;
        public int LongitudCampoCelular
        {
            get => _longitudCampoCelular;
            set => SetProperty(ref _longitudCampoCelular, value);
        }

        private string _placeholderCampoCelular;
        public string PlaceholderCampoCelular
        {
            get => _placeholderCampoCelular;
            set => SetProperty(ref _placeholderCampoCelular, value);
        }

        private string _valorCampoCelular;
        public string ValorCampoCelular
        {
            get => _valorCampoCelular;
            // Trimmed like the other text fields. Inicializar passes an empty string rather than
            // null because the setter calls TrimEnd on the value.
            set => SetProperty(ref _valorCampoCelular, value.TrimEnd());
        }

        private string _labelCampoEstadoCivil;
        public string LabelCampoEstadoCivil
        {
            get => _labelCampoEstadoCivil;
            set => SetProperty(ref _labelCampoEstadoCivil, value);
        }

        private bool _visibleCampoEstadoCivil;
        public bool VisibleCampoEstadoCivil
        {
            get => _visibleCampoEstadoCivil;
            set => SetProperty(ref _visibleCampoEstadoCivil, value);
        }

        private bool _habilitadoCampoEstadoCivil;
        public bool HabilitadoCampoEstadoCivil
        {
            get => _habilitadoCampoEstadoCivil;
            set => SetProperty(ref _habilitadoCampoEstadoCivil, value);
        }

        private string _placeholderCampoEstadoCivil;
        public string PlaceholderCampoEstadoCivil
        {
            get => _placeholderCampoEstadoCivil;
            set => SetProperty(ref _placeholderCampoEstadoCivil, value);
        }

        private TablasReferenciales _valorCampoEstadoCivil;
        public TablasReferenciales ValorCampoEstadoCivil
        {
            get => _valorCampoEstadoCivil;
            set => SetProperty(ref _valorCampoEstadoCivil, value);
        }

        private IndicativeType _indicativoSeleccionado;
        /// <summary>
        /// Chosen dialing-code entry. On save it supplies Indicativo, and it supplies the country
        /// name when no country entry is selected.
        /// </summary>
        public IndicativeType IndicativoSeleccionado
        {
            get => _indicativoSeleccionado;
            set => SetProperty(ref _indicativoSeleccionado, value);
        }
        #endregion

        /// <summary>
        /// Loads the saved profile, then the form configuration, then the pick lists for visible
        /// selector fields, and finally copies the profile values into the bound properties. The
        /// loading popup is shown first and hidden on both the success and the error path.
        /// </summary>
        private async void Inicializar()
        {
            try
            {
                App.Instance.ShowPopupLoading();

                // Only the Data part of the response is kept. Every later fallback in
                // RegisterAsync reads stored values from this object.
                EditUserResponseData = (await DataAccess.DataAccess.LeerInfoUserData()).Data;
                // Uses the saved additional data only when the container exists and holds at least
                // one item. Otherwise it uses an empty list, so later code always gets a list.
                DataAdicionalDinamica = EditUserResponseData.PersonaDataAdicional != null && EditUserResponseData.PersonaDataAdicional.DataAdicional.Any() ? EditUserResponseData.PersonaDataAdicional.DataAdicional : new List<DataAdicionalUpdateData>();

                // The same 268 is written as IdTipoProceso in the additional data built in
                // RegisterAsync.
                CurrentFormulario = await DataAccess.DataAccess.GetFormulario(268, App.CurrentProgram.IdPrograma);
                // Dynamic fields are split off here. They are rendered and collected by
                // EditUserData rather than by the fixed properties of this class.
                CamposDinamicos = CurrentFormulario.Propiedades.Where(a => a.EsDinamico == true).ToList();
                MuestraDataAdicional = CamposDinamicos.Any();
                // These six standard fields default to visible and keep that state when the
                // configuration has no entry for them. The loop below overrides each one it finds.
                // Country, birth date, gender, position and marital status start hidden, since
                // bool defaults to false.
                VisibleCampoNombre = VisibleCampoApellido = VisibleCampoEmail = VisibleCampoTipoDocumento = VisibleCampoDocumento = VisibleCampoCelular = true;

                if (CamposDinamicos != null && CamposDinamicos.Any())
                {
                    // Hands the dynamic field definitions and their saved values to
                    // EditUserData.Instance. RegisterAsync later reads them back through
                    // GetdataParametros.
                    EditUserData.Instance.CargarRedencion(CamposDinamicos, DataAdicionalDinamica);
                }
                // Configured field names that match no case are ignored. Pick lists are fetched
                // only for visible selector fields, so hidden selectors keep null values.
                foreach (Campos campo in CurrentFormulario.Propiedades)
                {
                    switch (campo.NombreCampo)
                    {
                        case "txtNombre":
                            LabelCampoNombre = campo.Label;
                            VisibleCampoNombre = campo.Visible;
                            HabilitadoCampoNombre = campo.Habilitado;
                            LongitudCampoNombre = campo.Longitud;
                            PlaceholderCampoNombre = campo.Placeholder;
                            break;
                        case "txtApellido":
                            LabelCampoApellido = campo.Label;
                            VisibleCampoApellido = campo.Visible;
                            HabilitadoCampoApellido = campo.Habilitado;
                            LongitudCampoApellido = campo.Longitud;
                            PlaceholderCampoApellido = campo.Placeholder;
                            break;
                        case "txtPais":
                            LabelCampoPais = campo.Label;
                            VisibleCampoPais = campo.Visible;
                            HabilitadoCampoPais = campo.Habilitado;
                            PlaceholderCampoPais = campo.Placeholder;
                            if (campo.Visible)
                            {
                                ListaPaises = await DataAccess.DataAccess.ConceptosReferenciales(23, campo.IDTabla, App.CurrentProgram.IdPrograma);
                                if (ListaPaises != null && ListaPaises.Any())
                                {
                                    // Selects the entry whose numeric Codigo equals the stored
                                    // country id, or the first entry when the stored id is 0. For
                                    // example, with codes "3" and "7": a stored id of 7 selects
                                    // the second entry, 0 selects the first, and 9 selects nothing
                                    // (null). A non-numeric Codigo makes Int32.Parse throw, which
                                    // lands in the catch below.
                                    ValorCampoPais = ListaPaises.FirstOrDefault(x => Int32.Parse(x.Codigo) == (EditUserResponseData.IDPaisExpedicionIdentificacion == 0 ? Int32.Parse(ListaPaises[0].Codigo) : EditUserResponseData.IDPaisExpedicionIdentificacion));
                                }

                            }
                            break;
                        case "ddlTipoIdentificacion":
                            LabelCampoTipoDocumento = campo.Label;
                            VisibleCampoTipoDocumento = campo.Visible;
                            HabilitadoCampoTipoDocumento = campo.Habilitado;
                            PlaceholderCampoTipoDocumento = campo.Placeholder;
                            if (campo.Visible)
                            {
                                ListaTiposIdentificacion = await DataAccess.DataAccess.GetTiposIdentificacion();
                                if (ListaTiposIdentificacion != null && ListaTiposIdentificacion.Any())
                                {
                                    // A selection is made only when the stored type id appears in
                                    // the list. Any other id leaves the value null, and
                                    // CampoEsValido then reports the field as missing if it is
                                    // required.
                                    if (ListaTiposIdentificacion.Where(x => x.IdTipoIdentificacion == EditUserResponseData.IDTipoIdentificacion).Count() > 0)
                                    {
                                        ValorCampoTipoDocumento = ListaTiposIdentificacion.FirstOrDefault(x => x.IdTipoIdentificacion == (EditUserResponseData.IDTipoIdentificacion == 0 ? ListaTiposIdentificacion[0].IdTipoIdentificacion : EditUserResponseData.IDTipoIdentificacion));
                                    }
                                }
                            }
                            break;
                        case "txtNumeroIdentificacion":
                            LabelCampoDocumento = campo.Label;
                            VisibleCampoDocumento = campo.Visible;
                            HabilitadoCampoDocumento = campo.Habilitado;
                            LongitudCampoDocumento = campo.Longitud;
                            PlaceholderCampoDocumento = campo.Placeholder;
                            break;
                        case "txtFechaNacimiento":
                            LabelCampoFechaNacimiento = campo.Label;
                            VisibleCampoFechaNacimiento = campo.Visible;
                            HabilitadoCampoFechaNacimiento = campo.Habilitado;
                            break;
                        case "txtGenero":
                            LabelCampoGenero = campo.Label;
                            VisibleCampoGenero = campo.Visible;
                            HabilitadoCampoGenero = campo.Habilitado;
                            PlaceholderCampoGenero = campo.Placeholder;
                            if (campo.Visible)
                            {
                                ListaGeneros = await DataAccess.DataAccess.ConceptosReferenciales(23, campo.IDTabla, App.CurrentProgram.IdPrograma);
                                if (ListaGeneros != null && ListaGeneros.Any())
                                {
                                    // Same rule as the country: match the stored gender id against
                                    // the numeric Codigo, using the first entry's code when the
                                    // stored id is 0.
                                    ValorCampoGenero = ListaGeneros.FirstOrDefault(x => Int32.Parse(x.Codigo) == (EditUserResponseData.IDGenero == 0 ? Int32.Parse(ListaGeneros[0].Codigo) : EditUserResponseData.IDGenero));
                                }
                            }
                            break;
                        case "txtCargo":
                            LabelCampoCargo = campo.Label;
                            VisibleCampoCargo = campo.Visible;
                            HabilitadoCampoCargo = campo.Habilitado;
                            PlaceholderCampoCargo = campo.Placeholder;
                            if (campo.Visible)
                            {
                                ListaCargos = await DataAccess.DataAccess.ConceptosReferenciales(23, campo.IDTabla, App.CurrentProgram.IdPrograma);
                                if (ListaCargos != null && ListaCargos.Any())
                                {
                                    // Matches the stored occupation id against the numeric codes,
                                    // falling back to the first entry when the id is 0.
                                    ValorCampoCargo = ListaCargos.FirstOrDefault(x => Int32.Parse(x.Codigo) == (EditUserResponseData.IDOcupacion == 0 ? Int32.Parse(ListaCargos[0].Codigo) : EditUserResponseData.IDOcupacion));
                                }

                            }
                            break;
                        case "txtEmail":
                            LabelCampoEmail = campo.Label;
                            VisibleCampoEmail = campo.Visible;
                            HabilitadoCampoEmail = campo.Habilitado;
                            LongitudCampoEmail = campo.Longitud;
                            PlaceholderCampoEmail = campo.Placeholder;
                            break;
                        case "txtCelular":
                            LabelCampoCelular = campo.Label;
                            VisibleCampoCelular = campo.Visible;
                            HabilitadoCampoCelular = campo.Habilitado;
                            LongitudCampoCelular = campo.Longitud;
                            PlaceholderCampoCelular = campo.Placeholder;
                            if (campo.Visible)
                            {
                                ListaIndicativos = await DataAccess.DataAccess.GetIndicativosPaisAsync();
                                if (ListaIndicativos != null && ListaIndicativos.Any())
                                {
                                    // Dialing codes are matched by IdPais against the stored
                                    // identification-country id, not by Codigo. A stored id of 0
                                    // selects the first entry.
                                    IndicativoSeleccionado = ListaIndicativos.FirstOrDefault(x => x.IdPais == (EditUserResponseData.IDPaisExpedicionIdentificacion == 0 ? ListaIndicativos[0].IdPais : EditUserResponseData.IDPaisExpedicionIdentificacion));
                                }

                            }
                            break;
                        case "txtEstadoCivil":
                            LabelCampoEstadoCivil = campo.Label;
                            VisibleCampoEstadoCivil = campo.Visible;
                            HabilitadoCampoEstadoCivil = campo.Habilitado;
                            PlaceholderCampoEstadoCivil = campo.Placeholder;
                            if (campo.Visible)
                            {
                                ListaEstadoCivil = await DataAccess.DataAccess.ConceptosReferenciales(23, campo.IDTabla, App.CurrentProgram.IdPrograma);
                                if (ListaEstadoCivil.Any())
                                {
                                    // Matches the stored marital-status id against the numeric
                                    // codes, defaulting to the first entry when the id is 0.
                                    ValorCampoEstadoCivil = ListaEstadoCivil.FirstOrDefault(x => Int32.Parse(x.Codigo) == (EditUserResponseData.IDEstadoCivil == 0 ? Int32.Parse(ListaEstadoCivil[0].Codigo) : EditUserResponseData.IDEstadoCivil));
                                }

                            }
                            break;
                    }
                }

                // Values are copied after the configuration loop. Pick-list selections were
                // already made inside the loop, and these fill the text and date fields.
                UserId = App.CurrentUserAccount.Username;
                ValorCampoDocumento = EditUserResponseData.NumeroIdentificacion;
                ValorCampoFechaNacimiento = EditUserResponseData.FechaNacimiento;
                ValorCampoNombre = EditUserResponseData.Nombres;
                ValorCampoApellido = EditUserResponseData.Apellidos;
                // Reads the cellphone from the cached account rather than from the loaded profile.
                // Null becomes an empty string because the setter trims its input.
                ValorCampoCelular = App.CurrentUserAccount.User.Cellphone == null ? "" : App.CurrentUserAccount.User.Cellphone;
                ValorCampoEmail = EditUserResponseData.Email;
                App.Instance.HidePopup();
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", ex.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }


        #region Command
        /// <summary>
        /// Saves the form. It validates the required visible fields, merges in the dynamic-field
        /// data, builds an EditUser with stored fallbacks, and then either sends an authorization
        /// code or updates directly. Every exception is turned into the generic error popup.
        /// </summary>
        private async void RegisterAsync(object dd)
        {
            try
            {
                // Records an analytics event for the save button before any validation, so the
                // event is sent even when validation fails.
                GasCall.Track_Event("select_content",
                                  new Dictionary<string, string>()
                                  {
                                { "ParameterTarget", "actualizar_datos" },
                                { "ParameterLocation", "general" },
                                { "ParameterType", "button" },
                                { "ParameterText", "guardar_cambios" },
                                { "kParameterItemID", App.CurrentAccount.IDPersona.ToString() },
                                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                                  });

                bool validar = true;
                string msgvalidar = string.Empty;
                // Only fields that are both required and visible are checked. The first failing
                // field shows its message and stops the loop, so at most one popup appears.
                foreach (var campo in CurrentFormulario.Propiedades.Where(t => t.Requerido && t.Visible))
                {
                    if (CampoEsValido(campo) > 0)
                    {
                        App.Instance.HidePopup();
                        validar = false;
                        DialogParameters parameters = new DialogParameters();
                        // Uses the field's configured message, or its placeholder when no message
                        // is set.
                        parameters.Add("Message", campo.Mensaje == null ? campo.Placeholder : campo.Mensaje);
                        parameters.Add("Button", "Cerrar");
                        parameters.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
                        break;
                    }
                    else
                    {
                        validar = true;
                    }
                }
                int SistemaOPeracion;
                // iOS maps to the iOS device code. Android and every other platform map to the
                // Android code.
                switch (Device.RuntimePlatform)
                {
                    case "iOS":
                        {
                            SistemaOPeracion = (int)Devices.iOS;
                        }
                        break;
                    case "Android":
                        {
                            SistemaOPeracion = (int)Devices.Android;
                        }
                        break;
                    default:
                        {
                            SistemaOPeracion = (int)Devices.Android;
                        }
                        break;

                }
                // Result of the dynamic fields. It carries IsValid, Message and the DataAdicional
                // list that is saved with the profile.
                var datoAdic = EditUserData.Instance.GetdataParametros();
                // Remembers whether the standard fields passed. If they failed, their popup has
                // already been shown, and the else-if below must not show a second one.
                bool camposValidos = validar;
                validar = validar ? datoAdic.IsValid : validar;
                // msgvalidar is still empty here, so the message always comes from the
                // dynamic-field result.
                msgvalidar = string.IsNullOrWhiteSpace(msgvalidar) ? datoAdic.Message : msgvalidar;
                if (validar)
                {

                    // Blank text fields and unselected pickers fall back to the stored profile
                    // values, except TelefonoMovil, which becomes an empty string. When no dialing
                    // code is chosen, Indicativo becomes the stored country id as text, for
                    // example 5 gives "5". The birth date is always taken from the bound value.
                    UserData = new EditUser()
                    {
                        Nombres = string.IsNullOrWhiteSpace(ValorCampoNombre) ? EditUserResponseData.Nombres : ValorCampoNombre,
                        Apellidos = string.IsNullOrWhiteSpace(ValorCampoApellido) ? EditUserResponseData.Apellidos : ValorCampoApellido,
                        Email = string.IsNullOrWhiteSpace(ValorCampoEmail) ? EditUserResponseData.Email : ValorCampoEmail,
                        IDPrograma = App.CurrentProgram.IdPrograma,
                        IDTipoEquipoOrigen = SistemaOPeracion,
                        Indicativo = IndicativoSeleccionado == null ? EditUserResponseData.IDPaisExpedicionIdentificacion.ToString() : IndicativoSeleccionado.Indicativo,
                        NumeroIdentificacion = string.IsNullOrWhiteSpace(ValorCampoDocumento) ? EditUserResponseData.NumeroIdentificacion : ValorCampoDocumento,
                        TelefonoMovil = string.IsNullOrWhiteSpace(ValorCampoCelular) ? "" : ValorCampoCelular,
                        IDCuenta = App.CurrentUserAccount.AccountId,
                        UserID = App.CurrentAccount.Uuid,
                        IDTipoIdentificacion = ValorCampoTipoDocumento == null ? App.CurrentUserAccount.User.IDTipoIdentificacion : ValorCampoTipoDocumento.IdTipoIdentificacion,
                        IDOcupacion = ValorCampoCargo == null ? EditUserResponseData.IDOcupacion : Int32.Parse(ValorCampoCargo.Codigo),
                        IDPersona = App.CurrentAccount.IDPersona,
                        IDPaisExpedicionIdentificacion = ValorCampoPais == null ? EditUserResponseData.IDPaisExpedicionIdentificacion : Int32.Parse(ValorCampoPais.Codigo),
                        FechaNacimiento = ValorCampoFechaNacimiento,
                        IDEstadoCivil = ValorCampoEstadoCivil == null ? EditUserResponseData.IDEstadoCivil : Int32.Parse(ValorCampoEstadoCivil.Codigo),
                        IDGenero = ValorCampoGenero == null ? EditUserResponseData.IDGenero : Int32.Parse(ValorCampoGenero.Codigo),
                        PersonaDataAdicional = new PersonaDataAdicional
                        {
                            IDPersona = App.CurrentAccount.IDPersona,
                            FechaActualizacion = DateTime.MinValue,
                            FechaRegistro = DateTime.MinValue,
                            IDCuenta = App.CurrentAccount.IDCuenta,
                            IdTipoProceso = 268,
                            DataAdicional = datoAdic.DataAdicional
                        }
                    };
                    // When the program requires an authorization code, nothing is saved here.
                    // Sending is delegated to RecoveryCodePage, which receives UserData and the
                    // related objects.
                    if (App.CurrentProgram.AutorizadorDeCodigoParaActualizarDatos)
                    {

                        int idModulo = (int)IDModulos.actualizartusdatos;
                        int ElementoHabilitar = (int)ConfiguracionCanalAutorizador.actualicestusdatos;

                        // As the casts below show, the result holds a numeric status, a message
                        // string, and in the zero-status case an EditUpdateDataUser.
                        object[] result = await Util.SendCodeUtil.SendCodeUtilAsync(idModulo, ElementoHabilitar, "actualices tus datos");

                        SMDiccionarioPropiedades.Add("Cargo", ValorCampoCargo == null ? "Sin Cargo" : ValorCampoCargo.Descripcion);
                        SMDiccionarioPropiedades.Add("Genero", ValorCampoGenero == null ? "Sin Genero" : ValorCampoGenero.Descripcion);
                        // The country name comes from the selected country entry if there is one,
                        // otherwise from the selected dialing-code entry, and otherwise it is the
                        // literal "Colombia".
                        SMDiccionarioPropiedades.Add("Pais", ValorCampoPais == null ? IndicativoSeleccionado == null ? "Colombia" : IndicativoSeleccionado.Pais : ValorCampoPais.Descripcion);
                        SMDiccionarioPropiedades.Add("Estado Civil", ValorCampoEstadoCivil == null ? "Sin Estado Civil" : ValorCampoEstadoCivil.Descripcion);
                      
                        SMProperties = new SMUpdateProperties()
                        {
                            properties = SMDiccionarioPropiedades,
                            Pais = ValorCampoPais == null ? IndicativoSeleccionado == null ? "Colombia" : IndicativoSeleccionado.Pais : ValorCampoPais.Descripcion,
                        };
                        // Status 0 keeps the returned data and shows the message. Closing that
                        // popup triggers navigation to RecoveryCodePage. Any other status just
                        // shows the message, with a callback that does nothing.
                        if ((int)result[0] == 0)
                        {
                            sendCodewithDataUser = (EditUpdateDataUser)result[2];
                            DialogParameters parameters1 = new DialogParameters();
                            parameters1.Add("Message", (string)result[1]);
                            parameters1.Add("Button", "Aceptar");
                            parameters1.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters1, CloseDialogCallbackNavigateRecoveryCodePage);
                        }
                        else
                        {
                            CallAlert.CallAlertDefault((string)result[1], CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                        }
                    }
                    else
                    {
                        // Direct-update path: the popup stays visible only for the duration of the
                        // service call.
                        App.Instance.ShowPopupLoading();
                        var Success = await DataAccess.DataAccess.UpdateUserIndo(UserData);
                        App.Instance.HidePopup();

                        // Runs only for one specific program id and only on Android. At this point
                        // Settings.Email still holds the previously stored address, because it is
                        // overwritten only in the success branch below.
                        if (Constants.IdProgram == (int)ProgramasCyrivik.SolnofenEcuador && Device.RuntimePlatform == Device.Android)
                        {
                            DependencyService.Get<Services.IGasCallSalesmanago>().Track_InitLibrary(Settings.Email, App.CurrentAccount.TelefonoCelular);
                        }

                        // Each returned error message is followed by a newline. For example,
                        // errors "A" and "B" produce "A", newline, "B", newline, shown in a single
                        // popup.
                        if (Success.Errores != null && Success.Errores.Count() > 0)
                        {
                            var Notificacion = string.Empty;
                            foreach (var item in Success.Errores)
                            {
                                Notificacion += item.Mensaje + System.Environment.NewLine;
                            }
                            CallAlert.CallAlertDefault(Notificacion, CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                        }
                        else
                        {
                            // Started on the default scheduler and never awaited, so the success
                            // popup does not wait for it. Exceptions thrown inside it do not reach
                            // this method's catch.
                            var t = new Task(() => { _ = new SMLogicService().ValidaContactID(UserData, SMProperties); });
                            t.Start();
                            App.CurrentProgram.IDActualizarDatos = false;
                            Settings.Email = ValorCampoEmail;
                            // Reloads the cached account, so values read from
                            // App.CurrentUserAccount, such as the cellphone used when this form
                            // loads, reflect the saved data.
                            App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
                            // On success the popup text is taken from the response's Error
                            // property, shown with the upload-success image.
                            CallAlert.CallAlertDefault(Success.Error, CloseDialogCallback, _PopUpService, "SVGUploadSuccess.svg", "Aceptar");
                        }
                    }
                }
                else if (camposValidos)
                {
                    App.Instance.HidePopup();
                    CallAlert.CallAlertDefault(msgvalidar, CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                }

                // Runs after every non-throwing path, including validation failures. The
                // dictionary is then reset so the next authorization-code pass can add its keys
                // without duplicate-key errors.
                EditUserData.Instance.VisualizarBotonAtras();
                SMDiccionarioPropiedades = new Dictionary<string, string>();
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", ex.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }

        /// <summary>
        /// Shows a fixed message with a callback that does nothing. It performs no navigation and
        /// changes no state.
        /// </summary>
        public void MostratMensajeNoSalir()
        {
            CallAlert.CallAlertDefault("Debe actualizar los datos", CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
            return;
        }

        #endregion

        /// <summary>
        /// Returns 0 when the field passes and 1 when it fails. Text fields go through ExpReg, and
        /// selectors fail only when nothing is selected. The birth date and any unrecognised field
        /// name always return 0.
        /// </summary>
        private int CampoEsValido(Campos campo)
        {
            int valido = 0;
            switch (campo.NombreCampo)
            {
                case "txtNombre":
                    valido = ExpReg(campo, ValorCampoNombre);
                    break;
                case "txtApellido":
                    valido = ExpReg(campo, ValorCampoApellido);
                    break;
                case "txtPais":
                    valido = ValorCampoPais == null ? 1 : 0;
                    break;
                case "ddlTipoIdentificacion":
                    valido = ValorCampoTipoDocumento == null ? 1 : 0;
                    break;
                case "txtNumeroIdentificacion":
                    valido = ExpReg(campo, ValorCampoDocumento);
                    break;
                case "txtFechaNacimiento":
                    break;
                case "txtGenero":
                    valido = ValorCampoGenero == null ? 1 : 0;
                    break;
                case "txtCargo":
                    valido = ValorCampoCargo == null ? 1 : 0;
                    break;
                case "txtEmail":
                    valido = ExpReg(campo, ValorCampoEmail);
                    break;
                case "txtCelular":
                    valido = ExpReg(campo, ValorCampoCelular);
                    break;
                case "txtEstadoCivil":
                    valido = ValorCampoEstadoCivil == null ? 1 : 0;
                    break;
            }
            return valido;
        }

        /// <summary>
        /// Returns 1 for null or empty input. Non-empty input passes when no pattern is configured.
        /// Otherwise it must contain a match, since Regex.Match searches anywhere in the string
        /// unless the pattern is anchored: for example, the pattern \d+ accepts "abc123".
        /// </summary>
        private int ExpReg(Campos campo, string value)
        {
            int valido = 0;
            if (string.IsNullOrEmpty(value))
            {
                valido = 1;
                return valido;
            }
            if (!string.IsNullOrEmpty(campo.ExpresionRegular))
            {
                Regex regex = new Regex(campo.ExpresionRegular ?? "");
                System.Text.RegularExpressions.Match match = regex.Match(value);
                if (!match.Success)
                {
                    valido = 1;
                }
            }
            return valido;
        }

        #region MetodosTermioar
        /// <summary>
        /// Intentionally empty callback for popups after which nothing must happen.
        /// </summary>
        private void CloseDialogCallback(IDialogResult obj)
        {
        }

        /// <summary>
        /// Clears the shared flag when it is set and does nothing otherwise.
        /// </summary>
        public void SalirPantalla()
        {
            if (GlobalVariables.FlagValidateCode)
            {
                GlobalVariables.FlagValidateCode = false;
            }
        }

        #endregion
        /// <summary>
        /// Runs when the code-sent popup closes. It forwards UserData, SMProperties and
        /// sendCodewithDataUser, all prepared in RegisterAsync before the popup opened, to
        /// RecoveryCodePage along with the account email.
        /// </summary>
        private async void CloseDialogCallbackNavigateRecoveryCodePage(IDialogResult dialogResult)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("User", App.CurrentAccount.Email);
            parameters.Add("IDTipoOrigenVerificacion", 1);
            parameters.Add("UserData", UserData);
            parameters.Add("SMUpdateProperties", SMProperties);
            parameters.Add("SendCodewithDataUser", sendCodewithDataUser);

            await _navigationService.NavigateAsync("RecoveryCodePage", parameters);
        }

        /// <summary>
        /// Empty, so the validity reported by the caller has no effect here.
        /// </summary>
        public void TxtNumCellChanged(bool IsValid)
        {
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Empty. Loading happens in the constructor instead, and any navigation parameters passed
        /// to this page are not read.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {


        }
    }
}
