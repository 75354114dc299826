/*
 * Drives the page where a user registers an invoice or a code to earn points, and hands the
 * entered data to SaveBillPage for image capture. Navigation parameters set Concepto and the
 * title, or ask for the inputs to be cleared; each arrival then runs ConfiguraCamposFormulario.
 * That method applies layout defaults for concept 52 or 54, then overrides them with the server
 * form configuration and loads the dropdown lists. The camera and gallery commands read that
 * shared state in order: ValidaFormulario checks required visible fields and builds DataAdicional,
 * VerificarCodigoExterno checks the code for concept 54, and only then does navigation run.
 */
using System;
using System.Text.RegularExpressions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using System.Net.Http;
using Plugin.Media;
using Microsoft.AppCenter.Crashes;
using NorleTro.Models.Rest;
using NorleTro.DataAccess;
using System.Collections.Generic;
using System.Linq;
using Prism.Services.Dialogs;
using NorleTro.Models;
using NorleTro.Views;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using NorleTro.Util;
using NorleTro.Services;
using System.Threading.Tasks;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// View model for the invoice/code detail page; it is notified of navigation through
    /// INavigationAware and keeps all form state in bindable properties.
    /// </summary>
    public class BillsDetailPageViewModel : BindableBase, INavigationAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Prism dialog service used for the agricultor search popup and the generic message
        /// popups; separate from the page dialog service held in _dialogService.
        /// </summary>
        private readonly IDialogService _PopUpService;
        string _titulo;
        private string _puntosTootalFacturas;
        private string _puntosTotalCuenta;
        /// <summary>
        /// Built by ValidaFormulario from the current selections and text, and passed as
        /// "DataAdicional" to SaveBillPage.
        /// </summary>
        private DataAdicionalRecursosV2 _dataAdicional;
        private List<TablasReferenciales> _listaCampanias;
        private TablasReferenciales _campaniaSelected;
        private List<DataEstablecimientoNombres> _listaEstablecimientos;
        private DataEstablecimientoNombres _establecimientoSelected;
        private List<DataPersonaNombres> _listaAgricultores;
        private DataPersonaNombres _agricultorSelected;
        /// <summary>
        /// Server form configuration; its Propiedades list drives field visibility, labels and
        /// lengths in ConfiguraCamposFormulario and the required-field checks in ValidaFormulario.
        /// </summary>
        private RespuestaConfiguracionFormulario _formulario;
        private string _numeroFactura;
        private string _codigo;
        private int _iDPersonaRelacionado;
        private string _totalCompra;
        private string _comentario;
        /// <summary>
        /// Help parameters fetched at construction; Informacion uses the ValorParametro of the
        /// first entry as the help page address.
        /// </summary>
        List<ParametersConcepts> _urlEmbebidoAyuda;
        /// <summary>
        /// Chooses the page layout. Value 52 selects the invoice layout and value 54 the code
        /// layout. Any other value gets no defaults and uses the second form id.
        /// </summary>
        int _concepto;
        string _nameAgricultor;

        private bool _campaniasVisible;
        private string _campaniasLabel;
        private string _campaniasPlaceholder;
        private bool _establecimientosVisible;
        private string _establecimientosLabel;
        private string _establecimientosPlaceholder;
        private bool _agricultoresVisible;
        private string _agricultoresLabel;
        private string _agricultoresPlaceholder;
        private bool _codigosVisible;
        private string _codigosLabel;
        private string _codigosPlaceholder;
        private int _codigosMaxLength;
        private bool _numeroFacturaVisible;
        private string _numeroFacturaLabel;
        private string _numeroFacturaPlaceholder;
        private int _numeroFacturaMaxLength;
        private bool _valorTotalVisible;
        private string _valorTotalLabel;
        private string _valorTotalPlaceholder;
        private int _valorTotalMaxLength;
        private bool _comentariosVisible;
        private string _comentariosLabel;
        private string _comentariosPlaceholder;
        private int _comentariosMaxLength;
        private bool _botonCamaraVisible;
        private string _botonCamaraLabel;
        private bool _botonGaleriaVisible;
        private string _botonGaleriaLabel;
        private bool _botonFacturasVisible;
        private string _botonFacturasLabel;
        private bool _botonAyudaVisible;
        private string _botonAyudaLabel;
        private string _tipoPunto;
        private string _PrefijotipoPunto;
        private string _stringtipoPunto;
        private string _facturaTipoPunto;

        public string Titulo
        {
            get => _titulo;
            set => SetProperty(ref _titulo, value);
        }

        /// <summary>
        /// Account points earned through invoices, preformatted as a grouped integer string in the
        /// constructor.
        /// </summary>
        public string PuntosTotalFacturas
        {
            get => _puntosTootalFacturas;
            set => SetProperty(ref _puntosTootalFacturas, value);
        }

        /// <summary>
        /// Account balance, preformatted as a grouped integer string in the constructor.
        /// </summary>
        public string PuntosTotalCuenta
        {
            get => _puntosTotalCuenta;
            set => SetProperty(ref _puntosTotalCuenta, value);
        }

        public DataAdicionalRecursosV2 DataAdicional
        {
            get => _dataAdicional;
            set => SetProperty(ref _dataAdicional, value);
        }

        /// <summary>
        /// Filled only when the server form marks ddlCampania visible; the selection's Codigo is
        /// later parsed to a short for IDCampania.
        /// </summary>
        public List<TablasReferenciales> ListaCampanias
        {
            get => _listaCampanias;
            set => SetProperty(ref _listaCampanias, value);
        }

        public TablasReferenciales CampaniaSelected
        {
            get => _campaniaSelected;
            set => SetProperty(ref _campaniaSelected, value);
        }

        public List<DataEstablecimientoNombres> ListaEstablecimientos
        {
            get => _listaEstablecimientos;
            set => SetProperty(ref _listaEstablecimientos, value);
        }

        public DataEstablecimientoNombres EstablecimientoSelected
        {
            get => _establecimientoSelected;
            set => SetProperty(ref _establecimientoSelected, value);
        }

        /// <summary>
        /// Filled only when ddlPersonaRelacionado is visible; also passed to the search popup and
        /// searched by IDPersona when the popup returns.
        /// </summary>
        public List<DataPersonaNombres> ListaAgricultores
        {
            get => _listaAgricultores;
            set => SetProperty(ref _listaAgricultores, value);
        }

        public DataPersonaNombres AgricultorSelected
        {
            get => _agricultorSelected;
            set => SetProperty(ref _agricultorSelected, value);
        }

        public RespuestaConfiguracionFormulario Formulario
        {
            get => _formulario;
            set => SetProperty(ref _formulario, value);
        }

        public string NumeroFactura
        {
            get => _numeroFactura;
            set => SetProperty(ref _numeroFactura, value);
        }

        public string Codigo
        {
            get => _codigo;
            set => SetProperty(ref _codigo, value);
        }

        public int IDPersonaRelacionado
        {
            get => _iDPersonaRelacionado;
            set => SetProperty(ref _iDPersonaRelacionado, value);
        }

        public string TotalCompra
        {
            get => _totalCompra;
            set => SetProperty(ref _totalCompra, value);
        }

        public string Comentario
        {
            get => _comentario;
            set => SetProperty(ref _comentario, value);
        }

        public List<ParametersConcepts> UrlEmbebidoAyuda
        {
            get => _urlEmbebidoAyuda;
            set => SetProperty(ref _urlEmbebidoAyuda, value);
        }

        /// <summary>
        /// Assigned without raising change notification; the methods read it, and llamarparametros
        /// sets it from the "Concepto" parameter.
        /// </summary>
        public int Concepto
        {
            get => _concepto;
            set { _concepto = value; }
        }

        public string NameAgricultor
        {
            get => _nameAgricultor;
            set => SetProperty(ref _nameAgricultor, value);
        }

        private bool _puntosFacturaVisible;

        /// <summary>
        /// True only for concept 52, set at the start of ConfiguraCamposFormulario.
        /// </summary>
        public bool PuntosFacturaVisible
        {
            get => _puntosFacturaVisible;
            set => SetProperty(ref _puntosFacturaVisible, value);
        }

        #region Comandos

        /// <summary>
        /// Each command is wired to a private handler in the constructor; Camera and Galery differ
        /// only in the TipoTake value and the tracked text.
        /// </summary>
        public DelegateCommand CameraCommand { get; set; }
        public DelegateCommand GaleryCommand { get; set; }
        public DelegateCommand FacturasCommand { get; set; }
        public DelegateCommand InformacionCommand { get; set; }
        /// <summary>
        /// Opens the agricultor search popup through test2.
        /// </summary>
        public DelegateCommand TestCommand { get; set; }

        #endregion

        #region Campos

        /// <summary>
        /// Each input has a Visible, Label and Placeholder property, and text inputs also have a
        /// MaxLength. ConfiguraCamposFormulario first sets them from concept defaults, then
        /// overwrites them from the matching Formulario entry. A MaxLength stays at its last value,
        /// 0 initially, when the form has no entry for it.
        /// </summary>
        public bool CampaniasVisible
        {
            get => _campaniasVisible;
            set => SetProperty(ref _campaniasVisible, value);
        }

        public string CampaniasLabel
        {
            get => _campaniasLabel;
            set => SetProperty(ref _campaniasLabel, value);
        }

        public string CampaniasPlaceholder
        {
            get => _campaniasPlaceholder;
            set => SetProperty(ref _campaniasPlaceholder, value);
        }

        public bool EstablecimientosVisible
        {
            get => _establecimientosVisible;
            set => SetProperty(ref _establecimientosVisible, value);
        }

        public string EstablecimientosLabel
        {
            get => _establecimientosLabel;
            set => SetProperty(ref _establecimientosLabel, value);
        }

        public string EstablecimientosPlaceholder
        {
            get => _establecimientosPlaceholder;
            set => SetProperty(ref _establecimientosPlaceholder, value);
        }

        public bool AgricultoresVisible
        {
            get => _agricultoresVisible;
            set => SetProperty(ref _agricultoresVisible, value);
        }

        public string AgricultoresLabel
        {
            get => _agricultoresLabel;
            set => SetProperty(ref _agricultoresLabel, value);
        }

        public string AgricultoresPlaceholder
        {
            get => _agricultoresPlaceholder;
            set => SetProperty(ref _agricultoresPlaceholder, value);
        }

        public bool CodigosVisible
        {
            get => _codigosVisible;
            set => SetProperty(ref _codigosVisible, value);
        }

        public string CodigosLabel
        {
            get => _codigosLabel;
            set => SetProperty(ref _codigosLabel, value);
        }

        public string CodigosPlaceholder
        {
            get => _codigosPlaceholder;
            set => SetProperty(ref _codigosPlaceholder, value);
        }

        public int CodigosMaxLength
        {
            get => _codigosMaxLength;
            set => SetProperty(ref _codigosMaxLength, value);
        }

        public bool NumeroFacturaVisible
        {
            get => _numeroFacturaVisible;
            set => SetProperty(ref _numeroFacturaVisible, value);
        }

        public string NumeroFacturaLabel
        {
            get => _numeroFacturaLabel;
            set => SetProperty(ref _numeroFacturaLabel, value);
        }

        public string NumeroFacturaPlaceholder
        {
            get => _numeroFacturaPlaceholder;
            set => SetProperty(ref _numeroFacturaPlaceholder, value);
        }

        public int NumeroFacturaMaxLength
        {
            get => _numeroFacturaMaxLength;
            set => SetProperty(ref _numeroFacturaMaxLength, value);
        }

        public bool ValorTotalVisible
        {
            get => _valorTotalVisible;
            set => SetProperty(ref _valorTotalVisible, value);
        }

        public string ValorTotalLabel
        {
            get => _valorTotalLabel;
            set => SetProperty(ref _valorTotalLabel, value);
        }

        public string ValorTotalPlaceholder
        {
            get => _valorTotalPlaceholder;
            set => SetProperty(ref _valorTotalPlaceholder, value);
        }

        public int ValorTotalMaxLength
        {
            get => _valorTotalMaxLength;
            set => SetProperty(ref _valorTotalMaxLength, value);
        }

        public bool ComentariosVisible
        {
            get => _comentariosVisible;
            set => SetProperty(ref _comentariosVisible, value);
        }

        public string ComentariosLabel
        {
            get => _comentariosLabel;
            set => SetProperty(ref _comentariosLabel, value);
        }

        public string ComentariosPlaceholder
        {
            get => _comentariosPlaceholder;
            set => SetProperty(ref _comentariosPlaceholder, value);
        }

        public int ComentariosMaxLength
        {
            get => _comentariosMaxLength;
            set => SetProperty(ref _comentariosMaxLength, value);
        }

        public bool BotonCamaraVisible
        {
            get => _botonCamaraVisible;
            set => SetProperty(ref _botonCamaraVisible, value);
        }

        public string BotonCamaraLabel
        {
            get => _botonCamaraLabel;
            set => SetProperty(ref _botonCamaraLabel, value);
        }

        public bool BotonGaleriaVisible
        {
            get => _botonGaleriaVisible;
            set => SetProperty(ref _botonGaleriaVisible, value);
        }

        public string BotonGaleriaLabel
        {
            get => _botonGaleriaLabel;
            set => SetProperty(ref _botonGaleriaLabel, value);
        }

        public bool BotonFacturasVisible
        {
            get => _botonFacturasVisible;
            set => SetProperty(ref _botonFacturasVisible, value);
        }

        public string BotonFacturasLabel
        {
            get => _botonFacturasLabel;
            set => SetProperty(ref _botonFacturasLabel, value);
        }

        public bool BotonAyudaVisible
        {
            get => _botonAyudaVisible;
            set => SetProperty(ref _botonAyudaVisible, value);
        }

        public string BotonAyudaLabel
        {
            get => _botonAyudaLabel;
            set => SetProperty(ref _botonAyudaLabel, value);
        }

        /// <summary>
        /// Name of the point unit taken from App.TipoPunto; the next three properties build display
        /// texts around it.
        /// </summary>
        public string TipoPunto
        {
            get => _tipoPunto;
            set => SetProperty(ref _tipoPunto, value);
        }

        public string PrefijoTipoPunto
        {
            get => _PrefijotipoPunto;
            set => SetProperty(ref _PrefijotipoPunto, value);
        }

        public string StringTipoPunto
        {
            get => _stringtipoPunto;
            set => SetProperty(ref _stringtipoPunto, value);
        }

        public string FacturaTipoPunto
        {
            get => _facturaTipoPunto;
            set => SetProperty(ref _facturaTipoPunto, value);
        }

        #endregion

        /// <summary>
        /// Builds the point texts and formatted balances from App state, so
        /// App.CurrentUserAccount.Points must be set before this page is created.
        /// </summary>
        public BillsDetailPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;

            TipoPunto = App.TipoPunto;
            // With a TipoPunto of "Puntos", this gives "Tus Puntos", and FacturaTipoPunto becomes
            // "Puntos por facturas".
            PrefijoTipoPunto = "Tus " + TipoPunto;
            StringTipoPunto = "Gana " + TipoPunto + " muy fácil, completa los campos y carga la imagen o toma una fotografía de tu factura";
            FacturaTipoPunto = TipoPunto + " por facturas";
            // The N0 format rounds to zero decimals and adds group separators of the current
            // culture, for example 12345 becomes "12,345" under an English culture.
            PuntosTotalCuenta = string.Format("{0:N0}", App.CurrentUserAccount.Points.Saldo);
            PuntosTotalFacturas = string.Format("{0:N0}", App.CurrentUserAccount.Points.TotalPuntosPorFactura);

            CameraCommand = new DelegateCommand(Camera);
            GaleryCommand = new DelegateCommand(Galery);
            FacturasCommand = new DelegateCommand(Facturas);
            InformacionCommand = new DelegateCommand(Informacion);
            TestCommand = new DelegateCommand(test2);
            // Hides any loading popup still shown by the previous page.
            App.Instance.HidePopup();

            // Runs without being awaited, so UrlEmbebidoAyuda may still be null when the help
            // button is pressed; Informacion handles that case with its fallback.
            ObtenerURLIconoAyuda();
        }

        /// <summary>
        /// Obtiene la URL del icono de ayuda
        /// </summary>
        public async void ObtenerURLIconoAyuda()
        {
            // Requests the parameter list for the main promoting company with the fixed arguments
            // 52 and 1; the result is stored as is, including null or empty lists.
            var URLAyuda = await DataAccess.DataAccess.ParametrosConceptos(
                    App.CurrentProgram.IDEmpresaPromotoraPpal, 52, 1);
            UrlEmbebidoAyuda = URLAyuda;
        }

        /// <summary>
        /// Passes the current agricultor list to the "PopUp_AgricultoresSearch" dialog; the chosen
        /// id comes back through AsignaAgricultorSeleccionado.
        /// </summary>
        public async void test2()
        {
            var dialogParameters = new DialogParameters();
            dialogParameters.Add("Data", ListaAgricultores);

            _PopUpService.ShowDialog("PopUp_AgricultoresSearch", dialogParameters, AsignaAgricultorSeleccionado);
        }

        /// <summary>
        /// Runs when the search dialog closes; a result without "Data2" leaves the current
        /// selection unchanged.
        /// </summary>
        void AsignaAgricultorSeleccionado(IDialogResult dialogResult)
        {
            if (dialogResult.Parameters.ContainsKey("Data2"))
            {
                var Data2 = dialogResult.Parameters.GetValue<int>("Data2");

                // Takes the first agricultor whose IDPersona equals the returned id, so with
                // duplicate ids the earliest entry in the list wins.
                AgricultorSelected = ListaAgricultores.Where(a => a.IDPersona == Data2).FirstOrDefault();
                // The chosen full name is shown as the placeholder, so the picker displays the
                // selection in place of the prompt text.
                AgricultoresPlaceholder = AgricultorSelected.NombreCompleto;
            }
        }

        /// <summary>
        /// Called on each navigation to the page. Without camera, storage and photo permission it
        /// shows an error popup whose callback navigates back. With permission it applies concept
        /// defaults, then loads the form and replaces those defaults field by field. It is async
        /// void, so callers cannot await it, and validation can run before Formulario has loaded.
        /// </summary>
        public async void ConfiguraCamposFormulario()
        {
            App.Instance.ShowPopupLoading(false);
            if (await PermissionCameraStoragePhoto.validateEnableCameraStoragePhotos())
            {
                // Example: Concepto 52 gives form 275 and shows the invoice points; Concepto 54,
                // or any other value, gives form 358 and hides them.
                int IDFormulario = Concepto == 52 ? 275 : 358;
                PuntosFacturaVisible = Concepto == 52 ? true : false;

                App.Instance.HidePopup();
                App.Instance.ShowPopupLoading(false);

                // These defaults only turn fields on and set texts. A field the server form later
                // omits keeps its default. A field left false in one visit stays false in later
                // visits with another concept, because nothing is reset first.
                switch (Concepto)
                {
                    case 52:
                        CampaniasVisible = true;
                        EstablecimientosVisible = true;
                        ComentariosVisible = true;
                        ValorTotalVisible = true;

                        BotonCamaraVisible = true;
                        BotonAyudaVisible = true;
                        BotonFacturasVisible = true;
                        BotonGaleriaVisible = true;

                        //PlaceHolders
                        CampaniasPlaceholder = "Selecciona la campaña";
                        EstablecimientosPlaceholder = "Selecciona el establecimiento";
                        ComentariosPlaceholder = "¿Tienes algún comentario?";
                        ValorTotalPlaceholder = "Valor total de la compra";

                        //Labels
                        CampaniasLabel = "Campaña";
                        EstablecimientosLabel = "Establecimiento";
                        ComentariosLabel = "Comentario";
                        ValorTotalLabel = "Valor total de compra";

                        BotonCamaraLabel = "Cámara";
                        BotonGaleriaLabel = "Galería";
                        BotonFacturasLabel = "Facturas";
                        BotonAyudaLabel = "Ayuda";
                        break;
                    case 54:
                        AgricultoresVisible = true;
                        CodigosVisible = true;
                        ComentariosVisible = true;

                        BotonCamaraVisible = true;
                        BotonAyudaVisible = true;
                        BotonFacturasVisible = true;

                        //PlaceHolders
                        AgricultoresPlaceholder = "Selecciona el agricultor";
                        CodigosPlaceholder = "Ingresa el código";
                        ComentariosPlaceholder = "¿Tienes algún comentario?";

                        //Labels
                        AgricultoresLabel = "Selecciona el agricultor ";
                        CodigosLabel = "Ingresa el código";
                        ComentariosLabel = "Comentario";

                        BotonCamaraLabel = "Cámara";
                        BotonFacturasLabel = "Facturas";
                        BotonAyudaLabel = "Ayuda";
                        break;
                }

                // The form is looked up by form id and current program; the awaited result
                // replaces any form from an earlier visit.
                Formulario = await DataAccess.DataAccess.GetFormulario(IDFormulario, App.CurrentProgram.IdPrograma);

                if (Formulario != null)
                {
                    // Entries are matched by NombreCampo; unknown names are ignored. Lists are
                    // fetched only for visible dropdowns, so a hidden dropdown keeps whatever list
                    // it had before.
                    foreach (var campo in Formulario.Propiedades)
                    {
                        switch (campo.NombreCampo)
                        {
                            case "ddlCampania":

                                if (campo.Visible)
                                {
                                    // Campaign options come from the reference concepts for the
                                    // current Concepto with the fixed argument 252 and the current
                                    // program.
                                    ListaCampanias = await
                                    DataAccess.DataAccess.ConceptosReferenciales(Concepto, 252, App.CurrentProgram.IdPrograma);
                                }
                                CampaniasLabel = campo.Label;
                                CampaniasPlaceholder = campo.Placeholder;
                                CampaniasVisible = campo.Visible;
                                break;

                            case "ddlEstablecimiento":

                                if (campo.Visible)
                                {
                                    // Only the Data member of the response is kept; it becomes the
                                    // source for the establishment picker.
                                    var lista = await DataAccess.DataAccess.EstablecimientosPorProgramas(App.CurrentProgram.IdPrograma);
                                    ListaEstablecimientos = lista.Data;
                                }

                                EstablecimientosVisible = campo.Visible;
                                EstablecimientosLabel = campo.Label;
                                EstablecimientosPlaceholder = campo.Placeholder;
                                break;

                            case "ddlPersonaRelacionado":

                                if (campo.Visible)
                                {
                                    // People linked to the current program fill the agricultor
                                    // list used by the picker and the search popup.
                                    var lista = await DataAccess.DataAccess.PersonasProgramas(App.CurrentProgram.IdPrograma);
                                    ListaAgricultores = lista.Data;
                                }

                                AgricultoresVisible = campo.Visible;
                                AgricultoresLabel = campo.Label;
                                AgricultoresPlaceholder = campo.Placeholder;
                                break;

                            case "txtCodigo":
                                CodigosVisible = campo.Visible;
                                CodigosLabel = campo.Label;
                                CodigosPlaceholder = campo.Placeholder;
                                // Longitud from the form entry becomes the entry's maximum length.
                                CodigosMaxLength = campo.Longitud;


                                break;

                            case "txtComentarios":
                                ComentariosVisible = campo.Visible;
                                ComentariosLabel = campo.Label;
                                ComentariosPlaceholder = campo.Placeholder;
                                ComentariosMaxLength = campo.Longitud;
                                break;

                            case "txtNumeroFactura":
                                NumeroFacturaVisible = campo.Visible;
                                NumeroFacturaLabel = campo.Label;
                                NumeroFacturaPlaceholder = campo.Placeholder;
                                NumeroFacturaMaxLength = campo.Longitud;
                                break;

                            case "txtValorTotalCompra":
                                ValorTotalVisible = campo.Visible;
                                ValorTotalLabel = campo.Label;
                                ValorTotalPlaceholder = campo.Placeholder;
                                ValorTotalMaxLength = campo.Longitud;
                                break;

                            case "btnCamara":
                                BotonCamaraLabel = campo.Label;
                                BotonCamaraVisible = campo.Visible;
                                break;

                            // The field name "btnGateria" is matched exactly as written; only an
                            // entry with that exact name updates the gallery button.
                            case "btnGateria":
                                BotonGaleriaLabel = campo.Label;
                                BotonGaleriaVisible = campo.Visible;
                                break;

                            case "btnAyuda":
                                BotonAyudaLabel = campo.Label;
                                BotonAyudaVisible = campo.Visible;
                                break;

                            case "btnFactura":
                                BotonFacturasLabel = campo.Label;
                                BotonFacturasVisible = campo.Visible;
                                break;
                        }
                    }
                }
                else
                {
                    CampaniasVisible = false;
                    EstablecimientosVisible = false;
                    AgricultoresVisible = false;
                    CodigosVisible = false;
                    ComentariosVisible = false;
                    NumeroFacturaVisible = false;
                    ValorTotalVisible = false;
                }
            }
            else
            {
                // Shown when permissions are refused; CloseDialogCallback1 navigates back once the
                // user closes it.
                var dialogParameters = new DialogParameters
                {
                    { "Message", "La cámara no esta disponible" },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters, CloseDialogCallback1);
            }

            // Hides the loading popup shown at the start, whichever branch ran.
            App.Instance.HidePopup();
            App.Instance.HidePopup();


        }

        /// <summary>
        /// Valida si el codigo ingresado existe en la BD
        /// </summary>
        /// <returns>true existe  false no existe</returns>
        public async Task<bool> VerificarCodigoExterno()
        {
            if (Concepto == 54)
            {
                var respuesta_VerificarCodigoExterno = await DataAccess.DataAccess.VerificarCodigoExterno(
                          App.CurrentAccount.IDCuenta,
                          Codigo);
                // A failure needs both a non-zero Code and a non-empty Message; a non-zero code
                // with an empty message still counts as valid and returns true.
                if (respuesta_VerificarCodigoExterno.Code != 0 && !string.IsNullOrEmpty(respuesta_VerificarCodigoExterno.Message))
                {
                    var dialogParameters = new DialogParameters
                    {
                        { "Message",  respuesta_VerificarCodigoExterno.Message},
                        { "Button", "Cerrar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                    // The error popup is shown without a callback, and the loading popup from the
                    // calling command is hidden before returning false.
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters);
                    App.Instance.HidePopup();
                    return false;
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// bool true form valido
        /// bool false form invalido
        /// </summary>
        /// <returns></returns>
        public bool ValidaFormulario()
        {
            bool esValido = true;
            // A missing form or property list gives an empty list, so the form counts as valid and
            // DataAdicional is built from the current values.
            var campos = Formulario?.Propiedades?.Where(t => t.Requerido && t.Visible).ToList() ?? new List<Campos>();
            var count = campos.Count;
            for (int i = 0; i <= (count - 1); i++)
            {
                // Example: txtCodigo is required and visible while Codigo is null; CampoEsValido
                // returns 1 and the popup shows that field's Mensaje, or its Placeholder when
                // Mensaje is null.
                if (CampoEsValido(campos[i]) != 0)
                {

                    // The loading popup shown by Camera or Galery is hidden here before the error
                    // message appears.
                    App.Instance.HidePopup();
                    var dialogParameters = new DialogParameters
                    {
                        { "Message", campos[i].Mensaje??campos[i].Placeholder},
                        { "Button", "Cerrar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters);
                    esValido = false;

                  
                    break;
                }

                esValido = true;

            }

            if (esValido == true)
            {
                // Missing selections map to 0 and null texts to "". The campaign Codigo is parsed
                // as a short, so it must hold a number in the short range when a campaign is
                // selected.
                var ajustes = new DataAdicionalRecursosV2()
                {
                    IDCampania = CampaniaSelected == null ? short.Parse("0") : short.Parse(CampaniaSelected.Codigo),
                    IDPersonaEstablecimiento = EstablecimientoSelected == null ? 0 : EstablecimientoSelected.IDPersonaEstablecimiento,
                    IDPersonaRelacionado = AgricultorSelected == null ? 0 : AgricultorSelected.IDPersona,
                    TotalCompra = TotalCompra == null ? "" : TotalCompra,
                    NumeroFactura = NumeroFactura == null ? "" : NumeroFactura,
                    Codigo = Codigo == null ? "" : Codigo,
                    Comentario = Comentario == null ? "" : Comentario,


                };

                DataAdicional = ajustes;
            }

            return esValido;
        }

        void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        /// <summary>
        /// Used after the permission error message; it returns to the previous page without
        /// awaiting the navigation.
        /// </summary>
        void CloseDialogCallback1(IDialogResult dialogResult)
        {
            _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Indica si el campo actual es valido 
        /// 0 Campo Valido
        /// 1 Campo requerido vacio o no cumple con la expresion regular
        /// </summary>
        /// <param name="campo"></param>
        /// <returns></returns>
        private int CampoEsValido(Campos campo)
        {

            int error = 0;

            switch (campo.NombreCampo)
            {
                case "ddlCampania":
                    if (CampaniaSelected == null)
                    {
                        error = 1; //Campo Seleccionado Requerido 
                    }
                    break;
                case "ddlEstablecimiento":
                    if (EstablecimientoSelected == null)
                    {
                        error = 1; //Campo Seleccionado Requerido 
                    }
                    break;
                case "ddlPersonaRelacionado":
                    if (AgricultorSelected == null)
                    {
                        error = 1; //Campo Seleccionado Requerido 
                    }
                    break;
                case "txtCodigo":
                    error = ExpReg(campo, Codigo);
                    break;
                case "txtComentarios":
                    error = ExpReg(campo, Comentario);
                    break;
                case "txtNumeroFactura":
                    error = ExpReg(campo, NumeroFactura);
                    break;
                case "txtValorTotalCompra":
                    error = ExpReg(campo, TotalCompra);
                    break;

            }

            return error;

        }

        /// <summary>
        /// valida la expresio regular
        /// 0 valido
        /// 1 Campo vacio o no cumple con la expresion regular
        /// </summary>
        /// <returns></returns>
        private int ExpReg(Campos campo, string value)
        {
            int example = 0;
            if (string.IsNullOrEmpty(value))
            {
                example = 1;
                return example;
            }

            if (!string.IsNullOrEmpty(campo.ExpresionRegular))
            {
                // Regex.Match succeeds on a match anywhere in the text unless the pattern itself
                // anchors with ^ and $. For example, "\d+" accepts "a1", while "^\d+$" accepts
                // "123" and rejects "12a".
                Regex regex = new Regex(campo.ExpresionRegular);
                var hasMatch = regex.Match(value);

                if (!hasMatch.Success)
                {
                    example = 1;
                }
            }
            else
            {
                example = 0;
            }
            return example;
        }

        //Funcion Cuando da Click en Camara
        private async void Camera()
        {
            // Concept 52 is tracked as "facturas" and every other concept as "codigos_digitales";
            // the same mapping is repeated in the other handlers.
            GasCall.Track_Event(
                    "select_content",
                    new Dictionary<string, string>()
                    {
                        { "ParameterTarget", Concepto == 52 ? "facturas" : "codigos_digitales" },
                        { "ParameterLocation", "general" },
                        { "ParameterType", "btn" },
                        { "ParameterText", "camara" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                    }
                );
            App.Instance.ShowPopupLoading(false);
            if (ValidaFormulario())
            {
                if (await VerificarCodigoExterno())
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("TipoTake", "Camera");
                    // DataAdicional is the object just rebuilt by ValidaFormulario, so this step
                    // must stay after that call.
                    parameters.Add("DataAdicional", DataAdicional);
                    parameters.Add("Concepto", Concepto);

                    App.Instance.HidePopup();

                    await _navigationService.NavigateAsync("SaveBillPage", parameters);
                }
            }

        }

        //Funcion Cuando da Click en Galeria
        private async void Galery()
        {
            GasCall.Track_Event(
                    "select_content",
                    new Dictionary<string, string>()
                    {
                        { "ParameterTarget", Concepto == 52 ? "facturas" : "codigos_digitales" },
                        { "ParameterLocation", "general" },
                        { "ParameterType", "btn" },
                        { "ParameterText", "galeria" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                    }
                );
            App.Instance.ShowPopupLoading(false);
            if (ValidaFormulario())
            {
                if (await VerificarCodigoExterno())
                {

                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("TipoTake", "Galery");
                    parameters.Add("DataAdicional", DataAdicional);
                    parameters.Add("Concepto", Concepto);

                    App.Instance.HidePopup();

                    await _navigationService.NavigateAsync("SaveBillPage", parameters);
                }
            }
        }

        //Funcion Cuando da Click en Facturas
        private async void Facturas()
        {
            GasCall.Track_Event(
                    "select_content",
                    new Dictionary<string, string>()
                    {
                        { "ParameterTarget", Concepto == 52 ? "facturas" : "codigos_digitales" },
                        { "ParameterLocation", "general" },
                        { "ParameterType", "btn" },
                        { "ParameterText", "facturas" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                    }
                );
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("TitleMenu", "Listado de facturas");

            await _navigationService.NavigateAsync("BillsPage", parameters);
        }

        //Funcion Cuando da Click en Informacion
        private async void Informacion()
        {
            GasCall.Track_Event(
                    "select_content",
                    new Dictionary<string, string>()
                    {
                        { "ParameterTarget", Concepto == 52 ? "facturas" : "codigos_digitales" },
                        { "ParameterLocation", "general" },
                        { "ParameterType", "btn" },
                        { "ParameterText", "ayuda" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                    }
                );
            PopUp_WebView popUpWebView = new PopUp_WebView(UrlEmbebidoAyuda != null && UrlEmbebidoAyuda.Count > 0 ?
                UrlEmbebidoAyuda[0].ValorParametro : "www.google.com", "Atras", "Corto") { CloseWhenBackgroundIsClicked = false };
            await PopupNavigation.Instance.PushAsync(popUpWebView, true);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Clears user choices and typed values only; field configuration, loaded lists, Concepto
        /// and DataAdicional are left as they are.
        /// </summary>
        public void LimpiarCampos()
        {
            CampaniaSelected = null;
            EstablecimientoSelected = null;
            AgricultorSelected = null;
            Codigo = null;
            TotalCompra = null;
            NumeroFactura = null;
            Comentario = null;
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            llamarparametros(parameters);
        }

        /// <summary>
        /// Lets a page opened from a push notification pass its parameters through the same path as
        /// normal navigation.
        /// </summary>
        public void GetParameterFromPageWithPushNotification(INavigationParameters parameters)
        {
            llamarparametros(parameters);
        }

        /// <summary>
        /// Reads the incoming parameters and then reconfigures the form, so lists and field
        /// settings are fetched again on each arrival.
        /// </summary>
        public void llamarparametros(INavigationParameters parameters)
        {
            try
            {
                // An arrival that carries "LimpiarCampos" keeps the existing Concepto and title.
                // It clears the inputs only when the value equals a boxed true; any other value
                // leaves them unchanged.
                if (parameters["LimpiarCampos"] != null)
                {
                    var limpiar = (parameters["LimpiarCampos"]);

                    if (limpiar.Equals(true))
                    {
                        LimpiarCampos();
                    }
                }
                else
                {
                    if (parameters["Concepto"] != null)
                        Concepto = (int)parameters["Concepto"];

                    Titulo = parameters["TitleMenu"].ToString();
                }

                // Not awaited: only exceptions thrown before its first await reach the catch
                // below, and later failures surface from the async void method itself.
                ConfiguraCamposFormulario();
            }
            catch (Exception)
            {

            }
        }
    }
}
