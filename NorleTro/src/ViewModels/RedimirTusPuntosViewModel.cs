/*
 * Backs the page that lists the ways to redeem the user's points. It builds a menu of at most
 * eight allowed options from the current program, sends a chosen option to its page, and shows a
 * slider of highlighted awards. The constructor reads App.TipoPunto and App.CurrentProgram, so
 * both must be set before the view model is created. Each time the page is shown, OnNavigatedTo
 * reloads the slider from the data access layer and passes it through QuitarProductosRepetidos
 * before binding. SelectedMenu and SelectedProduct log an analytics event before navigating, and
 * the camera-based options ask for camera permission first.
 */
using Acr.UserDialogs;
using NorleTro;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Enums;
using NorleTro.Models.Rest;
using NorleTro.Views;
using MediaManager;
using MvvmHelpers;
using Plugin.Badge.Abstractions;
using Plugin.Connectivity;
using Plugin.DeviceInfo;
using Plugin.Geolocator;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Settings.Abstractions;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using NorleTro.Services;
using Newtonsoft.Json;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Implements INavigationAware, so Prism calls OnNavigatedTo and OnNavigatedFrom as the page is
    /// entered and left.
    /// </summary>
    public class RedimirTusPuntosViewModel : BindableBase, INavigationAware
    {
        INavigationService _navigationService;
        IPageDialogService _dialogService;
        /// <summary>
        /// Shows the generic message popup, used both for load errors and for the camera-denied
        /// notice.
        /// </summary>
        private readonly IDialogService _PopUpService;

        #region Properties
        private ObservableCollection<MenusAcceso> _ListMenu;
        /// <summary>
        /// Filled once in the constructor. SelectedMenu reads it back to find the title of the
        /// chosen option.
        /// </summary>
        public ObservableCollection<MenusAcceso> ListMenu
        {
            get
            {
                return _ListMenu;
            }
            set
            {
                SetProperty(ref _ListMenu, value);
            }
        }

        private ObservableRangeCollection<CatalogAwards> _sliderProduct = new ObservableRangeCollection<CatalogAwards>();
        /// <summary>
        /// OnNavigatedTo replaces the whole collection, and SelectedProduct looks up the tapped
        /// award in it by IDPremio.
        /// </summary>
        public ObservableRangeCollection<CatalogAwards> SliderProdutcs
        {
            get { return _sliderProduct; }
            set { SetProperty(ref _sliderProduct, value); }
        }

        string _tipoPunto;
        public string TipoPunto
        {
            get { return _tipoPunto; }
            set { SetProperty(ref _tipoPunto, value); }
        }

        private string _opredimirtipoPunto;
        /// <summary>
        /// Built once in the constructor from TipoPunto. For example, a TipoPunto of "puntos" gives
        /// "Estas son las opciones para redimir tus puntos".
        /// </summary>
        public string OpRedimirTipoPunto
        {
            get { return _opredimirtipoPunto; }
            set { SetProperty(ref _opredimirtipoPunto, value); }
        }

        private string _redimirtipoPunto;
        public string RedimirTipoPunto
        {
            get { return _redimirtipoPunto; }
            set { SetProperty(ref _redimirtipoPunto, value); }
        }
        #endregion

        public RedimirTusPuntosViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;

            // TipoPunto is copied from App at construction, so a later change to App.TipoPunto
            // does not update the texts built from it.
            TipoPunto = App.TipoPunto;
            OpRedimirTipoPunto = "Estas son las opciones para redimir tus " + TipoPunto;
            RedimirTipoPunto = "Redimir tus " + TipoPunto;
            SliderProdutcs = new ObservableRangeCollection<CatalogAwards>();

            ListMenu = new ObservableCollection<MenusAcceso>();
            ListMenu.Clear();
            // Takes the submenus of the first MenusAcceso entry and keeps those with PermiteAcceso
            // true. That first entry must exist, or the indexing throws.
            var DataMenu = App.CurrentProgram.MenusAcceso[0].SubMenuSeccion.SubMenus.Where(p => p.PermiteAcceso == true).ToList();
            // The menu is filled with at most 8 of the allowed options; with none, it stays
            // empty.
            if (DataMenu != null && DataMenu.Count > 0) //Se muestran como maximo 8 opciones
            {
                foreach (var item in DataMenu)
                {
                    // Options without a BgIcon are skipped and do not count toward the eight, so a
                    // later option that has an icon can take their place.
                    if (!string.IsNullOrEmpty(item.BgIcon) && ListMenu.Count < 8)
                    {
                        ListMenu.Add(item);
                    }
                }               
            }            
        }

        /// <summary>
        /// IDMenu must match an option in ListMenu, because First throws when none does.
        /// </summary>
        public async void SelectedMenu(int IDMenu)
        {
            var par = new NavigationParameters();
            var TitleMenu = ListMenu.Where(a => a.IDMenu == IDMenu).First().MenuTexto;
            par.Add("TitleMenu", TitleMenu);

            /*START ANALYTICS*/
            string var_item = Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Opciones);
            string event_custom = "select_content";
            // kParameterItemID joins the ContentType name and the menu id. For example, IDMenu
            // 1064 gives "Opciones 1064".
            Dictionary<string, string> data = new Dictionary<string, string>()
                    {
                        { "kParameterContentType", var_item },
                        { "ParameterTarget", "" },
                        { "ParameterLocation", ""},
                        { "ParameterType", "" },
                        { "ParameterText", TitleMenu},
                        { "kParameterItemID", var_item + " " + IDMenu.ToString()},
                    };
            // The account id comes from App.CurrentAccount, which must be set when an option is
            // chosen.
            data.Add("kParameterAccount", App.CurrentAccount.IDCuenta.ToString());
            GasCall.Track_Event(event_custom, data);
            /*END ANALYTICS*/

            switch (IDMenu)
            {
                case (int)enumsMenus.OperacionesPermitidas.MuroUrbano:
                    // This option bypasses the navigation service and lets App reset the
                    // navigation stack to the category catalog, so TitleMenu is not passed on.
                    App.Instance.ClearNavigationToCategoryCatalog();
                    break;
                case (int)enumsMenus.OperacionesPermitidas.Novedades:
                    await _navigationService.NavigateAsync("NewsPage", par);
                    break;
                case (int)enumsMenus.OperacionesPermitidas.Misiones:
                    await _navigationService.NavigateAsync("MissionsPage", par);
                    break;
                case (int)enumsMenus.OperacionesPermitidas.Contacto:
                    await _navigationService.NavigateAsync("ContactPage", par);
                    break;
                case (int)enumsMenus.OperacionesPermitidas.Notificaciones:
                    await _navigationService.NavigateAsync("NotificationsPage", par);
                    break;
                case (int)enumsMenus.OperacionesPermitidas.Recibos:
                    await _navigationService.NavigateAsync("BillsPage", par);
                    break;
                case (int)enumsMenus.OperacionesPermitidas.EscanerCodigosPago:
                    // Camera permission is checked first and only requested when not already
                    // granted. If it is still refused, a popup explains why and the method returns
                    // without navigating to ScanCode.
                    var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                    if (status != PermissionStatus.Granted)
                    {
                        status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                        if (status != PermissionStatus.Granted)
                        {
                            var PopupParameters = new DialogParameters();
                            PopupParameters.Add("Message", "Es necesario el acceso a la cámara para poder escanear tu código.");
                            PopupParameters.Add("Button", "Aceptar");
                            PopupParameters.Add("SVGImage", "SVGError.svg");
                            // CloseDialogCallback does nothing, so closing the popup leaves the
                            // user on this page.
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", PopupParameters, CloseDialogCallback);
                            return;
                        }
                    }
                    await _navigationService.NavigateAsync("ScanCode", par);
                    break;
                // Choosing this page's own option does nothing.
                case (int)enumsMenus.OperacionesPermitidas.RedimirTusPuntos:
                    break;
                case (int)enumsMenus.OperacionesPermitidas.TransferirPuntos:
                    // Same permission flow as the payment scanner, but it leads to
                    // ScanTransferPoints.
                    var statusScan = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                    if (statusScan != PermissionStatus.Granted)
                    {
                        statusScan = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                        if (statusScan != PermissionStatus.Granted)
                        {
                            var PopupParameters = new DialogParameters();
                            PopupParameters.Add("Message", "Es necesario el acceso a la cámara para poder escanear tu código.");
                            PopupParameters.Add("Button", "Aceptar");
                            PopupParameters.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", PopupParameters, CloseDialogCallback);
                            return;
                        }
                    }
                    await _navigationService.NavigateAsync("ScanTransferPoints", par);
                    break;
                case (int)enumsMenus.OperacionesPermitidas.CambiarPuntosPorDinero:
                    await _navigationService.NavigateAsync("ChangePointsForMoney", par);
                    break;
                case (int)enumsMenus.OperacionesPermitidas.PagarServiciosPublicos:
                    await _navigationService.NavigateAsync("PublicServicePay", par);
                    break;
                case 1064:
                    await _navigationService.NavigateAsync("BillsDetailPage", par);
                    break;
                // Ids without a case are ignored; their analytics event has already been logged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Nothing is done when leaving the page.
        /// </summary>
        public async void OnNavigatedFrom(INavigationParameters parameters)
        {
            return;
        }

        /// <summary>
        /// Runs on every arrival at the page, so the slider is fetched again each time.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // The loading popup shown here is hidden on both the success path and the failure
                // path.
                App.Instance.ShowPopupLoading(false);

                var _catalogoPremiosDestacados = new Models.Rest.PremiosDestacados();
                // The request uses the account and cluster stored in Settings, not
                // App.CurrentAccount.
                var _requestPremios = new GetCatalogoPremios
                {
                    IDCuenta = Settings.IdCuenta,
                    idCluster = Settings.idCluster
                };
                _catalogoPremiosDestacados = await DataAccess.DataAccess.GetDestacados(_requestPremios);
                // Only DestacadosGrupo1 is shown. QuitarProductosRepetidos changes that list in
                // place. A null group makes its LINQ calls throw, which lands in the catch below.
                SliderProdutcs = new ObservableRangeCollection<CatalogAwards>(QuitarProductosRepetidos(_catalogoPremiosDestacados.DestacadosGrupo1));
                App.Instance.HidePopup();
            }
            catch (Exception ex)
            {
                // On any failure, including the request itself, the exception message is shown as
                // is, and no close callback is passed.
                App.Instance.HidePopup();
                var PopupParameters = new DialogParameters();
                PopupParameters.Add("Message", ex.Message);
                PopupParameters.Add("Button", "Aceptar");
                PopupParameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", PopupParameters);
            }
        }

        /// <summary>
        /// product is an IDPremio. The matching award is passed whole to ProductDetailPage under
        /// "SelectedProduct".
        /// </summary>
        public async void SelectedProduct(int product)
        {
            try
            {
                int premioId = product;
                // If no award matches, itemProducto is null and reading its fields throws. The
                // catch only writes to the console, so nothing is shown and no navigation happens.
                var itemProducto = SliderProdutcs.FirstOrDefault(p => p.IDPremio == premioId);
                /*START ANALYTICS*/
                GasCall.Track_Event("select_item", new Dictionary<string, string>()
                    {
                        {"kParameterItem", itemProducto.IDPremio.ToString()},
                        {"kParameterItemListID", itemProducto.IDCatalogo.ToString()},
                        {"ParameterCategory", itemProducto.IDCategoria.ToString()},
                        {"kParameterItemListName", "redimir_tus_puntos"},
                        {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                    });
                /*END ANALYTICS*/
                var par = new NavigationParameters();
                par.Add("SelectedProduct", itemProducto);
                await _navigationService.NavigateAsync("ProductDetailPage", par);
            }
            catch (Exception e) { Console.WriteLine(e); }
        }

        /// <summary>
        /// Empty callback passed with the camera-denied popup.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Changes ProductList in place and returns that same list, not a copy.
        /// </summary>
        public List<CatalogAwards> QuitarProductosRepetidos(List<CatalogAwards> ProductList)
        {
            List<CatalogAwards> ProductList1 = new List<CatalogAwards>();
            var response = ProductList;
            // ProductList1 receives the items that are not the first of their IDPremio group, as
            // compared by Except's equality for CatalogAwards. Except also drops repeated elements
            // from its result.
            ProductList1 = ProductList.Except(ProductList.GroupBy(a => a.IDPremio.ToString()).Select(ss => ss.FirstOrDefault())).ToList();
            int xCantidad = 0;
            int xContador = 0;
            // The loop bound comes from the duplicates list that is indexed with i.
            var totalRepetidos = ProductList1.Count();
            if (ProductList1.Count() > 0)
            {
                for (int i = 0; i < totalRepetidos; i++)
                {
                    // Counts items whose IDPremio text starts with the duplicate's id, ignoring
                    // case, so id 12 also counts 123.
                    xCantidad = ProductList.
                        Where(s => s.IDPremio.ToString().StartsWith(ProductList1[i].IDPremio.ToString(), StringComparison.CurrentCultureIgnoreCase)).
                        Count();

                    // Each duplicate is handled at most once; otherwise the else branch returns
                    // the list as it stands.
                    if (xCantidad > 1 && xContador < ProductList1.Count())
                    {
                        // Worked example with IDs [5, 7, 5]: ProductList1 holds the second 5 and
                        // xCantidad is 2. RemoveAll drops both 5s, then the second 5 is added
                        // back, giving [7, 5], with one copy kept and moved to the end.
                        var AuxData = ProductList1[i];
                        Console.WriteLine(" Encontrado: " + xCantidad.ToString());
                        ProductList.RemoveAll(x => x.IDPremio.ToString() == AuxData.IDPremio.ToString());
                        ProductList.Add(AuxData);
                        xContador = xContador + 1;
                    }
                    else
                    {
                        Console.WriteLine(" No Encontrado: " + xCantidad.ToString());
                        response = ProductList;
                        break;
                    }
                }
            }
            else
                response = ProductList;
            // response points to ProductList from the start, so it holds the removals above even
            // when the loop ends without reaching the else branch.
            return response;
        }
    }
}
