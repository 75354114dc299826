/*
 * Drives the home screen of a points-and-rewards app built on Prism and Xamarin.Forms: the points
 * header, the service menu grid, news and widget sliders, and three lists of featured awards. The
 * constructor stores the services, wires the commands and starts Inicializar without awaiting it.
 * Inicializar then pulls the account, card configuration, the WhatsApp button, featured awards,
 * news and widgets through DataAccess and pushes them into bindable properties. After that it
 * opens any startup popups and any pending link or notification redirection. State is shared
 * through static App members (CurrentAccount, CurrentProgram, Cart, NotificationData), the static
 * Instance field and MainPage.Instance, which this class calls to hide sections and move banners.
 * Repeating timers started during loading rotate the banners through one shared BannerPosicion
 * index.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Enums;
using NorleTro.Models.Rest;
using NorleTro.Views;
using NorleTro.Util;
using NorleTro.Services;
using Com.OneSignal.Abstractions;
using Com.OneSignal;
using Plugin.DeviceInfo;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using MvvmHelpers;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Implements IActiveAware so a tabbed host can tell this view model when its tab becomes
    /// active. The IsActive setter hands RaiseIsActiveChanged to SetProperty as the change
    /// callback, and that callback raises IsActiveChanged. Most other properties are plain
    /// SetProperty wrappers over a private field, so assigning them raises PropertyChanged for the
    /// page bindings.
    /// </summary>
    public class MainPageViewModel : ViewModelBase, IActiveAware
    {
        /// <summary>
        /// The dialog service that generic message dialogs go through: the error popup, the
        /// welcome-kit gift, the camera notice and the location alert. It is also passed into
        /// PopUpMenu and PopUp_RequiereActualizarClave. The constructor receives two IDialogService
        /// parameters and stores each in its own field.
        /// </summary>
        private readonly IDialogService _PopUpService;
         /// <summary>
         /// Holds the last featured-awards response. Inicializar splits its three groups into
         /// SliderProdutcs, SliderProdutcs10 and SliderProdutcs20.
         /// </summary>
         NorleTro.Models.Rest.PremiosDestacados productosDestacados;

        /// <summary>
        /// Colour of the option buttons. The constructor picks it once from the program id and it
        /// is not recomputed afterwards.
        /// </summary>
        Color _buttonOptionsColor;
        public Color ButtonOptionsColor
        {
            get => _buttonOptionsColor;
            set => SetProperty(ref _buttonOptionsColor, value);
        }

        Color _buttonOptionsTextColor;
        public Color ButtonOptionsTextColor
        {
            get => _buttonOptionsTextColor;
            set => SetProperty(ref _buttonOptionsTextColor, value);
        }
        public ObservableCollection<NorleTro.Models.Widget> ItemsWidget { get; set; }

        //Visible Buscador
        private bool _visibleBuscador;
        /// <summary>
        /// Shows or hides the search box. The constructor copies it from
        /// App.CurrentProgram.MostrarBuscador.
        /// </summary>
        public bool VisibleBuscador
        {
            get { return _visibleBuscador; }
            set { SetProperty(ref _visibleBuscador, value); }
        }
        //Visible ArticulosParaTI
        private bool _visibleMostrarArticulosParaTi;
        /// <summary>
        /// Copied from App.CurrentProgram.MostrarArticulosParaTi in the constructor. LoadVerMas
        /// checks the same program flag again before it sizes the "for you" list.
        /// </summary>
        public bool visibleMostrarArticulosParaTi
        {
            get { return _visibleMostrarArticulosParaTi; }
            set { SetProperty(ref _visibleMostrarArticulosParaTi, value); }
        }

        //HEIGHT WIDGET WEB
        private int _heightWidget0;
        /// <summary>
        /// Height of the inline web view that shows the first entry of widget 1. WidgetTapped0 sets
        /// it to 500.
        /// </summary>
        public int HeightWidget0
        {
            get { return _heightWidget0; }
            set { SetProperty(ref _heightWidget0, value); }
        }

        /// <summary>
        /// Web view source that WidgetTapped0 builds from the first widget-1 entry's URL plus
        /// account, person, program, coordinate and session query values.
        /// </summary>
        private UrlWebViewSource _urlWidget0;
        public UrlWebViewSource UrlWidget0
        {
            get { return _urlWidget0; }
            set { SetProperty(ref _urlWidget0, value); }
        }

        //PROPIEDAD PARA VINCULAR EN XAML.CS
        ///////////////////////PROPIEDAD NOTICIAS HABBILITADAS EN EL MENU/////////////////
        public bool Noticias
        {
            // Noticias is set by GetTotalNotifications from the access flag of menu 916.
            // Inicializar loads the news slider only while it is true, which is why the menu is
            // built before news is requested.
            get { return _noticias; }
            set { SetProperty(ref _noticias, value); }
        }

        public bool Widgets
        {
            get { return _widgets; }
            set { SetProperty(ref _widgets, value); }
        }
        ///////////////////////PROPIEDAD NOTICIAS HABBILITADAS EN EL MENU/////////////////
        //*** PROPIEDADES VISIBLE BTN WHATSAPP ***//
        public bool IsVisibleBtnWhatsapp
        {
            // Bound to the floating WhatsApp button. Inicializar sets it from the submenu with
            // ObjectType "5" in parametric menu 17 and leaves it false when that submenu is
            // absent.
            get => _isVisibleBtnWhatsapp;
            set => SetProperty(ref _isVisibleBtnWhatsapp, value);
        }
        public string IconWhatsapp
        {
            get => _iconWhatsapp;
            set => SetProperty(ref _iconWhatsapp, value);
        }
        /// <summary>
        /// Phone number of the WhatsApp button, taken from the submenu's URLRedirection.
        /// RedirectToWhatsapp puts the +57 prefix in front of it.
        /// </summary>
        public string NumeroBtnWhatsapp { get; set; }
        public string MensajeBtnWhatsapp { get; set; }
        /// <summary>
        /// Created at the start of the constructor, before the login check, so it is set on every
        /// path through the constructor.
        /// </summary>
        public DelegateCommand RedirigirBtnWhatsappCommand { get; set; }

        #region Widgets
        /// <summary>
        /// The commands in this region, apart from RedirigirBtnWhatsappCommand and ContinueCatalog,
        /// are assigned only inside the logged-in branch of the constructor. On any other path the
        /// bindings see null.
        /// </summary>
        public DelegateCommand OnTappedPuntosDinero { get; set; }
        public DelegateCommand OnTappedProductCommand { get; set; }
        public DelegateCommand OnTappedDetailProductCommand { get; set; }
        public DelegateCommand NavigateToCartCommand { get; set; }
        public DelegateCommand NavigateToAccountCommand { get; set; }
        public DelegateCommand NavigateTransactionsCommand { get; set; }
        public DelegateCommand ItemTappedCommand { get; set; }
        public DelegateCommand ViewSummaryPointCommand { get; set; }
        public DelegateCommand OnTappedBlueCommand { get; set; }
        public DelegateCommand OnTappedRedCommand { get; set; }
        public DelegateCommand VerMas2Command { get; set; }
        public DelegateCommand Widget0Command { get; set; }
        public DelegateCommand Widget1Command { get; set; }
        public DelegateCommand Widget2Command { get; set; }
        public DelegateCommand btnMAS { get; set; }
        public DelegateCommand viewNews { get; set; }
        public DelegateCommand viewNewsWidgets { get; set; }
        public DelegateCommand WelcomKitCommand { get; set; }
        public DelegateCommand RedimirCommand { get; set; }
        public DelegateCommand IrmisionesCommand { get; set; }


        public DelegateCommand NavigateToCatalogoCommand { get; set; }


        /// <summary>
        /// DetailProduct navigates to the product detail page with this value as the selected
        /// product.
        /// </summary>
        public NorleTro.Models.Rest.CatalogAwards LastProductTop { get; set; }

        /// <summary>
        /// True when the pending shared link carries a redireccion query parameter. Such links are
        /// not opened in the web-view popup. Inicializar routes them by their query values once its
        /// startup popups have been shown.
        /// </summary>
        private bool redireccion { get; set; } = false;

        #endregion

        double _HeightGridMenu;

        /// <summary>
        /// Height of the grid that holds the service menu. GetTotalNotifications computes it from
        /// AppScreen.HeightItemsGridMenu and the number of entries shown.
        /// </summary>
        public double HeightGridMenu
        {
            get => _HeightGridMenu;
            set => SetProperty(ref _HeightGridMenu, value);
        }

        string _lblHomeMenu;
        /// <summary>
        /// Menu heading text, taken from the lblHomeMenu field of card configuration 326.
        /// </summary>
        public string lblHomeMenu
        {
            get { return _lblHomeMenu; }
            set
            {
                SetProperty(ref _lblHomeMenu, value);
            }
        }

        string _lblHomeBenfecio;
        /// <summary>
        /// Benefits heading text, taken from the lblHomeBeneficio field of card configuration 326.
        /// The config field name and the property name are spelled differently.
        /// </summary>
        public string lblHomeBenfecio
        {
            get { return _lblHomeBenfecio; }
            set
            {
                SetProperty(ref _lblHomeBenfecio, value);
            }
        }

        string _lblSaludo;
        /// <summary>
        /// Inicializar first sets it to a default greeting. It is replaced only if card
        /// configuration 326 contains an lblSaludo field.
        /// </summary>
        public string lblSaludo
        {
            get { return _lblSaludo; }
            set
            {
                SetProperty(ref _lblSaludo, value);
            }
        }

        string _TituloQueSeTeOfrece;
        public string TituloQueSeTeOfrece
        {
            get { return _TituloQueSeTeOfrece; }
            set
            {
                SetProperty(ref _TituloQueSeTeOfrece, value);
            }
        }


        LayoutOptions _VerticalOptionsC;
        /// <summary>
        /// Vertical layout option of the carousel. LoadCarousel toggles it to force the carousel to
        /// lay itself out again.
        /// </summary>
        public LayoutOptions VerticalOptionsC
        {
            get => _VerticalOptionsC;
            set => SetProperty(ref _VerticalOptionsC, value);
        }

        string _title = Constants.AppName;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        ObservableCollection<Noticia> _sliderImages = new ObservableCollection<Noticia>();
        /// <summary>
        /// News items for the top banner. Its count decides where NextBanner wraps and whether the
        /// 10-second banner timer starts.
        /// </summary>
        public ObservableCollection<Noticia> SliderImages
        {
            get { return _sliderImages; }
            set { SetProperty(ref _sliderImages, value); }
        }

        ObservableCollection<Models.Widget> _sliderImagesWidtgets = new ObservableCollection<Models.Widget>();
        /// <summary>
        /// Main widget carousel (message type 33). NextBannerWidgets wraps against its count.
        /// </summary>
        public ObservableCollection<Models.Widget> SliderImagesWidgets
        {
            get { return _sliderImagesWidtgets; }
            set { SetProperty(ref _sliderImagesWidtgets, value); }
        }

        ObservableCollection<Models.Widget> _sliderImagesWidtget1 = new ObservableCollection<Models.Widget>();
        /// <summary>
        /// Slides of widget 1 (message type 26). Inicializar takes WidgetTitle1 and
        /// WidgetDescripcion1 from its first entry.
        /// </summary>
        public ObservableCollection<Models.Widget> SliderImagesWidget1
        {
            get { return _sliderImagesWidtget1; }
            set { SetProperty(ref _sliderImagesWidtget1, value); }
        }

        ObservableCollection<Models.Widget> _sliderImagesWidtget2 = new ObservableCollection<Models.Widget>();
        /// <summary>
        /// Slides of widget 2 (message type 27). Inicializar takes WidgetTitle2 and
        /// WidgetDescripcion2 from its first entry.
        /// </summary>
        public ObservableCollection<Models.Widget> SliderImagesWidget2
        {
            get { return _sliderImagesWidtget2; }
            set { SetProperty(ref _sliderImagesWidtget2, value); }
        }

        ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards> _sliderProduct = new ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards>();
        /// <summary>
        /// Featured group 1, deduplicated. Both SelectedProduct overloads search it first, so an
        /// award that also sits in another group resolves here.
        /// </summary>
        public ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards> SliderProdutcs
        {
            get { return _sliderProduct; }
            set { SetProperty(ref _sliderProduct, value); }
        }

        ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards> _sliderProduct10 = new ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards>();
        /// <summary>
        /// Featured group 2, the "for you" list. LoadVerMas sizes HeightList2 and HeightOtrosList2
        /// from its count.
        /// </summary>
        public ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards> SliderProdutcs10
        {
            get { return _sliderProduct10; }
            set { SetProperty(ref _sliderProduct10, value); }
        }
        ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards> _sliderProduct20 = new ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards>();
        /// <summary>
        /// Featured group 3, the "see more" list. LoadDataVerMas2 sizes it when the user taps "see
        /// more". ModuloDestacados hides that button when the group is empty.
        /// </summary>
        public ObservableRangeCollection<NorleTro.Models.Rest.CatalogAwards> SliderProdutcs20
        {
            get { return _sliderProduct20; }
            set { SetProperty(ref _sliderProduct20, value); }
        }

        private List<CatalogAwards> _productList;
        /// <summary>
        /// Full award catalog. Inicializar fills it only when the program's start page is not 1,
        /// then replaces it with its deduplicated form.
        /// </summary>
        public List<CatalogAwards> ProductList
        {
            get { return _productList; }
            set { SetProperty(ref _productList, value); }
        }

        private CatalogAwards _lastTappedItem;
        /// <summary>
        /// Award the user chose last. The SelectedProduct overloads set it and OnItemTapped
        /// navigates with it again.
        /// </summary>
        public CatalogAwards LastTappedItem
        {

            get { return _lastTappedItem; }
            set { SetProperty(ref _lastTappedItem, value); }
        }

        /// <summary>
        /// Computed once when the object is built, with the same rule as UpdateCountNotification.
        /// For example, 120 entries whose stateId is not 9 give "+99", 7 give "7", and a null
        /// notification object gives "0".
        /// </summary>
        string _notificationsCount = App.CurrentNotifications == null || App.CurrentNotifications.Data == null ? "0" : App.CurrentNotifications.Data.Where(t => (t.stateId != 9)).Count() > 99 ? "+99" : App.CurrentNotifications.Data.Where(t => (t.stateId != 9)).Count().ToString();
        public string NotificationsCount
        {
            get { return _notificationsCount; }
            set { SetProperty(ref _notificationsCount, value); }
        }

        private bool _showCatalog;
        /// <summary>
        /// ShowCatalog and ShowProfile switch between the featured-catalog view and the
        /// points-profile view. CargarInfoPuntos turns the profile on, and a start page other than
        /// 1 turns the catalog on.
        /// </summary>
        public bool ShowCatalog
        {
            get { return _showCatalog; }
            set
            {
                SetProperty(ref _showCatalog, value);
            }
        }
        private bool _showProfile;
        public bool ShowProfile
        {
            get { return _showProfile; }
            set
            {
                SetProperty(ref _showProfile, value);
            }
        }
        private bool _menuVisible;
        /// <summary>
        /// Turns on the extra "more" button of the service menu. GetTotalNotifications sets it from
        /// the number of visible entries.
        /// </summary>
        public bool menuVisible
        {
            get { return _menuVisible; }
            set
            {
                SetProperty(ref _menuVisible, value);
            }
        }

        /// <summary>
        /// Hidden while Inicializar loads. It is then copied from
        /// App.CurrentProgram.TieneResumenDePuntos at the end of the guarded load.
        /// </summary>
        public bool TieneResumenDePuntos
        {
            get { return _TieneResumenDePuntos; }
            set
            {
                SetProperty(ref _TieneResumenDePuntos, value);
            }
        }

        private bool _menuVisibleWK = true;
        /// <summary>
        /// Set to false when the welcome-kit gift dialog is shown, and to true otherwise.
        /// </summary>
        public bool MenuVisibleWK
        {
            get { return _menuVisibleWK; }
            set
            {
                SetProperty(ref _menuVisibleWK, value);
            }
        }
        /// <summary>
        /// Built once from App.TipoPunto when the view model is constructed. A later change to the
        /// point type does not update this text.
        /// </summary>
        public string PuntosVercertexto { get; set; } = App.TipoPunto + " a Vencer: ";

        public List<Models.Widget> wlista = new List<Models.Widget>();

        private List<CatalogAwards> _productList1;
        /// <summary>
        /// QuitarProductosRepetidos overwrites this with the duplicate entries it found. Each call
        /// therefore replaces it and raises a change, whatever list is being cleaned.
        /// </summary>
        public List<CatalogAwards> ProductList1
        {
            get { return _productList1; }
            set { SetProperty(ref _productList1, value); }
        }

        private bool _visibleProductDestacados;
        public bool VisibleProductDestacados
        {
            get { return _visibleProductDestacados; }
            set { SetProperty(ref _visibleProductDestacados, value); }
        }

        private bool _visibleWidget0;
        /// <summary>
        /// Visibility of the inline web view for widget 1's first entry. WidgetTapped0 decides it.
        /// </summary>
        public bool VisibleWidget0
        {
            get { return _visibleWidget0; }
            set { SetProperty(ref _visibleWidget0, value); }
        }
        private bool _visibleWidget1btn;
        /// <summary>
        /// Visibility of the button row over widget 2's inline web view. WidgetTapped1 sets it to
        /// true.
        /// </summary>
        public bool VisibleWidget1btn
        {
            get { return _visibleWidget1btn; }
            set { SetProperty(ref _visibleWidget1btn, value); }
        }

        private bool _visibleWidget2btn;
        public bool VisibleWidget2btn
        {
            get { return _visibleWidget2btn; }
            set { SetProperty(ref _visibleWidget2btn, value); }
        }

        private bool _visibleWidget0btn;
        /// <summary>
        /// Visibility of the button row over widget 1's inline web view. WidgetTapped0 sets it to
        /// true.
        /// </summary>
        public bool VisibleWidget0btn
        {
            get { return _visibleWidget0btn; }
            set { SetProperty(ref _visibleWidget0btn, value); }
        }

        private string _titleSubSection;
        /// <summary>
        /// Set to "Productos destacados" when the home shows the full catalog instead of the points
        /// summary.
        /// </summary>
        public string TitleSubSection
        {
            get { return _titleSubSection; }
            set { SetProperty(ref _titleSubSection, value); }
        }

        private string _titleSaludo;

        /// <summary>
        /// Title of the recognition block. TraerInfoUsuarioActualizar copies it from
        /// App.CurrentAccount.TituloReconocimiento along with its description and image.
        /// </summary>
        public string TitleSaludo
        {
            get { return _titleSaludo; }
            set { SetProperty(ref _titleSaludo, value); }
        }

        private bool _TieneResumenDePuntos = true;



        /// <summary>
        /// LoadCarousel's guard. It stays false until the first LoadCarousel call, so that first
        /// call changes no layout.
        /// </summary>
        bool tempBool;
        bool _noticias;
        bool _widgets;

        bool _MostrarModuloDestacados = true;
        /// <summary>
        /// ModuloDestacados sets this from whether group 1 has any award.
        /// </summary>
        public bool MostrarModuloDestacados
        {
            get { return _MostrarModuloDestacados; }
            set { SetProperty(ref _MostrarModuloDestacados, value); }
        }
        bool _MostrarModuloDestacados2 = true;
        /// <summary>
        /// ModuloDestacados sets this from group 2, but LoadVerMas runs later and has the final
        /// say, also weighing App.CurrentProgram.MostrarArticulosParaTi.
        /// </summary>
        public bool MostrarModuloDestacados2
        {
            get { return _MostrarModuloDestacados2; }
            set { SetProperty(ref _MostrarModuloDestacados2, value); }
        }

        private string _descripcionSaludo;
        public string DescripcionSaludo
        {
            get { return _descripcionSaludo; }
            set { SetProperty(ref _descripcionSaludo, value); }
        }

        private string _urlSaludo;
        public string UrlSaludo
        {
            get { return _urlSaludo; }
            set { SetProperty(ref _urlSaludo, value); }
        }

        public NorleTro.Services.Service RestService = new NorleTro.Services.Service();

        private string _emitidos;
        public string Emitidos
        {
            get { return _emitidos; }
            set { SetProperty(ref _emitidos, value); }
        }
        private string _vencidos;
        public string Vencidos
        {
            get { return _vencidos; }
            set { SetProperty(ref _vencidos, value); }
        }

        private string _mes1;
        public string Mes1
        {
            get { return _mes1; }
            set { SetProperty(ref _mes1, value); }
        }

        private double _puntos1;
        public double Puntos1
        {
            get { return _puntos1; }
            set { SetProperty(ref _puntos1, value); }
        }
        private string _shorName;
        public string ShorName
        {
            get { return _shorName; }
            set { SetProperty(ref _shorName, value); }
        }


        private string _mes2;
        public string Mes2
        {
            get { return _mes2; }
            set { SetProperty(ref _mes2, value); }
        }

        private double _puntos2;
        public double Puntos2
        {
            get { return _puntos2; }
            set { SetProperty(ref _puntos2, value); }
        }

        private string _mes3;
        public string Mes3
        {
            get { return _mes3; }
            set { SetProperty(ref _mes3, value); }
        }

        private double _puntos3;
        public double Puntos3
        {
            get { return _puntos3; }
            set { SetProperty(ref _puntos3, value); }
        }

        private string _saldo;
        public string Saldo
        {
            get { return _saldo; }
            set { SetProperty(ref _saldo, value); }
        }

        private string _redimidos;
        public string Redimidos
        {
            get { return _redimidos; }
            set { SetProperty(ref _redimidos, value); }
        }

        private string _tituloPuntos;
        /// <summary>
        /// TituloPuntos, Accion, GanarPuntos and Redimir, with their visibility flags, come from
        /// the card configuration 326 fields lblPuntos, lblAccion, btnGanarPuntos and btnRedimir. A
        /// field missing from the configuration leaves its pair at the default.
        /// </summary>
        public string TituloPuntos
        {
            get { return _tituloPuntos; }
            set { SetProperty(ref _tituloPuntos, value); }
        }

        private string _accion;
        public string Accion
        {
            get { return _accion; }
            set { SetProperty(ref _accion, value); }
        }

        private string _ganarPuntos;
        public string GanarPuntos
        {
            get { return _ganarPuntos; }
            set { SetProperty(ref _ganarPuntos, value); }
        }

        private string _redimir;
        public string Redimir
        {
            get { return _redimir; }
            set { SetProperty(ref _redimir, value); }
        }

        private bool _tituloPuntosVisible;
        public bool TituloPuntosVisible
        {
            get { return _tituloPuntosVisible; }
            set { SetProperty(ref _tituloPuntosVisible, value); }
        }

        private bool _accionVisible;
        public bool AccionVisible
        {
            get { return _accionVisible; }
            set { SetProperty(ref _accionVisible, value); }
        }

        private bool _ganarPuntosVisible;
        public bool GanarPuntosVisible
        {
            get { return _ganarPuntosVisible; }
            set { SetProperty(ref _ganarPuntosVisible, value); }
        }

        private bool _redimirVisible;
        public bool RedimirVisible
        {
            get { return _redimirVisible; }
            set { SetProperty(ref _redimirVisible, value); }
        }

        //*** BTN WHATSAPP VARIABLES ***//
        private bool _isVisibleBtnWhatsapp;
        private string _iconWhatsapp;

        /// <summary>
        /// The available and expiring columns start as an even 5:5 star split. CargarInfoPuntos
        /// switches to 100:0 when no points are expiring, so the available column takes the whole
        /// row.
        /// </summary>
        private GridLength _puntosDisponiblesColumn = new GridLength(5, GridUnitType.Star);
        public GridLength PuntosDisponiblesColumn
        {
            get { return _puntosDisponiblesColumn; }
            set { SetProperty(ref _puntosDisponiblesColumn, value); }
        }

        private GridLength _puntosVencerColumn = new GridLength(5, GridUnitType.Star);
        public GridLength PuntosVencerColumn
        {
            get { return _puntosVencerColumn; }
            set { SetProperty(ref _puntosVencerColumn, value); }
        }

        private int _puntosDisponiblesHeigth = 30;
        public int PuntosDisponiblesHeigth
        {
            get { return _puntosDisponiblesHeigth; }
            set { SetProperty(ref _puntosDisponiblesHeigth, value); }
        }

        private int _puntosVencerHeigth = 25;
        public int PuntosVencerHeigth
        {
            get { return _puntosVencerHeigth; }
            set { SetProperty(ref _puntosVencerHeigth, value); }
        }

        string _TipoPuntos;
        /// <summary>
        /// Copied once from App.CurrentAccount.TipoPunto in the logged-in branch of the
        /// constructor.
        /// </summary>
        public string TipoPuntos
        {
            get { return _TipoPuntos; }
            set
            {
                SetProperty(ref _TipoPuntos, value);
            }
        }

        string _puntos;
        /// <summary>
        /// The number shown in the points header. CargarInfoPuntos, OnBlueTapped and OnRedTapped
        /// each overwrite it, so whichever ran last decides the text. The first two show the
        /// balance and OnRedTapped shows the expiring amount.
        /// </summary>
        public string Puntos
        {
            get => _puntos;
            set => SetProperty(ref _puntos, value);
        }

        /// <summary>
        /// Caption under the number. OnBlueTapped replaces it with the point type plus "
        /// disponibles", and OnRedTapped replaces it with the cutoff date.
        /// </summary>
        private string _labelPuntos = "disponibles";

        public string LabelPuntos
        {
            get { return _labelPuntos; }
            set { SetProperty(ref _labelPuntos, value); }
        }

        /// <summary>
        /// Starts as a fixed green. OnBlueTapped and OnRedTapped replace it with the
        /// VerdeDIsponible or RojoAVencer resource colour.
        /// </summary>
        private Color _puntosColor = Color.FromHex("#59D35F");

        public Color PuntosColor
        {
            get { return _puntosColor; }
            set { SetProperty(ref _puntosColor, value); }
        }

        /// <summary>
        /// True while the available-points view is selected and false for the expiring view.
        /// CargarInfoPuntos and the two tap handlers keep it in step with the styles.
        /// </summary>
        private bool _isPuntosDisponibles = true;
        public bool IsPuntosDisponibles
        {
            get { return _isPuntosDisponibles; }
            set { SetProperty(ref _isPuntosDisponibles, value); }
        }

        private int _pocision;
        public int Posicion
        {
            get { return _pocision; }
            set
            {
                SetProperty(ref _pocision, value);
            }
        }

        private bool _verMasVisible = true; //desactiva el boton de vermas 

        private bool _flechaSubir = true; //activa o desactiva la flecha para vermas
        /// <summary>
        /// Inicializar clears it after loading widgets. LoadVerMas sets it again when the "for you"
        /// list is shown.
        /// </summary>
        public bool FlechaSubir
        {
            get { return _flechaSubir; }
            set { SetProperty(ref _flechaSubir, value); }
        }

        private bool _verMasVisible2 = true; //desactiva el boton de vermas 2 
        /// <summary>
        /// Visibility of the "see more" button for group 3. LoadVerMas turns it on with the "for
        /// you" list, and LoadDataVerMas2 turns it off once the list is expanded.
        /// </summary>
        public bool VerMasVisible2
        {
            get { return _verMasVisible2; }
            set { SetProperty(ref _verMasVisible2, value); }
        }


        private bool _HabilitarCanjePtsXDinero;
        /// <summary>
        /// Propiedad que indica si se habilita el canje por dinero dentro de la APP
        /// </summary>

        public bool HabilitarCanjePtsXDinero
        {
            // Copied from App.CurrentProgram.HabilitarCanjePtsXDinero near the end of the guarded
            // load.
            get { return _HabilitarCanjePtsXDinero; }
            set { SetProperty(ref _HabilitarCanjePtsXDinero, value); }
        }

        PuntosVencimiento _puntosVencimiento;
        /// <summary>
        /// First entry of the account's expiry list, or a new default entry when that list is
        /// empty. CargarInfoPuntos sets it and OnRedTapped reads its amount and cutoff date.
        /// </summary>
        public PuntosVencimiento PuntosVencimiento
        {
            get { return _puntosVencimiento; }
            set { SetProperty(ref _puntosVencimiento, value); }
        }

        private bool _isVisibleGrafica = true;
        /// <summary>
        /// Shows the points chart. The constructor hides it. OnBlueTapped and OnRedTapped show it,
        /// and CargarInfoPuntos hides it when there is neither a balance nor anything expiring.
        /// </summary>
        public bool IsVisibleGrafica
        {
            get { return _isVisibleGrafica; }
            set { SetProperty(ref _isVisibleGrafica, value); }
        }

        private bool _verMas;
        /// <summary>
        /// VerMas is reset to false at the end of the load and set true by LoadVerMas when the "for
        /// you" list is shown. VerMas2 is set by LoadDataVerMas2 when group 3 is expanded.
        /// </summary>
        public bool VerMas
        {
            get { return _verMas; }
            set { SetProperty(ref _verMas, value); }
        }

        private bool _verMas2;
        public bool VerMas2
        {
            get { return _verMas2; }
            set { SetProperty(ref _verMas2, value); }
        }

        private bool _isVisibleCarousel = true;
        /// <summary>
        /// Shared by the news banner and the three widget blocks in Inicializar. Each block
        /// overwrites it in turn.
        /// </summary>
        public bool IsVisibleCarousel
        {
            get { return _isVisibleCarousel; }
            set { SetProperty(ref _isVisibleCarousel, value); }
        }

        private string _labelPuntosAVencer = "a vencer el";

        public string LabelPuntosAVencer
        {
            get { return _labelPuntosAVencer; }
            set { SetProperty(ref _labelPuntosAVencer, value); }
        }

        private string _tituloGrafica = string.Empty;

        public string TituloGrafica
        {
            get { return _tituloGrafica; }
            set { SetProperty(ref _tituloGrafica, value); }
        }

        private bool _isOnlyDisponible = true;
        /// <summary>
        /// CargarInfoPuntos sets this to false when nothing is expiring, at the same moment the
        /// available column widens to 100:0.
        /// </summary>
        public bool IsOnlyDisponible
        {
            get { return _isOnlyDisponible; }
            set { SetProperty(ref _isOnlyDisponible, value); }
        }

        private int _heightList = 1250;
        /// <summary>
        /// HeightList and HeightOtrosList hold 1250 until ModuloDestacados recomputes them from
        /// group 1. The pairs for group 2 and group 3 below follow the same default and are
        /// recomputed by LoadVerMas and LoadDataVerMas2.
        /// </summary>
        public int HeightList
        {
            get { return _heightList; }
            set { SetProperty(ref _heightList, value); }
        }

        private int _heightOtrosList = 1250;
        public int HeightOtrosList
        {
            get { return _heightOtrosList; }
            set { SetProperty(ref _heightOtrosList, value); }
        }

        private int _heightList2 = 1250;
        public int HeightList2
        {
            get { return _heightList2; }
            set { SetProperty(ref _heightList2, value); }
        }

        private int _heightOtrosList2 = 1250;
        public int HeightOtrosList2
        {
            get { return _heightOtrosList2; }
            set { SetProperty(ref _heightOtrosList2, value); }
        }

        private int _heightList3 = 1250;
        public int HeightList3
        {
            get { return _heightList3; }
            set { SetProperty(ref _heightList3, value); }
        }

        private int _heightOtrosList3 = 1250;
        public int HeightOtrosList3
        {
            get { return _heightOtrosList3; }
            set { SetProperty(ref _heightOtrosList3, value); }
        }

        //HEIGHT WIDGET WEB
        private int _heightWidget1;
        /// <summary>
        /// Height of the inline web view for widget 2's first entry. WidgetTapped1 sets it to 500.
        /// </summary>
        public int HeightWidget1
        {
            get { return _heightWidget1; }
            set { SetProperty(ref _heightWidget1, value); }
        }

        //HEIGHT WIDGET WEB
        private int _heightWidget2;
        public int HeightWidget2
        {
            get { return _heightWidget2; }
            set { SetProperty(ref _heightWidget2, value); }
        }

        private UrlWebViewSource _urlWidget1;
        /// <summary>
        /// Built by WidgetTapped1 from the first entry of widget 2. The numbering is offset: widget
        /// 1 data feeds the properties ending in 0, and widget 2 data feeds those ending in 1.
        /// </summary>
        public UrlWebViewSource UrlWidget1
        {
            get { return _urlWidget1; }
            set { SetProperty(ref _urlWidget1, value); }
        }


        private UrlWebViewSource _urlWidget2;
        public UrlWebViewSource UrlWidget2
        {
            get { return _urlWidget2; }
            set { SetProperty(ref _urlWidget2, value); }
        }


        //VISIBLEWIDGET CHANGE
        private bool _visibleWidget1;
        /// <summary>
        /// Visibility of widget 2's inline web view. WidgetTapped1 decides it.
        /// </summary>
        public bool VisibleWidget1
        {
            get { return _visibleWidget1; }
            set { SetProperty(ref _visibleWidget1, value); }
        }


        //VISIBLEWIDGET CHANGE
        private bool _visibleWidget2;
        public bool VisibleWidget2
        {
            get { return _visibleWidget2; }
            set { SetProperty(ref _visibleWidget2, value); }
        }

        /// <summary>
        /// SelectedProduct() reads ProductSelected.IDPremio, so the page must set this before
        /// OnTappedProductCommand runs.
        /// </summary>
        public CatalogAwards ProductSelected { get; set; }


        /// <summary>
        /// Static reference to the most recently constructed instance, assigned first thing in the
        /// constructor. Building a second view model repoints it.
        /// </summary>
        public static MainPageViewModel Instance;

        public void Actulizarvista(bool Update)
        {
			
        }


        bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // RaiseIsActiveChanged is passed as the change callback, so IsActiveChanged is
                // raised through it when IsActive is assigned.
                SetProperty(ref _isActive, value, RaiseIsActiveChanged);
            }
        }

        readonly IDialogService _dialogService;
        readonly INavigationService _navigationService;



        public event EventHandler IsActiveChanged;

        /// <summary>
        /// WidgetTapped0 fills it from the TextoWidget of widget 1's first entry, not from its
        /// Titulo.
        /// </summary>
        public  string WidgetTitle0 { get { return _widgetTitle0; }
            set { SetProperty(ref _widgetTitle0, value); }
        }
        /// <summary>
        /// Inicializar first fills it with widget 1's first Titulo. WidgetTapped1, which runs when
        /// widget 2's first entry is inline, then overwrites it with widget 2's TextoWidget.
        /// </summary>
        public string WidgetTitle1 { get { return _widgetTitle1; }
            set { SetProperty(ref _widgetTitle1, value); }
        }
        public string WidgetDescripcion1 { get { return _widgetDescripcion1; }
            set { SetProperty(ref _widgetDescripcion1, value); }
        }
        public string WidgetTitle2 { get { return _widgetTitle2; }
            set { SetProperty(ref _widgetTitle2, value); }
        }
        public string WidgetDescripcion2 { get { return _widgetDescripcion2; }
            set { SetProperty(ref _widgetDescripcion2, value); }
        }

        /// <summary>
        /// Text of menu 916, set by GetTotalNotifications. It is null when the program has no menu
        /// 916.
        /// </summary>
        public string NamebtnNoticias { get { return _NamebtnNoticias; }
            set { SetProperty(ref _NamebtnNoticias, value);
            }

        }

        /// <summary>
        /// Image of the inline widget. WidgetTapped0 and WidgetTapped1 fill WidgetImg0 and
        /// WidgetImg1 from the Imagen of the first entry.
        /// </summary>
        public string WidgetImg0 { get { return _widgetImg0; }
            set { SetProperty(ref _widgetImg0, value); }
        }
        public string WidgetImg1 { get { return _widgetImg1; }
            set { SetProperty(ref _widgetImg1, value); }
        }
        public string WidgetImg2 { get { return _widgetImg2; }
            set { SetProperty(ref _widgetImg2, value); }
        }
        private string _widgetTitle0;
        private string _widgetTitle1;
        private string _widgetDescripcion1;
        private string _widgetTitle2;
        private string _widgetDescripcion2;

        private string _widgetImg0;
        private string _widgetImg1;
        private string _widgetImg2;

        private int _bannerPosicion;

        /// <summary>
        /// Appended as Latitud and Longitud to the URLs of the inline widget web views.
        /// SelectedNewsWidget puts a literal 0 in both instead.
        /// </summary>
        private double latitude;
        private double longitude;

        /// <summary>
        /// One index shared by the four rotators. Each compares it against its own list's count.
        /// With news of 3 items and a widget carousel of 5, the two timers advance and reset the
        /// same value, so neither list steps strictly in its own order.
        /// </summary>
        public int BannerPosicion { get { return _bannerPosicion; }
            set { SetProperty(ref _bannerPosicion, value); }
        }
        private string _NamebtnNoticias;
        private string _nameUser;

        /// <summary>
        /// WidgetCarousel, Widget1 and Widget2 are null until Inicializar filters the widget
        /// response into them. WidgetTapped0 and WidgetTapped1 index their first element.
        /// </summary>
        public List<Models.Widget> WidgetCarousel { private set; get; }

        public List<Models.Widget> Widget1 { private set; get; }
        public List<Models.Widget> Widget2 { private set; get; }


        /// <summary>
        /// Initial styles match the "available" view. They are read from the application resources
        /// when the object is built, so those keys must already exist there then.
        /// </summary>
        private Style _EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesFill"];

        /// <summary>
        /// Color estilo para Button
        /// </summary>
        public Style EstiloButtonDisponible
        {
            get => _EstiloButtonDisponible;
            set => SetProperty(ref _EstiloButtonDisponible, value);
        }


        /// <summary>
        /// OnBlueTapped and OnRedTapped swap each Fill and Empty pair of these four styles to mark
        /// which points view is selected.
        /// </summary>
        private Style _EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerEmpty"];

        /// <summary>
        /// Color estilo para Button
        /// </summary>
        public Style EstiloButtonAVencer
        {
            get => _EstiloButtonAVencer;
            set => SetProperty(ref _EstiloButtonAVencer, value);
        }

        private Style _EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesFill"];

        /// <summary>
        /// Color estilo para Label
        /// </summary>
        public Style EstiloLabelDisponible
        {
            get => _EstiloLabelDisponible;
            set => SetProperty(ref _EstiloLabelDisponible, value);
        }
        private Style _EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerEmpty"];

        /// <summary>
        /// Color estilo para Label
        /// </summary>
        public Style EstiloLabelAVencer
        {
            get => _EstiloLabelAVencer;
            set => SetProperty(ref _EstiloLabelAVencer, value);
        }


        /// <summary>
        /// First word of the user's name. CargarInfoPuntos sets it, and the lblSaludo greeting
        /// reads it.
        /// </summary>
        public string NameUser { get { return _nameUser; }
            set { SetProperty(ref _nameUser, value); }
        }

        private ObservableCollection<MenusAcceso> _ListMenu;
        /// <summary>
        /// The entries shown in the service menu grid. GetTotalNotifications rebuilds it on every
        /// call, and SelectedMenu looks up menu text in it.
        /// </summary>
        public ObservableCollection<MenusAcceso> ListMenu
        {
            get { return _ListMenu; }
            set { SetProperty(ref _ListMenu, value); }
        }

        private bool _VisibleMenu;
        /// <summary>
        /// Set to true once the widget blocks of Inicializar have run.
        /// </summary>
        public bool VisibleMenu
        {
            get { return _VisibleMenu; }
            set
            {
                SetProperty(ref _VisibleMenu, value);
            }
        }

        /// <summary>
        /// Static, so a link captured before this page exists is still seen by the constructor. It
        /// is cleared by GoToPopUpWebViewDynamicLink or by the redirection step at the end of
        /// Inicializar.
        /// </summary>
        public static string UrlLinkWebViewApp { get; set; } = null;
        /// <summary>
        /// While true, the constructor does not open the pending link in the web-view popup.
        /// </summary>
        public static bool FlagOpenDynamicLink { get; set; } = false;
        public DelegateCommand ContinueCatalog { get; set; }

        /// <summary>
        /// Outside the logged-in branch only the colours, two commands, the analytics user fields,
        /// the services and the notification count are set up. Any exception ends in the generic
        /// error dialog and is sent to Crashes.
        /// </summary>
        public MainPageViewModel(INavigationService navigationService, IDialogService dialogService, IDialogService PopUpService)
        {
            try
            {
                // Set first so the static reference points at this object even when a later line
                // throws.
                Instance = this; 

                // Programs 41 and 12 get primary-coloured option buttons with white text; every
                // other program gets white buttons with black text.
                ButtonOptionsColor = Constants.IdProgram == 41 || Constants.IdProgram == 12 ? (Color)Application.Current.Resources["PrimaryColor"] : (Color)Application.Current.Resources["TextColorWhite"];
                ButtonOptionsTextColor = Constants.IdProgram == 41 || Constants.IdProgram == 12 ? (Color)Application.Current.Resources["TextColorWhite"] : (Color)Application.Current.Resources["LetraNegra"];

                // ContinueCatalog and RedirigirBtnWhatsappCommand are created before the login
                // check, so they exist on every path through the constructor.
                ContinueCatalog = new DelegateCommand(RedirectToCatalogCategory);

                RedirigirBtnWhatsappCommand = new DelegateCommand(RedirectToWhatsapp);

                // Reads App.CurrentUserAccount.User. A missing user account makes this throw into
                // the catch below, before the services are stored.
                NorleTro.Services.GasCall.Track_UserId(App.CurrentUserAccount.User.Id.ToString());
                NorleTro.Services.GasCall.Track_UserName(App.CurrentUserAccount.Username);

                _navigationService = navigationService;
                _dialogService = dialogService;
                _PopUpService = PopUpService;

                // Refreshes the badge text from App.CurrentNotifications as it stands now.
                UpdateCountNotification();

                if (App.IsLoggedIn)
                {
                    // Loading is skipped only when IsUpdatedLastVersion and
                    // IsVisibleActualizarVersionApp are both true.
                    if (!App.IsUpdatedLastVersion || !App.CurrentProgram.IsVisibleActualizarVersionApp)
                    {
                        //Si el compartir se envía con redirección, se configura la bandera en true
                        redireccion = (UrlLinkWebViewApp?.ToLower().Contains("?redireccion=") ?? true) || (UrlLinkWebViewApp?.ToLower().Contains("&redireccion=") ?? true);

                        // This is a case-sensitive match, unlike the lower-cased `redireccion`
                        // check above. A null link counts as "no popup".
                        bool flagEsUrlConPopup = UrlLinkWebViewApp?.Contains("noshowpopup=true") ?? true;

                        // The shared link opens in a web-view popup only when it carries no
                        // redirection parameter and does not ask to suppress the popup. Links that
                        // carry a redirection are handled at the end of Inicializar instead.
                        if (!FlagOpenDynamicLink && !redireccion && !flagEsUrlConPopup)
                        {
                            GoToPopUpWebViewDynamicLink(UrlLinkWebViewApp);
                        }

                        // Every list starts empty so the page binds to blank collections while the
                        // asynchronous load is running. The user account's orders and transactions
                        // are emptied too.
                        ProductList = new List<CatalogAwards>();
                        SliderImages = new ObservableCollection<Noticia>();
                        App.CurrentUserAccount.Orders = new List<AccountOrders>();
                        App.CurrentUserAccount.Transactions = new List<AccountTransactions>();
                        SliderProdutcs = new ObservableRangeCollection<CatalogAwards>();
                        SliderProdutcs10 = new ObservableRangeCollection<CatalogAwards>();
                        SliderProdutcs20 = new ObservableRangeCollection<CatalogAwards>();

                        // This call is not awaited, so the constructor returns while loading is
                        // still in progress. Exceptions inside it are handled by its own catch.
                        Inicializar();
                        // Runs once Inicializar has yielded at its first await. The chart stays
                        // hidden until OnBlueTapped or OnRedTapped shows it.
                        IsVisibleGrafica = false;
                        

                        //NAVIGATION COMAND PARA OPCIONES EN EL MENU
                        NavigateToCartCommand = new DelegateCommand(NavigateToCart);
                        NavigateToAccountCommand = new DelegateCommand(NavigateToAccount);
                        NavigateToCatalogoCommand = new DelegateCommand(NavigateToCategories);
                        OnTappedDetailProductCommand = new DelegateCommand(DetailProduct);
                        NavigateTransactionsCommand = new DelegateCommand(NavigateTransactions);
                        ItemTappedCommand = new DelegateCommand(OnItemTapped);


                        OnTappedProductCommand = new DelegateCommand(SelectedProduct);
                        OnTappedProductCommand = new DelegateCommand(SelectedProduct);
                        OnTappedProductCommand = new DelegateCommand(SelectedProduct);


                        OnTappedBlueCommand = new DelegateCommand(OnBlueTapped);
                        OnTappedRedCommand = new DelegateCommand(OnRedTapped);


                        ViewSummaryPointCommand = new DelegateCommand(ViewSummaryPoint);
                        VerMas2Command = new DelegateCommand(VerMas2Tapped);
                        Widget0Command = new DelegateCommand(WidgetTapped0);
                        btnMAS = new DelegateCommand(PopUpMoreItems);
                        viewNews = new DelegateCommand(ViewMoreNews);
                        viewNewsWidgets = new DelegateCommand(ViewMoreNewsWidgets);
                        WelcomKitCommand = new DelegateCommand(GoWelcomeKit);
                        RedimirCommand = new DelegateCommand(GoToRedimirPuntos);
                        IrmisionesCommand = new DelegateCommand(GoToMisions);
                        OnTappedPuntosDinero = new DelegateCommand(ViewChangePointsForMoney);

                        // The continuation is not awaited. The lines below read whatever
                        // App.CurrentProgram holds at this moment, not the freshly fetched
                        // program.
                        DataAccess.DataAccess.GetProgramAsync().ContinueWith(arg =>
                        {
                            Program ParameterApp = arg.Result;
                            App.CurrentProgram = ParameterApp;
                            return ParameterApp;
                        });
                        // Copied from App.CurrentAccount, so the current account must already be
                        // loaded when the logged-in branch runs.
                        TipoPuntos = App.CurrentAccount.TipoPunto;

                        VisibleBuscador = App.CurrentProgram.MostrarBuscador;
                        visibleMostrarArticulosParaTi = App.CurrentProgram.MostrarArticulosParaTi;
                    }
                }
            }
            catch (Exception ex)
            {
                // The loading popup is hidden first, so the error dialog is not left behind it.
                App.Instance.HidePopup();
                var parametersError = new DialogParameters();
                parametersError.Add("Message", ex.Message);
                parametersError.Add("Button", "Aceptar");
                parametersError.Add("SVGImage", "SVGError.svg");
                // The parameter, not the field: a throw on the first lines comes before the field is set.
                PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersError);

                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Builds a WhatsApp deep link with the +57 country prefix. Only spaces in the message are
        /// encoded, as %20; other characters are passed as they are. An empty or blank message
        /// leaves out the text parameter.
        /// </summary>
        private void RedirectToWhatsapp()
        {
            var url = $"whatsapp://send?phone=+57{NumeroBtnWhatsapp}";
            var msjEncode = MensajeBtnWhatsapp?.Replace(" ", "%20");
            if (!string.IsNullOrWhiteSpace(MensajeBtnWhatsapp))
            {
                url += $"&text={msjEncode}";
            }

            Device.OpenUri(new Uri(url));
        }

        /// <summary>
        /// Counts notifications whose stateId is not 9. Above 99 the badge shows "+99"; with no
        /// data it shows "0".
        /// </summary>
        public void UpdateCountNotification()
        {
            NotificationsCount = App.CurrentNotifications == null || App.CurrentNotifications.Data == null ? "0" : (App.CurrentNotifications.Data.Where(t => (t.stateId != 9)).Count() > 99 ? "+99" : App.CurrentNotifications.Data.Where(t => (t.stateId != 9)).Count().ToString());
        }

        /// <summary>
        /// Refreshes the badge on menu 920, rebuilds the home service menu, and sizes the grid that
        /// holds it.
        /// </summary>
        public void GetTotalNotifications()
        {
            try
            {
                UpdateCountNotification();
                // Stops at the first entry with IDMenu 920. If the program has no such menu, no
                // badge is updated and the grid is still rebuilt below.
                for (int i = 0; i < App.CurrentProgram.MenusAcceso.Count; i++)
                {
                    if (App.CurrentProgram.MenusAcceso[i].IDMenu == 920)
                    {
                        App.CurrentProgram.MenusAcceso[i].esVisibleConteoTestigo = NotificationsCount == "0" ? false : true;
                        // The badge circle widens with the text length: "7" gets 35, "42" gets 45,
                        // "+99" gets 55.
                        App.CurrentProgram.MenusAcceso[i].LongitudCirculoTestigo = (NotificationsCount.Length == 1) ? 35 : ((NotificationsCount.Length == 2) ? 45 : 55);
                        App.CurrentProgram.MenusAcceso[i].ConteoTestigo = NotificationsCount;
                        break;
                    }
                }
                // A new collection is assigned on each call, so the binding is replaced rather
                // than edited in place.
                ListMenu = new ObservableCollection<MenusAcceso>();
                ListMenu.Clear();
                // Menus 913–917 never appear in the home grid. Of those, 916 controls the news
                // section below.
                List<MenusAcceso> ListMenu1 = App.CurrentProgram.MenusAcceso.Where(p => p.PermiteAcceso == (true) & p.IDMenu != 913 & p.IDMenu != 914
                                                              & p.IDMenu != 915 & p.IDMenu != 917 & p.IDMenu != 916 ).ToList();

                // When the program's menus do not include 916, the news section is hidden.
                if (!(App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu == 916).FirstOrDefault()?.PermiteAcceso ?? false))
                {
                    Noticias = false;
                }
                else
                {
                    Noticias = true;
                }
                // Null when the program has no menu 916.
                NamebtnNoticias = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu == 916).FirstOrDefault()?.MenuTexto;

                if (ListMenu1 != null && ListMenu1.Count > 0)
                {
                    // Up to 8 entries are shown in full. With 9 or more, only the first 7 are
                    // shown and menuVisible turns on the extra "more" button, so the grid stays at
                    // 8 slots.
                    if (ListMenu1.Count() <= 8)
                    {
                        foreach (var item in ListMenu1)
                        {
                           
                                ListMenu.Add(item);
                           
                        }
                        menuVisible = false;
                    }
                    else
                    {
                        foreach (var item in ListMenu1.Take(7))
                        {
                            ListMenu.Add(item);
                        }
                        menuVisible = true;
                    }
                }

                // More than 4 entries take two rows, plus 10 units of spacing. For example, a row
                // height of 80 gives a grid height of 170.
                if (ListMenu.Count > 4)
                {
                    HeightGridMenu = (AppScreen.HeightItemsGridMenu) * 2 + 10 ;

                }
                else
                {
                    HeightGridMenu = AppScreen.HeightItemsGridMenu;
                }

            }
            catch (Exception ex)
            {

                // Errors are only written to debug output, so the menu can be left partly built
                // after a failure.
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Fetches the notifications on a worker thread and returns the same capped count text as
        /// UpdateCountNotification. Unlike that method, it does not guard against null data.
        /// </summary>
        public async Task<string> GetNotificationsCount()
        {
            // Task.Run moves the fetch off the calling thread. App.CurrentNotifications is
            // replaced as a side effect, and only the capped count text is returned.
            return await Task.Run(async () =>
            {
                App.CurrentNotifications = await DataAccess.DataAccess.GetNotificaciones(App.CurrentAccount.IDCuenta, App.CurrentProgram.IdPrograma);               
                return (App.CurrentNotifications.Data.Where(t => t.stateId != 9).Count() > 99 ? "+99" : App.CurrentNotifications.Data.Where(t => t.stateId != 9).Count().ToString());
            });
        }


        /// <summary>
        /// Shows the shared link in a popup that cannot be dismissed by tapping the background. The
        /// link is cleared even if pushing the popup fails, so it is offered only once.
        /// </summary>
        public async void GoToPopUpWebViewDynamicLink(string urldynamicLink)
        {
            // A null link does nothing and leaves UrlLinkWebViewApp as it is.
            if (urldynamicLink != null)
            {
                try
                {
                    PopUp_WebView popUp_WebView = new PopUp_WebView(urldynamicLink)
                    {
                        CloseWhenBackgroundIsClicked = false,
                    };
                    await PopupNavigation.Instance.PushAsync(popUp_WebView, true);
                }
                catch (Exception)
                {   
                }
                
                UrlLinkWebViewApp = null;
            }
                   
        }

        async void GoToRedimirPuntos()
        {
            // The analytics event goes out before navigation, so it is sent even if navigation
            // fails.
            NorleTro.Services.GasCall.Track_Event("select_content", new Dictionary<string, string> { { "kParameterContentType", "" }, { "ParameterTarget", "home" }, { "ParameterLocation", "cabecera" }, { "ParameterType", "btn" }, { "ParameterText", "redimirpuntos" }, { "kParameterItemID", "" }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });

            await _navigationService.NavigateAsync("RedimirTusPuntos");
        }


        async void GoToMisions()
        {
            // The title comes from the program's menu 918, which may not be in the visible home menu.
            string namePage = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu == 918).FirstOrDefault()?.MenuTexto ?? "Misiones";
            NorleTro.Services.GasCall.Track_Event("select_content", new Dictionary<string, string> { { "kParameterContentType", "" }, { "ParameterTarget", "home" }, { "ParameterLocation", "cabecera" }, { "ParameterType", "btn" }, { "ParameterText", "ganar_mas_puntos" }, { "kParameterItemID", "" }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });
            NavigationParameters parameters = new NavigationParameters { { "TitleMenu", namePage } };
            await _navigationService.NavigateAsync("MissionsPage", parameters);
        }

        void GoWelcomeKit()
        {
            // Navigation is not awaited, and unlike the other header buttons no analytics event is
            // sent.
            _navigationService.NavigateAsync("WelcomeKitPage");
        }



        /// <summary>
        /// Used for the camera-denied dialog. Closing that dialog has no further effect.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        /// <summary>
        /// Used after the location alert: closing the dialog navigates back.
        /// </summary>
        private void CloseDialogCallback1(IDialogResult dialogResult)
        {
            _navigationService.GoBackAsync();
        }
        /// <summary>
        /// Used after the welcome-kit gift dialog: closing it opens the welcome kit page.
        /// </summary>
        private void CloseDialogCallbackWK(IDialogResult dialogResult)
        {
            _navigationService.NavigateAsync("WelcomeKitPage");
        }

        /// <summary>
        /// Public backing fields for the carousel position properties. Writing a field directly
        /// skips the change notification that the property setters raise.
        /// </summary>
        public int _carouselPosition;
        public int _carouselPosition1;
        public int _carouselPosition2;


        /// <summary>
        /// The widget carousel itself is moved through MainPage.NextBannerWidgets, not through this
        /// property.
        /// </summary>
        [Obsolete]
        public int CarouselPositionWidgets
        {
            get
            {
                return _carouselPosition;
            }
            set
            {
                _carouselPosition = value;
                OnPropertyChanged(nameof(CarouselPositionWidgets));
            }
        }


        /// <summary>
        /// Unlike the SetProperty wrappers, these setters raise PropertyChanged even when the value
        /// has not changed.
        /// </summary>
        public int CarouselPositionWidgets1
        {
            get
            {
                return _carouselPosition1;
            }
            set
            {
                _carouselPosition1 = value;
                OnPropertyChanged(nameof(CarouselPositionWidgets1));
            }
        }

        public int CarouselPositionWidgets2
        {
            get
            {
                return _carouselPosition2;
            }
            set
            {
                _carouselPosition2 = value;
                OnPropertyChanged(nameof(CarouselPositionWidgets2));
            }
        }


        /// <summary>
        /// Loads everything on the home screen. The `_procesando` flag keeps the heavy part from
        /// running twice at once. Popups for password change, terms, a pending shared link, data
        /// update and the mandatory update are handled after the loading popup is hidden.
        /// </summary>
        public async Task Inicializar()
        {
            //** INICIO
            try
            {  


                // Default greeting set before loading. Card configuration 326 may replace it.
                lblSaludo = "¡Hola!";
                // The loading popup shown here is hidden after the guarded block, or in the catch.
                App.Instance.ShowPopupLoading(false);
                // Shared by the in-app message handler and the link redirection at the end, which
                // both hand it a redireccion value and a valor string.
                NotificationRedirection _notificationsRedirection = new NotificationRedirection();

                // Push handlers are registered on every run. When a notification is received, the
                // counts are reloaded and the menu badge is refreshed.
                OneSignal.Current.StartInit(DependencyService.Get<IAppParameters>().GetOneSignalKey())
                    .HandleNotificationReceived(async (notification) =>
                    {
                        // Each received push re-fetches the notifications for the current account
                        // and program before the menu badge is rebuilt.
                        App.CurrentNotifications = await DataAccess.DataAccess.GetNotificaciones(App.CurrentAccount.IDCuenta, App.CurrentProgram.IdPrograma);
                        GetTotalNotifications();
                    })
                    .HandleInAppMessageClicked((action) =>
                {
                    if (!string.IsNullOrEmpty(Settings.UserName) && !string.IsNullOrEmpty(action.clickName))
                    {

                        // In-app message clicks are acted on only while a user name is stored. The
                        // click name must be an absolute URI; its "redireccion" query value
                        // selects the target and "valor" is optional.
                        Uri uri = new Uri(action.clickName);
                        if (!string.IsNullOrWhiteSpace(uri.Query))
                        {
                            // Get("redireccion") returns null when the query lacks that key, and
                            // ToLower on it then throws.
                            String redireccion = System.Web.HttpUtility.ParseQueryString(uri.Query).Get("redireccion").ToLower();
                            // Missing valor becomes an empty string. The query is parsed once for
                            // each lookup.
                            String valor = System.Web.HttpUtility.ParseQueryString(uri.Query).Get("valor") != null ? System.Web.HttpUtility.ParseQueryString(uri.Query).Get("valor") : "";

                            // NotificationRedirection works out the destination and navigates
                            // through the given navigation service.
                            _notificationsRedirection.CrearObjetoRedireccion(_navigationService, redireccion, valor);
                        }
                    }
                });

                // Persists Application.Properties before the network calls begin.
                await Application.Current.SavePropertiesAsync();
                // Hidden while loading and restored from the program flag near the end of the
                // guarded block.
                TieneResumenDePuntos = false;
                // Tax configuration used for payments, kept in App.CurrentConfigPayment.
                App.CurrentConfigPayment = await DataAccess.DataAccess.GetConfiguracionImpuestos();
                // Runs before the guarded block, so Noticias is already set when the news slider
                // is requested further down.
                GetTotalNotifications();

                // Blocks a second concurrent load. The flag is reset both at the end of this block
                // and in the catch.
                if (!_procesando)
                {
                    _procesando = true;
                    // Device type codes are 7 for iOS and 4 for every other platform.
                    int tipoequipo = Device.RuntimePlatform == Device.iOS ? 7 : 4;
                    // Reloads the account and queues the greeting and points update on the main
                    // thread before card configuration is read.
                    await TraerInfoUsuarioActualizar(tipoequipo);

                    if (App.CurrentProgram.MostrarWelcomeKit)
                    {
                        DialogParameters parametersMessegeSalir = new DialogParameters();
                        parametersMessegeSalir.Add("Message", "¡Te tenemos un regalito!. Que te beneficia a ti y a tu negocio");
                        parametersMessegeSalir.Add("Button", "Escoger mi regalo");
                        parametersMessegeSalir.Add("SVGImage", "resource://NorleTro.Images.welcomeKitRegalo.svg");
                        // When the dialog closes, CloseDialogCallbackWK navigates to the welcome
                        // kit page.
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersMessegeSalir, CloseDialogCallbackWK);
                        MenuVisibleWK = false;
                    }
                    else
                    {
                        MenuVisibleWK = true;
                    }

                    // Card configuration 326 supplies the labels and visibility for the points
                    // header. Unknown field names are ignored.
                    var lstkey = await NorleTro.DataAccess.DataAccess.GetConfiguracionTarjeta(App.CurrentProgram.IdPrograma, App.CurrentAccount.IDCuenta, 326);
                    // If a field name appears more than once, the later entry overwrites the
                    // earlier one.
                    foreach (var item in lstkey.Propiedades)
                    {
                        switch (item.NombreCampo)
                        {
                            case "lblPuntos":
                                TituloPuntos = item.Label;
                                TituloPuntosVisible = item.Visible;
                                break;
                            case "lblAccion":
                                Accion = item.Label;
                                AccionVisible = item.Visible;
                                break;
                            case "btnGanarPuntos":
                                GanarPuntos = item.Label;
                                GanarPuntosVisible = item.Visible;
                                break;
                            case "btnRedimir":
                                Redimir = item.Label;
                                RedimirVisible = item.Visible;
                                break;
                            case "lblHomeMenu":
                                lblHomeMenu = item.Label;
                                break;
                            case "lblHomeBeneficio":
                                lblHomeBenfecio = item.Label;
                                break;
                            case "lblSaludo":
                                // The greeting appends NameUser as it stands at this point. This
                                // may still be empty until CargarInfoPuntos sets it.
                                lblSaludo = item.Label + " " + NameUser;
                                break;
                        }
                    }

                    //APIs para obtener información del widget que enlaza a WhatsApp
                    var parametrics = await DataAccess.DataAccess.GetParametricMenu(17);
                    // Parametric menu 17 holds the WhatsApp button as the submenu with ObjectType
                    // "5". If it is absent, the button keeps its defaults.
                    var btnWp = parametrics != null ?
                        parametrics.SubMenuSeccion.SubMenus.FirstOrDefault(x => x.ObjectType == "5") : null;

                    if (btnWp != null)
                    {
                        IsVisibleBtnWhatsapp = btnWp.PermiteAcceso;
                        IconWhatsapp = btnWp.Icon;
                        NumeroBtnWhatsapp = btnWp.URLRedirection;
                        MensajeBtnWhatsapp = btnWp.Message;
                    }

                    // The cluster id is copied again right before the featured request, which
                    // reads it from Settings.
                    Settings.idCluster = App.CurrentAccount.IDCluster;

                    var catalogototal = await DataAccess.DataAccess.GetDestacados(new Models.Custom.GetCatalogoPremios
                    {
                        IDCuenta = Settings.IdCuenta,
                        idCluster = Settings.idCluster,
                    });

                    // The three groups must not be null. Copying a null group into a new list
                    // throws, and the load ends in the catch.
                    productosDestacados = catalogototal;

                    // Each featured group is deduplicated before it is bound. The three groups
                    // feed the featured, "for you" and "see more" lists.
                    SliderProdutcs = new ObservableRangeCollection<CatalogAwards>(QuitarProductosRepetidos(productosDestacados.DestacadosGrupo1));
                    SliderProdutcs10 = new ObservableRangeCollection<CatalogAwards>(QuitarProductosRepetidos(productosDestacados.DestacadosGrupo2));
                    SliderProdutcs20 = new ObservableRangeCollection<CatalogAwards>(QuitarProductosRepetidos(productosDestacados.DestacadosGrupo3));

                    // Must run after the three groups are assigned, because it reads their counts.
                    ModuloDestacados();
                    // Clears any widgets left from an earlier run before the new response is
                    // filtered. ObservableRangeCollection derives from ObservableCollection, so
                    // these assignments fit the property types.
                    SliderImagesWidgets = new ObservableRangeCollection<Models.Widget>();
                    SliderImagesWidget1 = new ObservableRangeCollection<Models.Widget>();
                    SliderImagesWidget2 = new ObservableRangeCollection<Models.Widget>();

                    if (Noticias)
                    {
                        // When news is disabled, SliderImages keeps whatever it held before, which
                        // is empty after the constructor.
                        SliderImages = await DataAccess.DataAccess.NoticiasPost(Settings.IdCuenta);
                    }

                    // One request returns every widget. The message types below split it into the
                    // three blocks.
                    var widget = await DataAccess.DataAccess.WidgetsPost(Settings.IdCuenta);

                    // Message type 33 is the main widget carousel, 26 is widget 1, and 27 is
                    // widget 2.
                    WidgetCarousel = widget.Where(x => x.IdTipoMensaje == 33).ToList();
                    Widget1 = widget.Where(x => x.IdTipoMensaje == 26).ToList();
                    Widget2 = widget.Where(x => x.IdTipoMensaje == 27).ToList();

                    // IsVisibleCarousel is overwritten by each widget block below, so its final
                    // value reflects the last non-empty widget list.
                    IsVisibleCarousel = SliderImages != null && SliderImages.Any();
                    if (IsVisibleCarousel == true)
                    {                 
                        // Returning true keeps this timer repeating every 10 seconds for the life
                        // of the app. Each run of Inicializar adds another one.
                        Device.StartTimer(TimeSpan.FromSeconds(10), () =>
                        {
                            NextBanner();
                            return true;
                        });
                    }


                    if (WidgetCarousel.Count > 0)
                    {
                        SliderImagesWidgets = new ObservableCollection<Models.Widget>(WidgetCarousel);

                        IsVisibleCarousel = SliderImagesWidgets != null && SliderImagesWidgets.Any();
                        if (IsVisibleCarousel == true)
                        {
                            // The widget carousel advances every 60 seconds. It shares
                            // BannerPosicion with the news banner.
                            Device.StartTimer(TimeSpan.FromSeconds(60), () =>
                            {
                                NextBannerWidgets();
                                return true;
                            });
                        }

                    }
                    else
                    {
                        // With no main-carousel widgets, the page hides that block through
                        // MainPage.Instance.
                        MainPage.Instance.OcultarWidget();
                    }

                    if (Widget1.Count > 0)
                    {
                        SliderImagesWidget1 = new ObservableCollection<Models.Widget>(Widget1);

                        // FirstOrDefault is safe here because the block runs only when the list is
                        // non-empty.
                        WidgetTitle1 = SliderImagesWidget1.FirstOrDefault().Titulo;
                        WidgetDescripcion1 = SliderImagesWidget1.FirstOrDefault().TextoWidget;

                        IsVisibleCarousel = SliderImagesWidget1 != null && SliderImagesWidget1.Any();
                        if (IsVisibleCarousel == true)
                        {
                            // A zero-delay timer that returns false runs exactly once, on the UI
                            // loop.
                            Device.StartTimer(TimeSpan.FromSeconds(0), () =>
                            {
                                NextBannerWidget1();
                                return false;
                            });
                        }
                        // A widget of type 1 as the first entry is rendered inline as a web view
                        // instead of as a slider.
                        if (Widget1[0].IDTipoWidget == 1)
                        {
                            // WidgetTapped0 contains no await, so it finishes before the next line
                            // runs.
                            WidgetTapped0();

                        }

                    }
                    else
                    {
                        // With no widget-1 entries, the page hides that section.
                        MainPage.Instance.OcultarWidget1();
                    }

                    if (Widget2.Count > 0)
                    {

                        SliderImagesWidget2 = new ObservableCollection<Models.Widget>(Widget2);

                        WidgetTitle2 = SliderImagesWidget2.FirstOrDefault().Titulo;
                        WidgetDescripcion2 = SliderImagesWidget2.FirstOrDefault().TextoWidget;

                        IsVisibleCarousel = SliderImagesWidget2 != null && SliderImagesWidget2.Any();
                        if (IsVisibleCarousel == true)
                        {
                            Device.StartTimer(TimeSpan.FromSeconds(0), () =>
                            {
                                NextBannerWidget2();
                                return false;
                            });
                        }
                        // Same as widget 1: a first entry of type 1 in widget 2 is shown inline.
                        if (Widget2[0].IDTipoWidget == 1)
                        {
                            WidgetTapped1();

                        }

                    }
                    else
                    {
                        MainPage.Instance.OcultarWidget2();
                    }
                    
                    VisibleMenu = true;
                    FlechaSubir = false;
                    
                    // On the first load this only arms tempBool. Later runs toggle the carousel
                    // layout.
                    await LoadCarousel();

                    // The push token is registered only when a OneSignal key is configured. The
                    // external user id is the account id.
                    if (!string.IsNullOrEmpty(DependencyService.Get<IAppParameters>().GetOneSignalKey()))
                    {
                        OneSignal.Current.SetExternalUserId(Settings.IdCuenta.ToString());
                        // IdsAvailable receives the OneSignal user id and registers it as the push
                        // token.
                        OneSignal.Current.IdsAvailable(IdsAvailable);
                    }
                    // Start page 1 shows the points summary. Any other value shows the full
                    // featured catalog instead.
                    if (App.CurrentProgram.AppIdPaginaInicial == 1)
                    {
                        // CargarInfoPuntos also runs from TraerInfoUsuarioActualizar, so the
                        // points view is computed twice on this path.
                        CargarInfoPuntos();
                    }
                    else
                    {
                        TitleSubSection = "Productos destacados";
                        ShowCatalog = true;
                        ShowProfile = false;
                        // Catalog 99999 with all categories and points from 0 to 9,999,999 asks
                        // for every award.
                        var catalog = await DataAccess.DataAccess.GetPermiosValeFiel(new GetCatalogoPremios
                        {
                            IDTipoCatalogo = -1,
                            SeleccionarTodos = true,
                            IDCategoria = -1,
                            RegInicial = 0,
                            PuntosDesde = 0,
                            PuntosHasta = 9999999,
                            Nombre = "",
                            IDOrdenamientoNuevo = 0,
                            IDIdioma = Constants.IdIdioma,
                            IDPersona = Settings.IdPersonaAutenticada,
                            IDCuenta = Settings.IdCuenta,
                            IDCatalogo = 99999,
                            IDPersonaUsuario = Settings.IdPersonaAutenticada,
                            PermitePtosVariables = false,
                            PermiteAlianzas = false
                        });
                        ProductList = catalog;
                        // The deduplicated list replaces the raw one, so ProductList raises a
                        // change twice.
                        ProductList = QuitarProductosRepetidos(ProductList);
                    }
                    // The guard is released here. The steps after it run outside the guard.
                    _procesando = false;
                    // Resets the "see more" state. LoadVerMas may turn parts of it back on.
                    VerMas = false;
                    VerMas2 = false;
                    VerMasVisible2 = false;
                    HabilitarCanjePtsXDinero = App.CurrentProgram.HabilitarCanjePtsXDinero;
                    TieneResumenDePuntos = App.CurrentProgram.TieneResumenDePuntos;
                    // Must run after the sliders are filled, because it sizes the lists from
                    // SliderProdutcs10.
                    await LoadVerMas();

                    // A notification that launched the app is acted on only once the home data is
                    // loaded.
                    if (App.NotificationData != null)
                    {
                        RedirectNotification();
                    }
                }

                // Runs whether or not the guarded block ran, so the cart badge is refreshed on
                // every call.
                ActualizacionBadge();

                App.Instance.HidePopup();


                if (App.CurrentProgram.RequiereActualizarClave) //Si el programa requiere actualizar la clave.
                {
                    // The popup cannot be dismissed by a background tap. When terms also need
                    // accepting, their popup is pushed after this one and sits on top.
                    await PopupNavigation.PushAsync(new PopUp_RequiereActualizarClave(CaseEnums.InvokerPopUp_TerminosContrasenia.Main, _PopUpService)
                    {
                        CloseWhenBackgroundIsClicked = false,
                    }, true);
                }
                if (App.CurrentProgram.ActualizarTyC) //Si el programa requiere mostrar los términos y condiciones.
                {
                    await PopupNavigation.PushAsync(new PopUpAceptacionTerminosYcondiciones(App.CurrentProgram.UrlCondicionesProgramaApp,
                        CaseEnums.InvokerPopUp_TerminosContrasenia.Main)
                    {
                        CloseWhenBackgroundIsClicked = true,
                    }, true);

                }
                else
                {
                    App.Instance.HidePopup();
                }

                // Shared links that carry a redirection are routed here, after the startup popups,
                // instead of being opened in the web-view popup. The link is cleared before
                // navigating.
                if(UrlLinkWebViewApp != null && redireccion)
                {
                    Uri uri = new Uri(UrlLinkWebViewApp);
                    // Inside this block the local string named redireccion hides the boolean
                    // property of the same name.
                    String redireccion = System.Web.HttpUtility.ParseQueryString(uri.Query).Get("redireccion").ToLower();
                    String valor = System.Web.HttpUtility.ParseQueryString(uri.Query).Get("valor") != null ? System.Web.HttpUtility.ParseQueryString(uri.Query).Get("valor") : "";
                    UrlLinkWebViewApp = null;
                    _notificationsRedirection.CrearObjetoRedireccion(_navigationService, redireccion, valor);
                }
                if (App.CurrentProgram.IDActualizarDatos) //REDIRECCIÓN A ACTUALIZAR DATOS
                {
                    App.Instance.HidePopup();
                    // Not awaited, so the mandatory-update check below runs straight away.
                    _navigationService.NavigateAsync("EditUserData");
                }

                if (App.IsUpdatedLastVersion && App.IsShowUpdatedLastVersion) //mostrar modal de actualización obligatoria
                {
                    // Shown only when the app is flagged as outdated and the prompt is enabled.
                    MostrarPopupActualizarVersion();
                }




            }//TRY-CATCH ***
            catch (Exception ex)
            {
                ex.StackTrace.ToString();
                // Released so a later call can try loading again.
                _procesando = false;
                App.Instance.HidePopup();
                DialogParameters parametersMessegeSalir = new DialogParameters();
                parametersMessegeSalir.Add("Message", ex.Message);
                parametersMessegeSalir.Add("Button", "Aceptar");
                parametersMessegeSalir.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersMessegeSalir);
                Crashes.TrackError(ex);
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// The first call only arms the flag. Later calls switch VerticalOptionsC to Fill and, 5 ms
        /// later, back to FillAndExpand, which raises two layout changes on the carousel.
        /// </summary>
        public async Task LoadCarousel()
        {
            if (tempBool)
            {
                VerticalOptionsC = LayoutOptions.Fill;
                await Task.Delay(5);
                VerticalOptionsC = LayoutOptions.FillAndExpand;
            }
            else
            {
                tempBool = true;
            }
        }

        /// <summary>
        /// Loads the user account again on each call. The greeting and points UI are then
        /// updated on the main thread.
        /// </summary>
        public async Task TraerInfoUsuarioActualizar(int idTipoEquipo)
        {
            // App.CurrentUserAccount is replaced on every call. The account loaded earlier is not
            // kept.
            App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);

            // Reads App.CurrentAccount rather than the user account just fetched, so both must
            // already be set.
            Settings.idCluster = App.CurrentAccount.IDCluster;

            // UI updates are marshalled to the main thread. CargarInfoPuntos runs there even when
            // the account came back null.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (App.CurrentUserAccount != null)
                {
                    // Only the first word of the user's name is shown. An empty name yields "Hola
                    // ".
                    ShorName = "Hola " + App.CurrentUserAccount.User.Name.Split(' ')[0];
                    TitleSaludo = App.CurrentAccount.TituloReconocimiento;
                    DescripcionSaludo = App.CurrentAccount.Reconocimiento;
                    UrlSaludo = App.CurrentAccount.ImagenReconocimiento;
                }
                CargarInfoPuntos();
            });
        }

        /// <summary>
        /// Chooses which points view is highlighted. With a balance, the available points are
        /// shown. With a zero balance but points expiring, the expiring view is shown. With no
        /// expiring points, the available column takes the full width. With neither, the chart is
        /// hidden.
        /// </summary>
        private void CargarInfoPuntos()
        {
            // Example: a balance of 0 with 150 expiring first selects the available view, then the
            // zero balance switches to the expiring view showing 150. A balance of 500 with 0
            // expiring stays on available and widens that column to 100:0.
            try
            {
                ShowCatalog = false;
                ShowProfile = true;
                // The point type is lower-cased into the chart title.
                TituloGrafica = "Resumen de mis " + App.TipoPunto.ToLower();

                // Only the first expiry entry is used. An empty list gives a default entry, which
                // has zero expiring points.
                PuntosVencimiento = App.CurrentAccount.lstPuntosVencimiento.Any() ? App.CurrentAccount.lstPuntosVencimiento.FirstOrDefault() : new PuntosVencimiento();
                // The balance is truncated to an integer and formatted with group separators in
                // the current culture. For example, 12345.9 becomes "12,345".
                Puntos = ((int)App.CurrentAccount.SaldoPuntos).ToString("N0");
                NameUser = App.CurrentUserAccount.User.Name.Split(' ')[0];

                if (App.CurrentAccount.SaldoPuntos > 0 || PuntosVencimiento.PuntosVencen > 0)
                {
                    IsPuntosDisponibles = true;
                    OnBlueTapped();

                    if (App.CurrentAccount.SaldoPuntos == 0)
                    {
                        IsPuntosDisponibles = false;
                        OnRedTapped();
                    }

                    if (PuntosVencimiento.PuntosVencen == 0)
                    {
                        PuntosDisponiblesColumn = new GridLength(100, GridUnitType.Star);
                        PuntosVencerColumn = new GridLength(0);
                        IsOnlyDisponible = false;
                    }
                }
                else
                {
                    IsVisibleGrafica = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Opens the points-for-money page. No analytics event is sent, and failures go only to
        /// Crashes.
        /// </summary>
        private async void ViewChangePointsForMoney()
        {
            try
            {
                await _navigationService.NavigateAsync("ChangePointsForMoney");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Called by the page with the tapped news item. Titulo must be non-null because ToString
        /// is called on it; otherwise the catch logs the error and nothing navigates.
        /// </summary>
        public async void SelectedNews(Noticia idNoticia)
        {
            try
            {
                NavigationParameters parameters = new NavigationParameters
                {
                    { "NewsItemSelected", idNoticia }
                };

                NorleTro.Services.GasCall.Track_Event("select_content", new Dictionary<string, string> { { "kParameterContentType", Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Noticias) }, { "ParameterTarget", "home" }, { "ParameterLocation", "noticias" }, { "ParameterType", "btn" }, { "ParameterText", idNoticia.Titulo.ToString() }, { "kParameterItemID", idNoticia.IDNoticia.ToString() }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });
                _navigationService.NavigateAsync("NewsDetailPage", parameters);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                Crashes.TrackError(ex);
            }
        }

        //Widgets Navegacion para mostrar noticias
        public async void SelectedNews2(ObservableCollection<Models.Widget> idWidget)
        {
            try
            {
                NavigationParameters parameters = new NavigationParameters
                {
                    { "NewsItemSelected", idWidget }
                };

                _navigationService.NavigateAsync("NewsPage", parameters);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async void SelectedNewsWidget(Models.Widget idWidget)
        {
            try
            {
                //Redireccion a cada uno de los Widgets               
                //Se permite navegar por varios tipos de Widgets               
                //Widget - IdTipoMensaje  = 33   // Widget Principal
                //Widget 1 - IdTipoMensaje = 26    // Widget1
                //Widget 2 - IdTipoMensaje = 27    // Widget2
                var itemseletedURL = idWidget.URL + $"?IDCuenta={ App.CurrentAccount.IDCuenta}&IDPersona={ App.CurrentAccount.IDPersona}&IDPrograma={ App.CurrentProgram.IdPrograma}&" +
                                                                    $"id_despliegue=home_principal&Latitud={0}&Longitud={0}&idSession={Settings.SessionId}";

                // Tagged before opening, so the event is sent even when opening the page fails.
                TagWidgets(idWidget);

                NavigationParameters parameters = new NavigationParameters
                {
                    { "NewsItemSelected", idWidget }
                };

                // Widgets of type 2 open an in-app detail page. Every other type opens the URL in
                // the system browser.
                if (idWidget.IDTipoWidget == (byte)2)
                {
                    _navigationService.NavigateAsync("WidgetDetailPage", parameters);
                }
                else
                {
                    await Browser.OpenAsync(itemseletedURL, BrowserLaunchMode.SystemPreferred);
                }
            }
            catch (Exception e)
            {
                // Errors are only written to the console.
                System.Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Builds the select_content event for a tapped widget. TextoWidget and IdMensaje feed the
        /// text and item id.
        /// </summary>
        public void TagWidgets(Models.Widget idWidget)
        {
            // The analytics location is numbered from the carousel: type 33 is "widget1", 26 is
            // "widget2", and anything else is "widget3".
            var location = idWidget.IdTipoMensaje == 33 ? "widget1" : (idWidget.IdTipoMensaje == 26 ? "widget2" : "widget3");

            string event_name = "select_content";
            Dictionary<string, string> parameters = new Dictionary<string, string>
                                {
                                    { "kParameterContentType", Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Widgets) },
                                    { "ParameterTarget", "home" },
                                    { "ParameterLocation", location },
                                    { "ParameterType", enumsAnalytics.TypeContent.btn.ToString() },
                                    { "ParameterText", idWidget.TextoWidget.ToString() },
                                };
            parameters.Add("kParameterItemID", idWidget.IdMensaje.ToString());
            parameters.Add("kParameterAccount", App.CurrentAccount.IDCuenta.ToString());
            GasCall.Track_Event(event_name, parameters);
        }

        bool _running;
        /// <summary>
        /// Protected virtual so a subclass can add behaviour when activation changes.
        /// </summary>
        protected virtual void RaiseIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Resolves ProductSelected against the three groups and navigates. Unlike
        /// SelectedProduct(int), this overload sends no analytics event.
        /// </summary>
        public void SelectedProduct()
        {
            try
            {
                // Looks the award up by id in the three groups in order. The first group that has
                // it wins.
                var product = ProductSelected.IDPremio;
                //Vincular Clic en Articulos Grupo1
                var premio = SliderProdutcs.FirstOrDefault(p => p.IDPremio == product) ?? SliderProdutcs10.FirstOrDefault(p => p.IDPremio == product) ?? SliderProdutcs20.FirstOrDefault(p => p.IDPremio == product);



                // If no group holds the id, LastTappedItem becomes null.
                LastTappedItem = premio;


                //Vincular Clic en Articulos
                NavigationParameters parameters = new NavigationParameters
                {
                    { "SelectedProduct", LastTappedItem }
                };
                //Vincular Clic en Articulos

                var json = JsonConvert.SerializeObject(LastTappedItem);


                _navigationService.NavigateAsync("ProductDetailPage", parameters);


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);

                return;

            }

            



        }

        /// <summary>
        /// First() throws when IDMenu is not in ListMenu, which holds at most 8 visible entries.
        /// Text comes from the visible grid, not from the program's full menu list.
        /// </summary>
        public async void SelectedMenu(int IDMenu)
        {
            //Recorrer el List<Menu> y conseguir el MenuTexto
            string namePage = ListMenu.Where(a => a.IDMenu == IDMenu).First().MenuTexto;
            NavigationParameters pageParameters = new NavigationParameters { { "TitleMenu", namePage } };

            String event_name = "select_content";
            // The content type name prefixes the item id. For example, menu 919 gives "Opciones
            // 919".
            String content = Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Opciones);
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "kParameterContentType", namePage },
                { "ParameterTarget", "home" },
                { "ParameterLocation", "menu_servicios" },
                { "ParameterType", "btn" },
                { "ParameterText", namePage },
                { "kParameterItemID", content + " " + IDMenu.ToString() },
                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
            };
            GasCall.Track_Event(event_name, parameters);

            //Accion a realizar de acuerdo con el IDMenu recibido.
            switch (IDMenu)
            {
                case (int)enumsMenu.Noticias:
                    await _navigationService.NavigateAsync("NewsPage", pageParameters);
                    break;
                // Menu 922 opens the widget news list under the tapped menu's title.
                case 922:
                    await _navigationService.NavigateAsync("NewsPageWidget2", pageParameters);
                    break;
                case (int)enumsMenu.Misiones:
                    App.Instance.ShowPopupLoading(false);
                    // Missions need location enabled and then camera and storage permission. If
                    // the second check fails, the loading popup is hidden and nothing else happens.
                    if (await PermissionLocation.validateEnableLocation())
                    {
                        if (await PermissionCameraStoragePhoto.validateEnableCameraStoragePhotos())
                        {
                            App.Instance.HidePopup();
                            await _navigationService.NavigateAsync("MissionsPage", pageParameters);
                        }
                        else
                        {
                            App.Instance.HidePopup();
                        }
                    }
                    else
                    {
                        App.Instance.HidePopup();
                        CallAlert.CallAlertDefault("El servicio de localización no esta habilitado en el dispositivo, para continuar habilite la ubicación", CloseDialogCallback1, _PopUpService, "SVGError.svg", "Aceptar");
                    }
                    break;
                case (int)enumsMenu.Contactenos:
                    await _navigationService.NavigateAsync("ContactPage", pageParameters);
                    break;
                case (int)enumsMenu.Notificaciones:
                    await _navigationService.NavigateAsync("NotificationsPage", pageParameters);
                    break;
                case (int)enumsMenu.ConsultarFacturas:
                    App.Instance.ShowPopupLoading(false);
                    if (await PermissionLocation.validateEnableLocation())
                    {
                        App.Instance.HidePopup();
                        // The OCR concept tells the bills page which mode to open in.
                        pageParameters.Add("Concepto", (int)Conceptos.OCR);
                        await _navigationService.NavigateAsync("BillsDetailPage", pageParameters);
                    }
                    else
                    {
                        App.Instance.HidePopup();
                        CallAlert.CallAlertDefault("El servicio de localización no esta habilitado en el dispositivo, para continuar habilite la ubicación", CloseDialogCallback1, _PopUpService, "SVGError.svg", "Aceptar");
                    }
                    break;
                case (int)enumsMenu.EscanearQR:
                    // A camera permission that is not yet granted is requested once. A refusal
                    // shows an explanation dialog instead of opening the scanner.
                    PermissionStatus statusGPS = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    if (statusGPS != PermissionStatus.Granted)
                    {
                        var statusloc1 = await Permissions.RequestAsync<Permissions.Camera>();
                        if (statusloc1 != PermissionStatus.Granted)
                        {
                            DialogParameters parametersMessegeSalir = new DialogParameters();
                            parametersMessegeSalir.Add("Message", "Es necesario el acceso a la cámara para poder escanear tu código.");
                            parametersMessegeSalir.Add("Button", "Aceptar");
                            parametersMessegeSalir.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersMessegeSalir, CloseDialogCallback);
                        }
                        else
                        {
                            await _navigationService.NavigateAsync("ScanCode", pageParameters);
                        }
                    }
                    else
                    {
                        await _navigationService.NavigateAsync("ScanCode", pageParameters);
                    }
                    break;
                case (int)enumsMenu.PagoServicios:
                    await _navigationService.NavigateAsync("PublicServicePay", pageParameters);
                    break;
                case (int)enumsMenu.EscanearTransferir:
                    PermissionStatus statusTransferir = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    if (statusTransferir != PermissionStatus.Granted)
                    {
                        var statusloc1 = await Permissions.RequestAsync<Permissions.Camera>();
                        if (statusloc1 != PermissionStatus.Granted)
                        {
                            DialogParameters parametersMessegeSalir = new DialogParameters();
                            parametersMessegeSalir.Add("Message", "Es necesario el acceso a la cámara para poder escanear tu código.");
                            parametersMessegeSalir.Add("Button", "Aceptar");
                            parametersMessegeSalir.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersMessegeSalir, CloseDialogCallback);
                        }
                        else
                        {
                            await _navigationService.NavigateAsync("ScanTransferPoints", pageParameters);
                        }
                    }
                    else
                    {
                        await _navigationService.NavigateAsync("ScanTransferPoints", pageParameters);
                    }
                    break;
                case (int)enumsMenu.CambioPtsXDinero:
                    await _navigationService.NavigateAsync("ChangePointsForMoney", pageParameters);
                    break;
                case (int)enumsMenu.VerMas:
                    // Reuses the bills page with a different concept value.
                    pageParameters.Add("Concepto", (int)Conceptos.VerMis);
                    await _navigationService.NavigateAsync("BillsDetailPage", pageParameters);
                    break;
            }
        }

        /// <summary>
        /// Searches group 1, then 2, then 3, tagging the event with that group's location and list
        /// name. If no group has the id, LastTappedItem keeps its previous value and the detail
        /// page opens with that award.
        /// </summary>
        public async void SelectedProduct(int product)
        {
            //VINCULAR CLIC EN PRODUCTO
            try
            {
                //Vincular Clic en Articulos Grupo1
                var premio = SliderProdutcs.FirstOrDefault(p => p.IDPremio == product);

                if (premio != null)
                {
                    LastTappedItem = premio;
                    Services.GasCall.Track_Event("select_item", new Dictionary<string, string> {
                             { "ParameterTarget", "home" },
                             { "ParameterLocation", "productos_destacados" },
                             { "ParameterType", enumsAnalytics.TypeContent.button.ToString() },
                             { "ParameterText", LastTappedItem.Nombre },
                             { "kParameterValue", LastTappedItem.Puntos.ToString() },
                             { "kParameterItem", LastTappedItem.IDPremio.ToString() },
                             { "kParameterItemListID", LastTappedItem.IDCatalogo.ToString() },
                             { "ParameterCategory", "" + LastTappedItem.IDCategoria.ToString() },
                             { "kParameterItemListName", "home_banner" },
                             { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                        });
                }
                else
                {
                    //Vincular Clic en Articulos Grupo2
                    premio = SliderProdutcs10.FirstOrDefault(p => p.IDPremio == product);

                    if (premio != null)
                    {
                        LastTappedItem = premio;
                        Services.GasCall.Track_Event("select_item", new Dictionary<string, string> {
                             { "ParameterTarget", "home" },
                             { "ParameterLocation", "articulos_para_ti" },
                             { "ParameterType", enumsAnalytics.TypeContent.button.ToString() },
                             { "ParameterText", LastTappedItem.Nombre },
                             { "kParameterValue", LastTappedItem.Puntos.ToString() },
                             { "kParameterItem", LastTappedItem.IDPremio.ToString() },
                             { "kParameterItemListID", LastTappedItem.IDCatalogo.ToString() },
                             { "ParameterCategory", "" + LastTappedItem.IDCategoria.ToString() },
                             { "kParameterItemListName", "home_para_ti" },
                             { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                        });
                    }
                    else
                    {
                        //Vincular Clic en Articulos Grupo3
                        premio = SliderProdutcs20.FirstOrDefault(p => p.IDPremio == product);

                        if (premio != null)
                        {
                            LastTappedItem = premio;

                            Services.GasCall.Track_Event("select_item", new Dictionary<string, string> {
                             { "ParameterTarget", "home" },
                             { "ParameterLocation", "articulos_para_ti_vermas" },
                             { "ParameterType", enumsAnalytics.TypeContent.button.ToString() },
                             { "ParameterText", LastTappedItem.Nombre },
                             { "kParameterValue", LastTappedItem.Puntos.ToString() },
                             { "kParameterItem", LastTappedItem.IDPremio.ToString() },
                             { "kParameterItemListID", LastTappedItem.IDCatalogo.ToString() },
                             { "ParameterCategory", "" + LastTappedItem.IDCategoria.ToString() },
                             { "kParameterItemListName", "home_para_ti" },
                             { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                        });

                        }
                    }
                }
                //Vincular Clic en Articulos
                NavigationParameters parameters = new NavigationParameters
                {
                    { "SelectedProduct", LastTappedItem }
                };
                //Vincular Clic en Articulos
                await _navigationService.NavigateAsync("ProductDetailPage", parameters);

                _running = false;

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);

                _running = false;

            }

        }

        /// <summary>
        /// Navigates again with the last tapped award. Navigation is not awaited.
        /// </summary>
        private void OnItemTapped()
        {
            NavigationParameters parameters = new NavigationParameters
            {
                { "SelectedProduct", LastTappedItem }
            };

            _navigationService.NavigateAsync("ProductDetailPage", parameters);
        }

        private async void ViewSummaryPoint()
        {
            try
            {
            // Sends the header "tus_puntos" event before opening the summary page. Failures go to
            // Crashes.
            Services.GasCall.Track_Event("select_content", new Dictionary<string, string>
                   {
                       { "ParameterTarget", "home" },
                       { "ParameterLocation", "cabecera" },
                       { "ParameterType", enumsAnalytics.TypeContent.btn.ToString() },
                       { "ParameterText", "tus_puntos" },
                       { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
                   });

                await _navigationService.NavigateAsync("SummaryPointsPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        //Metodo que quita repetidos en accesorios para ti
        public List<CatalogAwards> QuitarProductosRepetidos(List<CatalogAwards> ProductList)
        {
            //Quitar repetidos sin importar el orden cada elemento
            ProductList = new List<CatalogAwards>(ProductList);
            ProductList1 = new List<CatalogAwards>();
            // This keeps only the extra occurrences, meaning every element except the first of
            // each id. Which element counts as "first" depends on the award type's default
            // equality.
            ProductList1 = ProductList.Except(ProductList.GroupBy(a => a.IDPremio.ToString()).Select(ss => ss.FirstOrDefault())).ToList();
            // NumeroPosicion counts how many repeated ids have been moved to the end. The loop
            // also stops once it reaches the number of extras minus one.
            int ProductRepite = 0;
            int NumeroPosicion = 0;
            List<CatalogAwards> listaNopertenecen = new List<CatalogAwards>();
            int final = ProductList.Count() - 1;

            //Buscar los que se repiten y enviarlos al final de la lista
            if (ProductList1.Count() > 0)
            {
                // Each pass removes every copy of a repeated id and appends one copy. It stops at
                // the first non-repeated entry, or when only one extra occurrence remains. For
                // example, ids [5,7,5,9,7] give extras [5,7]. The 5s are moved, giving [7,9,7,5],
                // and then the loop stops; only the last copy of each id is returned.
                for (int i = 0; i < final; i++)
                {
                    // Ids are compared as text by prefix, ignoring case. For extra id 12, entries
                    // with ids 12 and 123 are both counted.
                    ProductRepite = ProductList.Count(s => s.IDPremio.ToString().StartsWith(ProductList1[i].IDPremio.ToString()
                            , StringComparison.CurrentCultureIgnoreCase));
                    if (ProductRepite > 1 && NumeroPosicion < ProductList1.Count() - 1)
                    {
                        CatalogAwards AuxData = ProductList1[i];
                        System.Console.WriteLine(" Encontrado: " + ProductRepite.ToString());
                        ProductList.RemoveAll(x => x.IDPremio.ToString() == AuxData.IDPremio.ToString());
                        ProductList.Add(AuxData);

                        NumeroPosicion++;
                    }
                    else
                    {
                        System.Console.WriteLine(" No Encontrado: " + ProductRepite.ToString());
                        listaNopertenecen = ProductList;
                        break;
                    }
                }
            }
            else
            { listaNopertenecen = ProductList; }

            // Keeps only the last occurrence of each id, in order of those last occurrences. For
            // example, ids [5,7,5] become [7,5].
            return listaNopertenecen.Where((a, idx) => listaNopertenecen.FindLastIndex(b => b.IDPremio == a.IDPremio) == idx).ToList();
        }

        private async void WidgetTapped0()
        {
            // Fixed height of the inline web view, in the same units as the other height
            // properties.
            HeightWidget0 = 500;
            // The Activo flag is read and then overridden to true, so the inline widget is always
            // treated as active.
            VisibleWidget0 = Widget1[0]?.Activo ?? false;
            VisibleWidget0 = true;
            if (VisibleWidget0)
            {
                // A non-carousel widget hides its slider and shows a 500-high web view. The page
                // is loaded from the widget URL with the account, person, program, session and
                // stored coordinates appended.
                if (Widget1[0].IdTipoMensaje != 33)
                {
                    MainPage.Instance.OcultarSliderWidget1();
                    VisibleWidget0btn = true;
                    VisibleWidget0 = true;
                    // The title comes from TextoWidget and the image from Imagen of the first
                    // widget-1 entry.
                    WidgetTitle0 = Widget1[0].TextoWidget;
                    WidgetImg0 = Widget1[0].Imagen;

                    var source = new UrlWebViewSource();

                    source.Url = Widget1[0]?.URL + $"?IDCuenta={App.CurrentAccount.IDCuenta}&IDPersona={App.CurrentAccount.IDPersona}&IDPrograma={ App.CurrentProgram.IdPrograma }&" +
                                                                    $"id_despliegue=home_principal&Latitud={latitude}&Longitud={longitude}&idSession={Settings.SessionId}";
                    UrlWidget0 = source;
                }
                else
                {
                    // For a main-carousel entry the web view stays hidden, but its title, image
                    // and URL are still filled.
                    VisibleWidget0 = false;
                    WidgetTitle0 = Widget1[0].TextoWidget;
                    WidgetImg0 = Widget1[0].Imagen;
                    var source = new UrlWebViewSource();
                    source.Url = Widget1[0]?.URL + $"?IDCuenta={App.CurrentAccount.IDCuenta}&IDPersona={App.CurrentAccount.IDPersona}&IDPrograma={ App.CurrentProgram.IdPrograma }&" +
                                                                    $"id_despliegue=home_principal&Latitud={latitude}&Longitud={longitude}&idSession={Settings.SessionId}";
                    UrlWidget0 = source;
                }
            }
            else
            {
                System.Console.WriteLine("Signfica que esta desactivo el control y debe aparecer normal ");
            }
        }

        private async void WidgetTapped1()
        {
            // Fixed height for widget 2's inline web view.
            HeightWidget1 = 500;
            // Same rule as WidgetTapped0, applied to the first entry of widget 2.
            VisibleWidget1 = Widget2[0]?.Activo ?? false;
            VisibleWidget1 = true;
            if (VisibleWidget1)
            {
                if (Widget2[0].IdTipoMensaje != 33)
                {
                    // Hides widget 2's slider so the web view takes its place.
                    MainPage.Instance.OcultarSliderWidget2();
                    VisibleWidget1btn = true;
                    VisibleWidget1 = true;
                    WidgetTitle1 = Widget2[0].TextoWidget;
                    WidgetImg1 = Widget2[0].Imagen;

                    var source = new UrlWebViewSource();

                    source.Url = Widget2[0]?.URL + $"?IDCuenta={App.CurrentAccount.IDCuenta}&IDPersona={App.CurrentAccount.IDPersona}&IDPrograma={ App.CurrentProgram.IdPrograma }&" +
                                                                    $"id_despliegue=home_principal&Latitud={latitude}&Longitud={longitude}&idSession={Settings.SessionId}";
                    UrlWidget1 = source;
                }
                else
                {
                    VisibleWidget1 = false;
                    WidgetTitle1 = Widget2[0].TextoWidget;
                    WidgetImg1 = Widget2[0].Imagen;
                    var source = new UrlWebViewSource();
                    source.Url = Widget2[0]?.URL + $"?IDCuenta={App.CurrentAccount.IDCuenta}&IDPersona={App.CurrentAccount.IDPersona}&IDPrograma={ App.CurrentProgram.IdPrograma }&" +
                                                                    $"id_despliegue=home_principal&Latitud={latitude}&Longitud={longitude}&idSession={Settings.SessionId}";
                    UrlWidget1 = source;
                }
            }
            else
            {
                System.Console.WriteLine("Signfica que esta desactivo el control y debe aparecer normal ");
            }
        }


        private async Task LoadVerMas()
        {
            // Sizes the "for you" list when it has items and the program allows it; otherwise the
            // module is collapsed. The list takes 265 per item and the other layout 250 per pair,
            // rounded up. For example, 5 items give 1325 and 750.
            if (SliderProdutcs10.Count > 0 && App.CurrentProgram.MostrarArticulosParaTi == true)
            {
                // Opens the "for you" module and its arrow and button. MostrarModuloDestacados2 is
                // set here after ModuloDestacados, so this value is the one that lasts.
                VerMas = true;
                FlechaSubir = true;
                VerMasVisible2 = true;
                MostrarModuloDestacados2 = true;
                HeightList2 = 265 * SliderProdutcs10.Count;
                if (SliderProdutcs10.Count % 2 == 0)
                {
                    HeightOtrosList2 = 250 * (SliderProdutcs10.Count / 2);
                }
                else
                {
                    HeightOtrosList2 = 250 * ((SliderProdutcs10.Count + 1) / 2);
                }
            }
            else
            {
                HeightList2 = 0;
                HeightOtrosList2 = 0;
                MostrarModuloDestacados2 = false;
            }
        }

        private async void VerMas2Tapped()
        {
            // The loading popup is shown before the work and hidden in finally on every path.
            App.Instance.ShowPopupLoading(false);
            try
            {
                await LoadDataVerMas2();
                return;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                return;
            }
            finally
            {
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Sizes the "see more" list: 220 per item and 238 per pair, rounded up. For example, 3
        /// items give 660 and 476.
        /// </summary>
        private async Task LoadDataVerMas2()
        {
            // The "see more" button hides as soon as it has been used.
            VerMasVisible2 = false;
            if (SliderProdutcs20.Count > 0)
            {
                VerMas2 = true;
                HeightList3 = ((220 * SliderProdutcs20.Count));
                if (SliderProdutcs20.Count % 2 == 0)
                {
                    HeightOtrosList3 = ((238 * (SliderProdutcs20.Count / 2)));
                }
                else
                {
                    HeightOtrosList3 = ((238 * ((SliderProdutcs20.Count + 1) / 2)));
                }
            }
            else
            {
                HeightList3 = 0;
                HeightOtrosList3 = 0;
                VerMas2 = false;
            }
        }

        private void DetailProduct()
        {
            // Navigates with LastProductTop. Navigation is not awaited.
            NavigationParameters parameters = new NavigationParameters
            {
                { "SelectedProduct", LastProductTop }
            };

            _navigationService.NavigateAsync("ProductDetailPage", parameters);
        }


        void PopUpMoreItems()
        {
            // Here 922 is also excluded, and the popup opens only with more than 7 remaining
            // entries, which matches the 7 shown on the home grid.
            if (App.CurrentProgram.MenusAcceso.Where(p => p.PermiteAcceso == (true) & p.IDMenu != 913 & p.IDMenu != 914 & p.IDMenu != 915 & p.IDMenu != 917 & p.IDMenu != 916 & p.IDMenu != 922).ToList().Count() > 7)
            {
                // The popup receives the same dialog service this view model uses.
                PopupNavigation.Instance.PushAsync(new PopUpMenu(_PopUpService), true);
            }
        }

        void ViewMoreNews()
        {
            NavigationParameters parameters;
            // First() throws if the program has no menu 916.
            string namePage = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu == 916).First().MenuTexto;
            NavigationParameters parameterstitle = new NavigationParameters { { "TitleMenu", namePage } };
            parameters = parameterstitle;

            String content = Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Opciones);
            Services.GasCall.Track_Event("select_content", new Dictionary<string, string> {
                { "kParameterContentType", namePage },
                { "ParameterTarget", "home" },
                { "ParameterLocation", "noticias" },
                { "ParameterType", "btn_vermas" },
                { "ParameterText", namePage },
                { "kParameterItemID", namePage + " " + 916.ToString() },
                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
            });

            _navigationService.NavigateAsync("NewsPage", parameters); //NAV
        }

        void ViewMoreNewsWidgets()
        {
            NavigationParameters parameters;
            // The fixed title matches the one RedirectNotification uses for widget routes.
            String namePage = "Nuevos servicios";
           
            NavigationParameters parameterstitle = new NavigationParameters { { "TitleMenu", namePage } };
            parameters = parameterstitle;

            String content = Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Opciones);
            Services.GasCall.Track_Event("select_content", new Dictionary<string, string> {
                { "kParameterContentType", namePage },
                { "ParameterTarget", "home" },
                { "ParameterLocation", "widget1" },
                { "ParameterType", "btn_vermas" },
                { "ParameterText", namePage },
                { "kParameterItemID", namePage + " " + 916.ToString() },
                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
            });

            _navigationService.NavigateAsync("NewsPageWidget2", parameters); //NAV
        }

       async Task OpenBrowserAsync(string itemseletedURL)
        {
            await Browser.OpenAsync(itemseletedURL,
                BrowserLaunchMode.SystemPreferred);
        }


        private void NavigateToCart()
        {
            // The view_cart event is sent only when a cart exists. Navigation to the cart happens
            // either way.
            if (App.Cart != null)
            {
                Services.GasCall.Track_Event("view_cart", new Dictionary<string, string> {
                    { "kParameterCurrency", "pay_service" },
                    { "ParameterLocation", "upper" },
                    { "kParameterItems", App.Cart.Items.Count().ToString() },
                    { "kParameterValue", App.Cart.Total().ToString() },
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
                });
            }
            _navigationService.NavigateAsync("ShoppingCartPage");
        }

        private void NavigateToAccount()
        {
            _navigationService.NavigateAsync("MyAccountPage");
        }

        private void NavigateToCategories()
        {
            // Tracking and the navigation reset both run on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                NorleTro.Services.GasCall.Track_Event("select_content", new Dictionary<string, string>
                        {
                                { "kParameterContentType", "" },
                                { "ParameterTarget", "home" },
                                { "ParameterLocation", "buscador" },
                                { "ParameterType", "txt" },
                                { "ParameterText", "Buscador" },
                                { "kParameterItemID", "" },
                                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                        });

                // Resets navigation to the category catalog instead of pushing a new page.
                App.Instance.ClearNavigationToCategoryCatalog();
            });
        }

        private void NavigateTransactions()
        {
            _navigationService.NavigateAsync("TransactionsPage");
        }

        private async void OnBlueTapped()
        {
            try
            {
                // Selects the "available" view: green colour, the available styles filled, and the
                // truncated balance shown.
                Puntos = ((int)App.CurrentAccount.SaldoPuntos).ToString("N0");
                PuntosColor = (Color)Application.Current.Resources["VerdeDIsponible"];

                EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerEmpty"];
                EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesFill"];
                EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerEmpty"];
                EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesFill"];

                // The point type prefixes "disponibles", for example "Puntos disponibles".
                LabelPuntos = App.CurrentAccount.TipoPunto + " disponibles";
                IsPuntosDisponibles = true;
                IsVisibleGrafica = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async void OnRedTapped()
        {
            try
            {
                // Selects the "expiring" view. The label shows the cutoff date as dd/MM/yyyy, and
                // the amount is truncated to an integer.
                Puntos = ((int)PuntosVencimiento.PuntosVencen).ToString("N0");
                PuntosColor = (Color)Application.Current.Resources["RojoAVencer"];

                EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerFill"];
                EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesEmpty"];
                EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerFill"];
                EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesEmpty"];

                LabelPuntos = string.Format("{0:dd/MM/yyyy}", PuntosVencimiento.FechaCorte);
                // The label that pairs with the cutoff date shown in LabelPuntos.
                LabelPuntosAVencer = App.CurrentAccount.TipoPunto + " a vencer el";
                IsPuntosDisponibles = false;
                IsVisibleGrafica = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Same device codes as Inicializar: 7 on iOS, 4 elsewhere.
            int tipoequipo = Device.RuntimePlatform == Device.iOS ? 7 : 4;
            // Not awaited. The user info and points view refresh each time the page is shown.
            _ = TraerInfoUsuarioActualizar(tipoequipo);
            // Refreshes the cart badge each time the page is shown.
            ActualizacionBadge();

            Device.BeginInvokeOnMainThread(() =>
            {
                // The master page's view model may not exist yet, so the check guards the call.
                if (HomeMasterPageViewModel.Instance != null)
                {
                    HomeMasterPageViewModel.Instance.UpdateUserName();
                }
            });
        }

        /// <summary>
        /// The cart badge shows the sum of item amounts, not the number of lines. An empty or
        /// missing cart shows 0. Failures are ignored.
        /// </summary>
        private static void ActualizacionBadge()
        {
            try
            {
                if (App.Cart != null && App.Cart.Items != null && App.Cart.Items.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Sums item amounts, so two lines of 3 units each show 6.
                        var CantidadProductos = App.Cart.Items.Sum(P => P.Amount);
                        MainPage.Instance.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPage.Instance.UpdateBadge(0);
                    });
                }
                // The tabbed page refreshes its own badge too when it exists.
                if (MainPage_Tabbed.instance != null)
                {
                    MainPage_Tabbed.instance.UpdateBadge(true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Guards Inicializar against a second concurrent load. It is set at the start of the
        /// guarded block and released at its end or in the catch.
        /// </summary>
        bool _procesando;
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }
        /// <summary>
        /// Advances the shared banner index up to and including Count, then wraps to 0. For
        /// example, with 3 slides the sequence is 1, 2, 3, 0. The four rotators below share
        /// BannerPosicion.
        /// </summary>
        private void NextBanner()
        {
            // With 3 slides the index runs 1, 2, 3 and is then reset to 0.
            if (BannerPosicion < SliderImages.Count)
            {
                BannerPosicion++;
                Device.BeginInvokeOnMainThread(() =>
                {
                    // MainPage moves its carousel on the UI thread to the given index.
                    MainPage.Instance.NextBanner(BannerPosicion);
                });
            }
            else
            {
                BannerPosicion = 0;
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Instance.NextBanner(BannerPosicion);
                });
            }
        }

        private void NextBannerWidgets()
        {
            // Same wrap rule against the main widget carousel's count.
            if (BannerPosicion < SliderImagesWidgets.Count)
            {
                BannerPosicion++;
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Instance.NextBannerWidgets(BannerPosicion);
                });
            }
            else
            {
                BannerPosicion = 0;
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Instance.NextBannerWidgets(BannerPosicion);
                });
            }
        }

        private void NextBannerWidget1()
        {
            // Same wrap rule against widget 1's slide count. The timer that calls it runs only
            // once.
            if (BannerPosicion < SliderImagesWidget1.Count)
            {
                BannerPosicion++;
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Instance.NextBannerWidget1(BannerPosicion);
                });
            }
            else
            {
                BannerPosicion = 0;
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Instance.NextBannerWidget1(BannerPosicion);
                });
            }
        }

        private void NextBannerWidget2()
        {
            // Same wrap rule against widget 2's slide count.
            if (BannerPosicion < SliderImagesWidget2.Count)
            {
                BannerPosicion++;
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Instance.NextBannerWidget2(BannerPosicion);
                });
            }
            else
            {
                BannerPosicion = 0;
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Instance.NextBannerWidget2(BannerPosicion);
                });
            }
        }

        /// <summary>
        /// Registers the OneSignal user id as the push token, together with the device platform and
        /// unique id.
        /// </summary>
        private void IdsAvailable(string userID, string pushToken)
        {
            // Platform and unique id from the device info plugin are sent with the token.
            var platform = CrossDeviceInfo.Current.Platform;
            var id = CrossDeviceInfo.Current.Id;
            NorleTro.DataAccess.DataAccess.PostGuardarToken(new RequestGuardarToken
            {
                IDPrograma = Constants.IdProgram,
                IDPersona = Settings.IdPersonaAutenticada,
                IDTipoEquipoOrigen = Constants.EquipoOrigen,
                TokenRegistro = userID,
                SO = platform.ToString(),
                CodigoUnico = id,
                Observaciones= "ONESIGNAL"
            });

            // The task runs ValidaContactID on the thread pool once started. Its result is not
            // read.
            System.Threading.Tasks.Task tarea = new System.Threading.Tasks.Task(() =>
                {
                    var SMDataSource = new SMLogicService();
                    var SMResultado = SMDataSource.ValidaContactID(null, null);
                });

            // The contact validation task is created every time but started only while no contact
            // id is stored.
            if (string.IsNullOrEmpty(App.SMContactID))
            {
                tarea.Start();
            }
        }

        private void RedirectToCatalogCategory()
        {
            // Marshalled to the main thread because it changes navigation.
            Device.BeginInvokeOnMainThread(() =>
            {
                App.Instance.ClearNavigationToCategoryCatalog();
            });
        }

        /// <summary>
        /// The featured module is shown when group 1 has items. Its paired layout takes 238 per
        /// full pair: 5 items give 476, and the odd item adds nothing. With no group 3 items, the
        /// "see more" button is hidden.
        /// </summary>
        private void ModuloDestacados()
        {
            // An empty group 1 hides the featured module.
            MostrarModuloDestacados = SliderProdutcs.Any();
            HeightList = ((220 * SliderProdutcs.Count));
            HeightOtrosList = ((238 * (SliderProdutcs.Count / 2)));

            MostrarModuloDestacados2 = SliderProdutcs10.Any();
            if (SliderProdutcs20.Count == 0)
            {
                // Hides the "see more" button on the page when group 3 is empty.
                MainPage.Instance.OcultarBtnVermas();
            }
        }

        //Popup requerido actualizar 
        public async void MostrarPopupActualizarVersion()
        {
            DialogParameters parametersMessegeSalir = new DialogParameters();
            parametersMessegeSalir.Add("Title", "¡Se actualizará la APP!");
            parametersMessegeSalir.Add("Message", "Debes actualizar la versión de tu app, tan pronto como puedas");
            parametersMessegeSalir.Add("SVGImage", "resource://NorleTro.Images.imagesalert.png");
            // The mandatory update popup cannot be dismissed by a background tap. The dialog
            // parameters built above are not passed to it.
            await PopupNavigation.PushAsync(new PopUp_ActualizarVersion()
            {
                CloseWhenBackgroundIsClicked = false,
            }, true);



        }

        /// <summary>
        /// The launching notification's "Redirection" value is the target page name. "FirstValue"
        /// carries the mission id or the widget or news title. The menu text of the matching page
        /// becomes the title when one exists.
        /// </summary>
        private void RedirectNotification()
        {
            if (App.NotificationData.TryGetValue("Redirection", out object redirection))
            {
                string nameSection = "";
                //Buscar el nombre de la opcion para cargar el title de la pagina
                if (App.CurrentProgram.MenusAcceso != null)
                {
                    // The page name is matched with its original case, while the switch below
                    // compares lower-cased. "Misiones" therefore finds menu text only when a
                    // menu's PageName is exactly "Misiones".
                    nameSection = App.CurrentProgram.MenusAcceso.FirstOrDefault(a => a.PageName == redirection.ToString())?.MenuTexto;
                }

                NavigationParameters NotificationPageParameters = new NavigationParameters();
                switch (redirection.ToString().ToLower())
                {
                    case "misiones":
                        int idMission = 0;
                        if (App.NotificationData.TryGetValue("FirstValue", out object idMis))
                        {
                            // A non-numeric mission id leaves idMission at 0.
                            int.TryParse(idMis.ToString(), out idMission);
                        }

                        // Without menu text, the title falls back to "Misiones".
                        NavigationParameters MissionParameters = new NavigationParameters { { "TitleMenu", string.IsNullOrEmpty(nameSection) ? "Misiones" : nameSection }, { "IdMision", idMission } };
                        NotificationPageParameters = MissionParameters;
                        redirection = "MissionsPage";


                        break;
                    case "widgets":                          
                        string titleWidget = "";
                        if (App.NotificationData.TryGetValue("FirstValue", out object widget))
                        {
                            titleWidget = widget.ToString();
                        }

                        // The widget title from FirstValue is passed through as it is.
                        NavigationParameters WidgetsParameters = new NavigationParameters { { "TitleMenu", "Nuevos servicios" }, { "TitleWidgets", titleWidget } };
                        NotificationPageParameters = WidgetsParameters;
                        redirection = "NewsPageWidget2";

                        break;
                    case "noticias":

                        string titleNoticia = "";
                        if (App.NotificationData.TryGetValue("FirstValue", out object noticia))
                        {
                            titleNoticia = noticia.ToString();
                        }

                        // Without menu text, the title falls back to "Noticias".
                        NavigationParameters NoticiaParameters = new NavigationParameters { { "TitleMenu", string.IsNullOrEmpty(nameSection) ? "Noticias" : nameSection }, { "TitleNews", titleNoticia } };
                        NotificationPageParameters = NoticiaParameters;
                        redirection = "NewsPage";

                        break;
                    // The catalog route clears the notification and resets navigation to the
                    // category catalog itself.
                    case "catalogo":
                        // Cleared here because GotoPage, which clears it on other routes, is not
                        // called for the catalog.
                        App.NotificationData = null;
                        RedirectToCatalogCategory();
                        redirection = "CategoryCatalogPage";
                        break;
                    case "facturas":
                        // Passes the OCR concept as the enum value, unlike SelectedMenu, which
                        // passes it as an int.
                        NavigationParameters billsParameters = new NavigationParameters { { "TitleMenu", string.IsNullOrEmpty(nameSection) ? "Facturas" : nameSection } };
                        billsParameters.Add("Concepto", Conceptos.OCR);
                        NotificationPageParameters = billsParameters;
                        redirection = "BillsDetailPage";
                        break;
                    case "pedidos":
                        // Orders go to ExpensesPage with empty parameters.
                        redirection = "ExpensesPage";
                        break;
                }
                
                // Every target except "CategoryCatalogPage" is navigated to by name. This includes
                // unknown names, which get empty parameters.
                if (!redirection.ToString().Equals("CategoryCatalogPage"))
                {
                    GotoPage(redirection.ToString(), NotificationPageParameters);
                }
            }
        }

        public async void GotoPage(string pageName, NavigationParameters parameters)
        {
            // The notification is cleared before navigating so it is not handled again on the next
            // load.
            App.NotificationData = null;
            System.Diagnostics.Debug.WriteLine($"la redirección se realiza a: {pageName} ");
            // Awaited, so navigation errors surface in this async void method.
            await _navigationService.NavigateAsync(pageName, parameters);
        }

    }

}
