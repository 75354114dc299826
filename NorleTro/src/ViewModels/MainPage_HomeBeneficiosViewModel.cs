/*
 * Backs the benefits home screen. It loads the signed-in account's menus, points summary, commerce
 * list, banners and an embedded web widget, and exposes them as bindable properties that raise
 * change notices through SetProperty. The constructor wires the tap commands and, when the
 * program's default home is HOME_BENEFICIOS, starts Inicializar without waiting for it.
 * Inicializar runs the remote loads one after another and calls GetDataUser to set up the points
 * badge. It then reloads the program and shows any required password, terms or profile step.
 * OnBlueTapped and OnRedTapped switch the badge between available and expiring points by swapping
 * its text, color and styles.
 */
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using NorleTro.Helpers;
using NorleTro.Views;
using System.Collections.ObjectModel;
using NorleTro.Controls;
using NorleTro.Models;
using Prism.Services;
using NorleTro.Models.Enums;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Plugin.DeviceInfo;
using NorleTro.DataAccess;
using Rg.Plugins.Popup.Services;
using NorleTro.Models.Custom;
using Microsoft.AppCenter.Crashes;
using Prism.Services.Dialogs;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using System.Linq.Expressions;
using NorleTro.Services;
using NorleTro.Models.Rest;
using Xamarin.Forms.PancakeView;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Reads MainPageViewModel.Instance and HomeMasterPageViewModel.Instance through null checks,
    /// so it still loads when those are not set, only with default widget values.
    /// </summary>
    class MainPage_HomeBeneficiosViewModel : ViewModelBase
    {
        /// <summary>
        /// Shows the generic message popup on the error paths of Inicializar, IdsAvailable and the
        /// two navigation commands, and is handed to the password-update popup.
        /// </summary>
        private readonly IDialogService _PopUpService;

        /// <summary>
        /// Instancia estatica de clase
        /// </summary>
        public static MainPage_HomeBeneficiosViewModel Instance;
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Starts visible and is recomputed once banners arrive, from whether any banner came back.
        /// </summary>
        bool _isVisibleCarousel = true;
        int _pocision;
        /// <summary>
        /// Both collections start empty so bindings have an object before Inicializar replaces
        /// them.
        /// </summary>
        ObservableCollection<LstImagene> _sliderImages = new ObservableCollection<LstImagene>();
        List<Commerce> _Commerce = new List<Commerce>();
        public DelegateCommand OnTappedBlueCommand { get; set; }
        public DelegateCommand OnTappedRedCommand { get; set; }
        public DelegateCommand ViewSummaryPointCommand { get; set; }
        public DelegateCommand OnTappedPuntosDinero { get; set; }
        /// <summary>
        /// Holds the commerce last passed to the CommerceBenefits page.
        /// </summary>
        Commerce _lastTappedItem;
        /// <summary>
        /// Plain auto-property with no change notice; SelectedCommerce reads it when
        /// OnTappedCommerce fires, so the view must set it before running the command.
        /// </summary>
        public Commerce CommerceSelected { get; set; }
        public DelegateCommand OnTappedCommerce { get; set; }
        public DelegateCommand NavigateToAccountCommand { get; set; }
        private string _title = Constants.AppName;
        string _titleSubSection;
        bool _procesando = false;
        int _heightWidget0;
        UrlWebViewSource _urlWidget0;
        bool _visibleWidget0 = false;
        int _heightWidget1;
        int _heightWidget2;

        string _urlSaludo;
        string _descripcionSaludo;
        string _titleSaludo;
        string _shorName;
        /// <summary>
        /// Used until Inicializar computes the height from the commerce count.
        /// </summary>
        int _heightList = 1250;
        bool _HabilitarCanjePtsXDinero = false;

        /// <summary>
        /// Height values are only exposed for binding; nothing in this class changes them.
        /// </summary>
        int _puntosVencerHeigth = 25;
        /// <summary>
        /// These four styles are looked up in Application.Current.Resources when the view model is
        /// constructed, so the keys must already be loaded by then. Their starting values match the
        /// available-points look that OnBlueTapped applies again.
        /// </summary>
        Xamarin.Forms.Style _EstiloButtonDisponible = (Xamarin.Forms.Style)Application.Current.Resources["FrameDisponiblesFill"];
        Xamarin.Forms.Style _EstiloButtonAVencer = (Xamarin.Forms.Style)Application.Current.Resources["FrameAVencerEmpty"];
        Xamarin.Forms.Style _EstiloLabelDisponible = (Xamarin.Forms.Style)Application.Current.Resources["LabelDisponiblesFill"];
        Xamarin.Forms.Style _EstiloLabelAVencer = (Xamarin.Forms.Style)Application.Current.Resources["LabelAVencerEmpty"];
        int _puntosDisponiblesHeigth = 30;
        bool _TieneResumenDePuntos = true;
        bool _VisibleMenu = false;
        bool _isVisibleGrafica = true;
        /// <summary>
        /// Starting texts and green color for the available-points state, before OnBlueTapped or
        /// OnRedTapped replaces them.
        /// </summary>
        string _labelPuntos = "disponibles";
        string _labelPuntosAVencer = "a vencer el";
        bool _isPuntosDisponibles = true;
        Xamarin.Forms.Color _puntosColor = Xamarin.Forms.Color.FromHex("#59D35F");
        /// <summary>
        /// Set to a new list at the start of Inicializar and filled with up to eight allowed menus.
        /// </summary>
        List<MenusAcceso> _ListMenu;
        PuntosVencimiento _puntosVencimiento;
        string _puntos;
        /// <summary>
        /// Empty until GetDataUser builds the chart title from App.TipoPunto.
        /// </summary>
        string _tituloGrafica = string.Empty;

        public MainPage_HomeBeneficiosViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            //Establecer instancia estatica
            Instance = this;
            _navigationService = navigationService;
            _PopUpService = PopUpService;
            _dialogService = dialogService;
            CommerceList = new List<Commerce>();
            SliderImages = new ObservableCollection<LstImagene>();
            OnTappedBlueCommand = new DelegateCommand(OnBlueTapped);
            OnTappedRedCommand = new DelegateCommand(OnRedTapped);
            ViewSummaryPointCommand = new DelegateCommand(ViewSummaryPoint);
            NavigateToAccountCommand = new DelegateCommand(NavigateToAccount);
            OnTappedPuntosDinero = new DelegateCommand(ViewChangePointsForMoney);
            OnTappedCommerce = new DelegateCommand(SelectedCommerce);

            // Inicializar starts here without being awaited, so the constructor returns before any
            // data arrives. The empty continuation does nothing, and errors are handled by
            // Inicializar's own catch.
            if (App.CurrentProgram.HomeDefault == "HOME_BENEFICIOS")
                Inicializar().ContinueWith(async arg => { });
        }


        #region Metodos y LoadAsync
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
        /// <summary>
        /// Finds the commerce by id and takes its first benefit (Premios[0]). It stamps the
        /// commerce's NombrePrograma on that benefit and passes it to CommerceBenefitsDetail under
        /// SelectedCommerceBenefitsDetail. It does nothing while CommerceList is empty.
        /// </summary>
        public void NavegacionDetalleBeneficio1(int IdComercio)
        {
            if (CommerceList.Count > 0)
            {
                BenefitsCommerce Beneficio = CommerceList.FirstOrDefault(p => p.IDComercio == IdComercio).Premios[0];
                Commerce comercio =  CommerceList.FirstOrDefault(p => p.IDComercio == IdComercio);
                Beneficio.NombreComercio = comercio.NombrePrograma;
                NavigationParameters statusParameter = new NavigationParameters
                {
                    { "SelectedCommerceBenefitsDetail", Beneficio }
                };

                _navigationService.NavigateAsync(new Uri("CommerceBenefitsDetail", UriKind.Relative), statusParameter, useModalNavigation: false);
            }
        }
        /// <summary>
        /// Same as the first-benefit method but takes Premios[1], so the matching commerce needs at
        /// least two benefits.
        /// </summary>
        public void NavegacionDetalleBeneficio2(int IdComercio)
        {
            if (CommerceList.Count() > 0)
            {
                BenefitsCommerce Beneficio = CommerceList.FirstOrDefault(p => p.IDComercio == IdComercio).Premios[1];
                Commerce comercio = CommerceList.FirstOrDefault(p => p.IDComercio == IdComercio);
                Beneficio.NombreComercio = comercio.NombrePrograma;
                NavigationParameters statusParameter = new NavigationParameters
                {
                    { "SelectedCommerceBenefitsDetail", Beneficio }
                };

                _navigationService.NavigateAsync(new Uri("CommerceBenefitsDetail", UriKind.Relative), statusParameter, useModalNavigation: false);
            }
        }

        /// <summary>
        /// Método principal de inicialización
        /// </summary>
        public async Task Inicializar()
        {
            try
            {
                // Persists Application.Current.Properties before any loading starts.
                await Application.Current.SavePropertiesAsync();

                // The points summary stays hidden while loading and is set again near the end from
                // the reloaded program.
                TieneResumenDePuntos = false;
                ListMenu = new List<MenusAcceso>();
                ListMenu.Clear();
                // Keeps only menus whose PermiteAcceso is true and whose IDMenu is not one of the
                // four excluded ids, in the program's own order.
                List<MenusAcceso> menu = App.CurrentProgram.MenusAcceso.Where(p => p.PermiteAcceso &&
                    p.IDMenu != 913 &&
                    p.IDMenu != 914 &&
                    p.IDMenu != 915 &&
                    p.IDMenu != 917).ToList();

                if (menu != null && menu.Count > 0)
                {
                    // Copies at most the first eight filtered menus. With 10 menus, entries 0 to 7
                    // are added; with 5, all five are added.
                    for (int i = 0; i < 8; i++)
                    {
                        if (i == 7)
                        {
                            if (menu.Count > i)
                                ListMenu.Add(menu[i]);
                        }
                        else
                        {
                            if (menu.Count > i)
                                ListMenu.Add(menu[i]);
                        }
                    }
                }

                //Cargar informacion de usuario
                int idTipoEquipo = Device.RuntimePlatform == "iOS" ? 7 : 4;
                // GetDataUser sets the points badge before the loading popup is dismissed on the
                // next line.
                await GetDataUser(idTipoEquipo);
                App.Instance.ShowPopupLoading(false);

                // Obtener la información de los beneficios del programa
                var c = await DataAccess.DataAccess.GetComercioAsync(Settings.IdCuenta, -1, 0);
                // The list replaced here is later used for HeightList and for the detail
                // navigation methods.
                CommerceList = c;
                // Latitude and longitude stay 0.0, so the widget URL always carries Latitud=0 and
                // Longitud=0.
                var latitud = 0.0;
                var longitud = 0.0;
                // Widget settings come from the fourth entry (index 3) of the main page's widgets.
                // If the instance, the list or that entry is missing, the height falls back to 0
                // and the widget stays hidden. It is visible only with a non-empty URL and a
                // height above 0.
                HeightWidget0 = MainPageViewModel.Instance?.ItemsWidget?.ElementAtOrDefault(3)?.Height ?? 0;
                VisibleWidget0 = !string.IsNullOrEmpty(MainPageViewModel.Instance?.ItemsWidget?.ElementAtOrDefault(3)?.URL) && MainPageViewModel.Instance?.ItemsWidget?.ElementAtOrDefault(3)?.Height > 0;
                // The URL appends account, program and fixed display parameters to the widget's
                // base URL. For base U, account 5 and program 2 it gives
                // U?IDCuenta=5&IDPrograma=2&id_despliegue=home_principal&Latitud=0&Longitud=0.
                if (MainPageViewModel.Instance?.ItemsWidget?.ElementAtOrDefault(3)?.URL != null)
                    if (!string.IsNullOrEmpty(MainPageViewModel.Instance?.ItemsWidget?.ElementAtOrDefault(3)?.URL))
                        UrlWidget0 = new UrlWebViewSource
                        {
                            Url = string.Format(@"{0}?IDCuenta={1}&IDPrograma={2}&", MainPageViewModel.Instance?.ItemsWidget?.ElementAtOrDefault(3)?.URL, App.CurrentAccount.IDCuenta, App.CurrentProgram.IdPrograma) +
                            string.Format(@"id_despliegue=home_principal&Latitud={0}&Longitud={1}", latitud, longitud),
                        };

                // Obtener los banners del programa
                var banners = await DataAccess.DataAccess.GetBannerRestAsync(25, Settings.IdCuenta);
                // The result is assigned as returned; the carousel shows only when it is non-null
                // and has at least one image.
                SliderImages = banners;
                IsVisibleCarousel = ((SliderImages != null) && (SliderImages.Any())) ? true : false;
                // The menu is shown once the banners are loaded.
                VisibleMenu = true;

                // Stores the account's orders on App.CurrentUserAccount, requesting from record 0.
                App.CurrentUserAccount.Orders = await DataAccess.DataAccess.GetPedidosCuenta(new GetCuentaRequest { RegInicial = 0, IDCuenta = Settings.IdCuenta });
                _procesando = true;
                // Registers IdsAvailable with OneSignal, which calls it with the device's ids so
                // the token can be saved.
                OneSignal.Current.IdsAvailable(IdsAvailable);
                var UserName = Settings.UserName;
                var Password = Settings.Password;
                var SessionId = Settings.SessionId;
                var IdRol = Settings.IdRol;
                // Refreshes the master page's current info when that view model already exists.
                if (HomeMasterPageViewModel.Instance != null)
                    HomeMasterPageViewModel.Instance.CargarCurrentInfo();

                // Builds the greeting from the affiliate's short name, for example "Hola Ana".
                Afiliado Afiliado = await DataAccess.DataAccess.DatosAfiliadoAsync(Settings.UserName);
                ShorName = "Hola " + Afiliado.ShortName;
                // The program is reloaded here. The feature flags and required-step checks below
                // read this fresh copy, while the menu filter above used the earlier one.
                App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();

                // Both widget heights come from the first widget entry (index 0), defaulting to 0
                // when it is missing.
                HeightWidget1 = MainPageViewModel.Instance?.ItemsWidget?.ElementAtOrDefault(0)?.Height ?? 0;
                HeightWidget2 = MainPageViewModel.Instance?.ItemsWidget?.ElementAtOrDefault(0)?.Height ?? 0;
                HabilitarCanjePtsXDinero = App.CurrentProgram.HabilitarCanjePtsXDinero;
                // Each commerce adds 159 units, plus 25 for each visible benefit. For 3 commerces,
                // two showing benefit 1 and one showing benefit 2, the result is 477 + 75 = 552.
                HeightList = 159 * CommerceList.Count;
                foreach (var c1 in CommerceList)
                {
                    if (c1.VisibleBeneficio1)
                    {
                        HeightList = HeightList + 25;
                    }
                    if (c1.VisibleBeneficio2)
                    {
                        HeightList = HeightList + 25;
                    }
                }
                TieneResumenDePuntos = App.CurrentProgram.TieneResumenDePuntos;
                // The loading popup is hidden before any required step appears.
                App.Instance.HidePopup();
                // The required steps are checked in order: password update popup, then terms
                // acceptance popup, then navigation to EditUserData. Both popups ignore background
                // taps.
                if (App.CurrentProgram.RequiereActualizarClave)
                {
                    await PopupNavigation.PushAsync(new PopUp_RequiereActualizarClave(CaseEnums.InvokerPopUp_TerminosContrasenia.Beneficios, _PopUpService) { CloseWhenBackgroundIsClicked = false }, true);
                }
                if (App.CurrentProgram.ActualizarTyC)
                {
                    await PopupNavigation.PushAsync(new PopUpAceptacionTerminosYcondiciones(App.CurrentProgram.UrlCondicionesProgramaApp, CaseEnums.InvokerPopUp_TerminosContrasenia.Beneficios) { CloseWhenBackgroundIsClicked = false }, true);
                }
                if (App.CurrentProgram.IDActualizarDatos)
                {
                    App.Instance.HidePopup();
                    _navigationService.NavigateAsync("EditUserData");
                }
            }
            catch (Exception e)
            {
                // Any failure in the sequence hides the loading popup and shows the exception
                // message with an Aceptar button. Properties set before the failure keep their
                // values.
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", e.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }

        /// <summary>
        /// Obtener la informacion del usuario
        /// </summary>
        public async Task GetDataUser(int idTipoEquipo)
        {

            // The account is fetched only when none is cached on App.
            if (App.CurrentUserAccount == null)
            {
                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
            }

            // For example, when App.TipoPunto is "Puntos" the title becomes "Resumen de mis
            // puntos".
            TituloGrafica = "Resumen de mis " + App.TipoPunto.ToLower();

            //Obtener puntos a yvencer de este mes
            PuntosVencimiento = App.CurrentAccount.lstPuntosVencimiento.Any() ?
                App.CurrentAccount.lstPuntosVencimiento.FirstOrDefault() : new PuntosVencimiento();

            // The cast drops the decimals and N0 adds group separators for the current culture, so
            // 1234.9 shows as "1,234" under en-US.
            Puntos = ((int)App.CurrentAccount.SaldoPuntos).ToString("N0");

            // A positive balance shows the available view. A zero balance with points expiring
            // switches to the expiring view: balance 0 and 150 expiring shows "150" in red. With
            // neither, the chart is hidden.
            if ((App.CurrentAccount.SaldoPuntos > 0) || (PuntosVencimiento.PuntosVencen > 0))
            {
                IsPuntosDisponibles = true;
                OnBlueTapped();
                if (App.CurrentAccount.SaldoPuntos == 0)
                {
                    IsPuntosDisponibles = false;
                    OnRedTapped();
                }
            }
            else
            {
                IsVisibleGrafica = false;
            }


        }

        public int HeightWidget0
        {
            get { return _heightWidget0; }
            set { SetProperty(ref _heightWidget0, value); }
        }

        public UrlWebViewSource UrlWidget0
        {
            get { return _urlWidget0; }
            set { SetProperty(ref _urlWidget0, value); }
        }

        public bool VisibleWidget0
        {
            get { return _visibleWidget0; }
            set { SetProperty(ref _visibleWidget0, value); }
        }

        public int HeightWidget1
        {
            get { return _heightWidget1; }
            set { SetProperty(ref _heightWidget1, value); }
        }

        public int HeightWidget2
        {
            get { return _heightWidget2; }
            set { SetProperty(ref _heightWidget2, value); }
        }
        public string ShorName
        {
            get
            {
                return _shorName;
            }
            set
            {
                SetProperty(ref _shorName, value);
            }
        }

        /// <summary>
        /// Bound height of the commerce list, computed in Inicializar from CommerceList.
        /// </summary>
        public int HeightList
        {
            get => _heightList;
            set => SetProperty(ref _heightList, value);
        }

        /// <summary>
        /// Passes CommerceSelected to CommerceBenefits under the key SelectedCommerce. If it is
        /// null, the exception is caught and written to the console and no navigation happens.
        /// </summary>
        public void SelectedCommerce()
        {
            try
            {
                var SelectedCommerceId = CommerceSelected.IDComercio;
                LastTappedItem = CommerceSelected;

                NavigationParameters statusParameter = new NavigationParameters
                {
                    { "SelectedCommerce", LastTappedItem }
                };
                _navigationService.NavigateAsync("CommerceBenefits", statusParameter);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        public Commerce LastTappedItem
        {
            get => _lastTappedItem;
            set => SetProperty(ref _lastTappedItem, value);
        }
        /// <summary>
        /// Copied from the reloaded program in Inicializar.
        /// </summary>
        public bool HabilitarCanjePtsXDinero
        {
            get
            {
                return _HabilitarCanjePtsXDinero;
            }
            set
            {
                SetProperty(ref _HabilitarCanjePtsXDinero, value);
            }
        }

        public bool IsVisibleCarousel
        {
            get => _isVisibleCarousel;
            set => SetProperty(ref _isVisibleCarousel, value);
        }
        /// <summary>
        /// Store Posición
        /// </summary>
        public int Posicion
        {
            get => _pocision;
            set => SetProperty(ref _pocision, value);
        }
        public ObservableCollection<LstImagene> SliderImages
        {
            get => _sliderImages;
            set => SetProperty(ref _sliderImages, value);
        }
        /// <summary>
        /// Store ModelCommerce
        /// </summary>
        public List<Commerce> CommerceList
        {
            get => _Commerce;
            set => SetProperty(ref _Commerce, value);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        /// <summary>
        /// Pushes MyAccountPage on the current stack without waiting for it.
        /// </summary>
        private void NavigateToAccount()
        {
            _navigationService.NavigateAsync(new Uri("MyAccountPage", UriKind.Relative), useModalNavigation: false);
        }
        public int PuntosVencerHeigth
        {
            get => _puntosVencerHeigth;
            set => SetProperty(ref _puntosVencerHeigth, value);
        }

        public bool VisibleMenu
        {
            get => _VisibleMenu;
            set => SetProperty(ref _VisibleMenu, value);
        }

        public List<MenusAcceso> ListMenu
        {
            get => _ListMenu;
            set => SetProperty(ref _ListMenu, value);
        }

        public PuntosVencimiento PuntosVencimiento
        {
            get => _puntosVencimiento;
            set => SetProperty(ref _puntosVencimiento, value);
        }
        /// <summary>
        /// If navigation to ChangePointsForMoney throws, the generic popup shows
        /// App.AppErrorMessage rather than the exception text.
        /// </summary>
        private async void ViewChangePointsForMoney()
        {
            try
            {
                await _navigationService.NavigateAsync(new Uri("ChangePointsForMoney", UriKind.Relative), useModalNavigation: false);
            }
            catch (Exception)
            {
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", App.AppErrorMessage);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        /// <summary>
        /// Same pattern as the points-for-money command, targeting SummaryPointsPage.
        /// </summary>
        private async void ViewSummaryPoint()
        {
            try
            {
                await _navigationService.NavigateAsync(new Uri("SummaryPointsPage", UriKind.Relative), useModalNavigation: false);
            }
            catch (Exception)
            {
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", App.AppErrorMessage);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }
        /// <summary>
        /// Called by OneSignal. It saves the OneSignal user id as TokenRegistro, along with the
        /// platform name, the device id, the program and the authenticated person. On failure it
        /// shows the exception message in the generic popup.
        /// </summary>
        private void IdsAvailable(string userID, string pushToken)
        {
            try
            {
                //userID; El del OneSingnal
                var platform = CrossDeviceInfo.Current.Platform;
                var UUID = CrossDeviceInfo.Current.Id;
                DataAccess.DataAccess.PostGuardarToken(new Models.Custom.RequestGuardarToken
                {
                    IDPrograma = Constants.IdProgram,
                    IDPersona = Settings.IdPersonaAutenticada,
                    IDTipoEquipoOrigen = Constants.EquipoOrigen,// Tipo Movil
                    TokenRegistro = userID,
                    SO = platform.ToString(),
                    CodigoUnico = UUID,
                    Observaciones = "ONESIGNAL"
                });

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

        public Xamarin.Forms.Style EstiloButtonDisponible
        {
            get => _EstiloButtonDisponible;
            set => SetProperty(ref _EstiloButtonDisponible, value);
        }
        public Xamarin.Forms.Style EstiloButtonAVencer
        {
            get => _EstiloButtonAVencer;
            set => SetProperty(ref _EstiloButtonAVencer, value);
        }
        public Xamarin.Forms.Style EstiloLabelDisponible
        {
            get => _EstiloLabelDisponible;
            set => SetProperty(ref _EstiloLabelDisponible, value);
        }
        public Xamarin.Forms.Style EstiloLabelAVencer
        {
            get => _EstiloLabelAVencer;
            set => SetProperty(ref _EstiloLabelAVencer, value);
        }
        /// <summary>
        /// Acciones a realizar al presionar el badge/boton de puntos disponibles
        /// </summary>
        async void OnBlueTapped()
        {
            try
            {
                Puntos = ((int)App.CurrentAccount.SaldoPuntos).ToString("N0");
                PuntosColor = (Color)Application.Current.Resources["VerdeDIsponible"];
                EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerEmpty"];
                EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesFill"];
                EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerEmpty"];
                EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesFill"];
                LabelPuntos = App.CurrentAccount.TipoPunto + " disponibles";
                IsPuntosDisponibles = true;
                IsVisibleGrafica = true;
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center and the badge keeps its previous look.
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Acciones a realizar al presionar el badge/boton de puntos a vencer
        /// </summary>
        async void OnRedTapped()
        {
            try
            {
                Puntos = ((int)PuntosVencimiento.PuntosVencen).ToString("N0");
                PuntosColor = (Color)Application.Current.Resources["RojoAVencer"];
                EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerFill"];
                EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesEmpty"];
                EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerFill"];
                EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesEmpty"];
                LabelPuntos = string.Format("{0:dd/MM/yyyy}", PuntosVencimiento.FechaCorte);
                LabelPuntosAVencer = App.CurrentAccount.TipoPunto + " a vencer el";
                IsPuntosDisponibles = false;
                IsVisibleGrafica = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public int PuntosDisponiblesHeigth
        {
            get => _puntosDisponiblesHeigth;
            set => SetProperty(ref _puntosDisponiblesHeigth, value);
        }
        /// <summary>
        /// Starts true, is set false at the start of Inicializar, and is then taken from the
        /// reloaded program.
        /// </summary>
        public bool TieneResumenDePuntos
        {
            get => _TieneResumenDePuntos;
            set => SetProperty(ref _TieneResumenDePuntos, value);
        }
        public bool IsVisibleGrafica
        {
            get => _isVisibleGrafica;
            set => SetProperty(ref _isVisibleGrafica, value);
        }
        public string LabelPuntos
        {
            get => _labelPuntos;
            set => SetProperty(ref _labelPuntos, value);
        }
        public string LabelPuntosAVencer
        {
            get => _labelPuntosAVencer;
            set => SetProperty(ref _labelPuntosAVencer, value);
        }
        /// <summary>
        /// True while the available view is shown; the two tap handlers and GetDataUser toggle it.
        /// </summary>
        public bool IsPuntosDisponibles
        {
            get => _isPuntosDisponibles;
            set => SetProperty(ref _isPuntosDisponibles, value);
        }
        public Xamarin.Forms.Color PuntosColor
        {
            get => _puntosColor;
            set => SetProperty(ref _puntosColor, value);
        }

        public string Puntos
        {
            get { return _puntos; }
            set { SetProperty(ref _puntos, value); }
        }
        public string TituloGrafica
        {
            get { return _tituloGrafica; }
            set { SetProperty(ref _tituloGrafica, value); }
        }


        #endregion
    }
}
