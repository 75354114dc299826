/*
 * Backs a catalog screen of awards. Construction starts loading the account's catalog programs,
 * and each arrival on the page fetches the chosen category's awards page by page, merges them into
 * ProductList and keeps a copy in ProductListBackUp. Searching filters that copy back into
 * ProductList, while sorting reorders whatever ProductList currently holds, so a new search
 * discards an earlier sort. Picking a catalog from an action sheet reloads the awards for that
 * program, and the tap, cart and account commands navigate away. Cart badges, analytics events and
 * error popups are pushed to shared App, page and tracking singletons along the way.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Services.Dialogs;
using Prism.Mvvm;
using Prism.Navigation;
using NorleTro.Models.Rest;
using System.Threading.Tasks;
using System.Linq;
using Plugin.DeviceInfo;
using NorleTro.Models.Custom;
using Prism.Services;
using NorleTro.DataAccess;
using NorleTro.Views;
using System.ComponentModel;
using Acr.UserDialogs;
using NorleTro.Models;
using Plugin.DeviceInfo.Abstractions;
using Xamarin.Essentials;
using Xamarin.Auth;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using NorleTro.Services;
using Microsoft.AppCenter.Crashes;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Prism calls OnNavigatedTo on each arrival, and that is where the awards list is actually
    /// fetched; the constructor only prepares state and starts the catalog-program load.
    /// </summary>
    public class CatalogPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;
        /// <summary>
        /// Reassigned by every construction, so it always points at the most recently created
        /// instance.
        /// </summary>
        public static CatalogPageViewModel Instance;


        private string _searchQuery;

        private string _title;
        private string _userPoints;
        private CatalogAwards _lastTappedItem;
        /// <summary>
        /// The list the page binds to. Because it is a plain List, adding items raises no change
        /// notification through SetProperty; only assigning a different list does.
        /// </summary>
        private List<CatalogAwards> _productList;
        /// <summary>
        /// Full result of the last load; search filters from this copy so that a narrowed
        /// ProductList never loses items for the next query.
        /// </summary>
        private List<CatalogAwards> _productListBackUp;
        /// <summary>
        /// Scratch list written by QuitarProductosRepetidos to hold the second and later copies of
        /// each IDPremio.
        /// </summary>
        private List<CatalogAwards> _productList1;
        private List<CatalogProgram> _listCatalog;

        public CatalogPageViewModel(INavigationService navigationService, IDialogService PopUpService, IPageDialogService dialogService)
        {
            // Any exception during setup is swallowed, leaving the remaining commands and lists
            // unassigned.
            try
            {
                Instance = this;
                _navigationService = navigationService;
                _dialogService = dialogService;
                _PopUpService = PopUpService;
                ProductList = new List<CatalogAwards>();
                ProductList1 = new List<CatalogAwards>();
                ProductListBackUp = new List<CatalogAwards>();
                // N0 adds the current culture's group separators and drops decimals, e.g. a
                // balance of 12345 becomes 12,345 followed by the point type name.
                UserPoints = string.Format("{0:N0} {1}", App.CurrentUserAccount.Points.Saldo, App.TipoPunto);
                ItemTappedCommand = new DelegateCommand(OnItemTapped);
                SearchCommand = new DelegateCommand(SearchProduct);
                OrderCommand = new DelegateCommand(OrderProductDialog);
                CatalogCommand = new DelegateCommand(CatalogDialog);
                NavigateToCartCommand = new DelegateCommand(NavigateToCart);
                NavigateToAccountCommand = new DelegateCommand(NavigateToAccount);
                // Starts empty so the first OnNavigatedTo loads the catalog instead of running a
                // search.
                SearchQuery = "";
                LastTappedItem = null;
                ListCatalog = new List<CatalogProgram>();
                // Inicializar is async void and not awaited, so the constructor returns before
                // ListCatalog is filled; CatalogDialog shows no entries until that load finishes.
                Inicializar();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Category filter sent with every awards request; -1 when the category's IDCodigo is 0.
        /// </summary>
        public int CatId { get; set; }
        public string UserPoints
        {
            get => _userPoints;
            set => SetProperty(ref _userPoints, value);
        }
        public List<CatalogAwards> ProductList
        {
            get => _productList;
            set => SetProperty(ref _productList, value);
        }
        public List<CatalogAwards> ProductListBackUp
        {
            get => _productListBackUp;
            set => SetProperty(ref _productListBackUp, value);
        }
        public List<CatalogAwards> ProductList1
        {
            get => _productList1;
            set => SetProperty(ref _productList1, value);
        }

        public CatalogAwards LastTappedItem
        {
            get => _lastTappedItem;
            set => SetProperty(ref _lastTappedItem, value);
        }
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        /// <summary>
        /// Record offset for the first page request; reset to 0 on each navigation.
        /// </summary>
        public int IndexReg { get; set; }
        /// <summary>
        /// Total record count reported by the service on the first returned award, used to decide
        /// how many further pages GetCatalog requests.
        /// </summary>
        public int TotalRegs { get; set; }
        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                SetProperty(ref _searchQuery, value);
            }
        }

        public List<CatalogProgram> ListCatalog
        {
            get => _listCatalog;
            set => SetProperty(ref _listCatalog, value);
        }
        public DelegateCommand ItemTappedCommand { get; set; }
        public DelegateCommand SearchCommand { get; set; }
        public DelegateCommand OrderCommand { get; set; }
        public DelegateCommand CatalogCommand { get; set; }
        public DelegateCommand NavigateToCartCommand { get; set; }
        public DelegateCommand NavigateToAccountCommand { get; set; }
        public CatalogCategory Category { get; set; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }
        /// <summary>
        /// Sends the cart quantity, summed over Amount rather than counted by line, to the catalog
        /// page badge: two lines with amounts 2 and 3 show 5, while a missing or empty cart shows
        /// 0. The tabbed page badge is refreshed in both cases.
        /// </summary>
        private static void ActualizacionBadge()
        {
            if (App.Cart != null && App.Cart.Items != null && App.Cart.Items.Count > 0)
            {
                int TotalCart = App.Cart.Items.Sum(P => P.Amount);
                CatalogPage.Instance.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
            }
            else
            {
                CatalogPage.Instance.UpdateBadge(0);
            }
            MainPage_Tabbed.instance.UpdateBadge(true);
        }
        /// <summary>
        /// Runs on every arrival, including a return from product detail, so the awards are fetched
        /// again each time unless a search query is still set.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // The category is read from the parameters only the first time; later arrivals
                // keep the stored one even if a different Category is passed.
                if (Category is null)
                {
                    Category = (CatalogCategory)parameters["Category"];
                }
                if (Category.IDCodigo == 0)
                {
                    CatId = -1;
                }
                else
                {
                    CatId = Category.IDCodigo;
                }
                Title = Category.Descripcion1;
                IndexReg = 0;
                ActualizacionBadge();
                // An active query re-filters the previous backup instead of fetching; otherwise
                // the awards are fetched with catalog id 99999.
                if (string.IsNullOrEmpty(SearchQuery))
                {
                    GetCatalog(99999);
                }
                else
                {
                    SearchProduct();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Requests every catalog program for the stored account and stores the result for
        /// CatalogDialog. On failure it hides the popup and shows the exception message in the
        /// generic message dialog.
        /// </summary>
        public async void Inicializar()
        {
            try 
            {
                List<CatalogProgram> l = await DataAccess.DataAccess.GetCatalogoValeFiel(new GetCatalogoPrograma()
                {
                    IDTipoCatalogo = -32768,
                    SeleccionarTodos = true,
                    IDCuenta = Helpers.Settings.IdCuenta,
                    IDEstadoCatalogo = -32768
                });
                ListCatalog = l;
            }
            catch (Exception ex)
            {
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

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Works on the argument list in place: for each extra copy of an id it removes every item
        /// with that id and appends the extra copy. The loop stops at the first id that is not
        /// repeated or once the counter cap is reached, and then returns the list as it stands.
        /// </summary>
        public List<CatalogAwards> QuitarProductosRepetidos(List<CatalogAwards> ProductList)
        {
            ProductList1 = new List<CatalogAwards>();
            // Except removes the first item of each IDPremio group, using the type's default
            // equality, so ProductList1 holds only later copies; ids 5, 7, 5 leave just the second
            // 5.
            ProductList1 = ProductList.Except(ProductList.GroupBy(a => a.IDPremio.ToString()).Select(ss => ss.FirstOrDefault())).ToList();
            int IndexA = 0;
            int Contador = 0;
            List<CatalogAwards> ProductosSinRepetir = new List<CatalogAwards>();
            var nCountAux = ProductList.Count() - 1;
            if (ProductList1.Count() > 0)
            {
                for (int i = 0; i < nCountAux; i++)
                {
                    // Matches by prefix of the id text, so an extra copy with id 12 also counts
                    // items whose id is 123.
                    IndexA = ProductList.Count(s => s.IDPremio.ToString().StartsWith(ProductList1[i].IDPremio.ToString(), StringComparison.CurrentCultureIgnoreCase));

                    // Contador caps the handled ids at one fewer than the number of extra copies.
                    if (IndexA > 1 && Contador < ProductList1.Count() - 1)
                    {
                        var AuxData = ProductList1[i];
                        System.Console.WriteLine(" Encontrado: " + IndexA.ToString());
                        // After this pair of steps one item for the id remains, moved to the end
                        // of the list.
                        ProductList.RemoveAll(x => x.IDPremio.ToString() == AuxData.IDPremio.ToString());
                        ProductList.Add(AuxData);
                        Contador++;
                        continue;
                    }
                    else
                    {
                        System.Console.WriteLine(" No Encontrado: " + IndexA.ToString());
                        ProductosSinRepetir = ProductList;
                        break;
                    }
                }
            }
            else
            {
                ProductosSinRepetir = ProductList;
            }
            return ProductosSinRepetir;
        }
        /// <summary>
        /// Filters the backup, not the shown list, so each search starts from the full load.
        /// </summary>
        private async void SearchProduct()
        {
            try
            {
                if (SearchQuery.Length > 0)
                {
                    // Only the query has its accents stripped and is trimmed; ValorBusqueda is
                    // compared as stored, with both sides upper-cased for a case-insensitive
                    // substring match.
                    string tmpSearchQuery = SearchQuery.RemoveDiacritics().Trim();

                    ProductList = ProductListBackUp.FindAll(p => p.ValorBusqueda.ToUpper().Contains(tmpSearchQuery.ToUpper()));

                    // Analytics receives the outcome as text rather than as a boolean.
                    var ResultsExist = ProductList.Count == 0 ? "Falso" : "Verdadero";

                    GasCall.Track_Event("search", new Dictionary<string, string>
                        {
                        { "ParameterTarget", "seleccion_item" },
                        { "ParameterLocation", "buscador" },
                        { "ParameterType","button" },
                        { "kParameterSearchTerm",SearchQuery},
                        { "ParameterResults", ResultsExist.ToString()},
                        {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                        });

                    // On no match the dialog quotes the untrimmed query, then the full list is
                    // restored and the query cleared, so the next OnNavigatedTo reloads instead of
                    // searching.
                    if (ProductList.Count == 0)
                    {
                        DialogParameters parameters = new DialogParameters
                        {
                            { "Message", "No se encontraron resultados para: " + SearchQuery},
                            { "Button", "Aceptar" },
                            { "SVGImage", "SVGError.svg" }
                        };
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                        ProductList = ProductListBackUp;
                        SearchQuery = string.Empty;
                    }
                }
                else
                {
                    // An empty query restores the full list.
                    ProductList = ProductListBackUp;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Passed to ShowDialog for the no-results dialog; closing that dialog triggers nothing
        /// further.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        /// <summary>
        /// Builds one action sheet entry for each program loaded into ListCatalog, with a cancel
        /// button and no bottom-sheet layout.
        /// </summary>
        private void CatalogDialog()
        {
            ActionSheetConfig config = new ActionSheetConfig()
                                .SetTitle("Seleccione un Catálogo")
                                .SetCancel("Cancelar", null, null)
                                .SetUseBottomSheet(false);

            foreach (CatalogProgram catalogo in ListCatalog)
            {
                // A foreach variable is captured fresh on each iteration in C# 5 and later, so
                // each button reloads its own catalog.
                config.Add(catalogo.Nombre, () => {
                    ShowCatalog(catalogo);
                }, null);
            }
            UserDialogs.Instance.ActionSheet(config);
        }

        /// <summary>
        /// Clearing first makes the previous catalog's awards disappear while the new ones load.
        /// </summary>
        private void ShowCatalog(CatalogProgram catalog)
        {
            ProductList = new List<CatalogAwards>();
            GetCatalog(catalog.IDCatalogo);
        }

        private void OrderProductDialog()
        {
            ActionSheetConfig config = new ActionSheetConfig()
                                .SetTitle("Selecciona una opción")
                                .SetCancel("Cancelar", null, null)
                                .SetUseBottomSheet(false);
            // The labels map to the keys OrderResult compares. The point-based keys embed
            // App.TipoPunto, so both methods must read the same value.
            config.Add("Nombre Ascendente A-Z", () => OrderResult("A-Z ASC"));
            config.Add("Nombre Descendente Z-A", () => OrderResult("A-Z DESC"));
            config.Add(App.TipoPunto + " Menor a Mayor", () => OrderResult("ASC " + App.TipoPunto));
            config.Add(App.TipoPunto + " Mayor a Menor", () => OrderResult("DESC " + App.TipoPunto));
            UserDialogs.Instance.ActionSheet(config);

        }

        /// <summary>
        /// Sorts only the list currently shown, which may be a search result. An unrecognised key
        /// changes nothing but is still tracked.
        /// </summary>
        private void OrderResult(string order)
        {
            GasCall.Track_Event("ItemsFilter", new Dictionary<string, string>
                {
                    { "ParameterTarget", "seleccion_item" },
                    { "ParameterLocation", "filtro" },
                    { "ParameterType", "button" },
                    { "ParameterText", order },
                });
            if (order == "A-Z ASC")
            {
                // LINQ OrderBy is stable, so items with equal names keep their current relative
                // order.
                ProductList = ProductList.OrderBy(o => o.Nombre).ToList();
            }
            else if (order == "A-Z DESC")
            {
                ProductList = ProductList.OrderByDescending(o => o.Nombre).ToList();
            }
            else if (order == "ASC " + App.TipoPunto)
            {
                ProductList = ProductList.OrderBy(o => o.Puntos).ToList();
            }
            else if (order == "DESC " + App.TipoPunto)
            {
                ProductList = ProductList.OrderByDescending(o => o.Puntos).ToList();
            }
        }

        /// <summary>
        /// Expects the view to set LastTappedItem before the command runs; its fields feed both the
        /// analytics event and the navigation parameter.
        /// </summary>
        private void OnItemTapped()
        {
            NavigationParameters parameters = new NavigationParameters {
                { "SelectedProduct", LastTappedItem }
            };
            string product = JsonConvert.SerializeObject(LastTappedItem);
            GasCall.Track_Event("select_item", new Dictionary<string, string>
                        {
                        { "ParameterTarget", "seleccion_item" },
                        { "ParameterLocation", "catalogo" },
                        { "ParameterType", "button" },
                        { "ParameterText", LastTappedItem.Nombre},
                        { "kParameterValue", LastTappedItem.Puntos.ToString() },
                        { "kParameterItem", LastTappedItem.IDPremio.ToString() },
                        { "kParameterItemListID", LastTappedItem.IDCatalogo.ToString() },
                        { "ParameterCategory", LastTappedItem.IDCategoria.ToString() },
                        { "kParameterItemListName", "catalogo" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                        });
            // Not awaited, so the command returns before navigation completes.
            _navigationService.NavigateAsync("ProductDetailPage", parameters);
        }

        /// <summary>
        /// Fetches the first page from IndexReg, takes the total from its first award, then
        /// requests the remaining pages and merges them by IDPremio. Any ids still repeated
        /// afterwards trigger the cleanup below. The loading popup is hidden in finally on every
        /// path.
        /// </summary>
        private async void GetCatalog(int idCatalogo)
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                List<CatalogAwards> p1 = await DataAccess.DataAccess.GetPermiosValeFiel(new GetCatalogoPremios()
                {
                    IDTipoCatalogo = -1,
                    SeleccionarTodos = true,
                    IDCategoria = CatId,
                    RegInicial = IndexReg,
                    PuntosDesde = 0,
                    PuntosHasta = 9999999,
                    Nombre = "",
                    IDOrdenamientoNuevo = App.CurrentProgram.IDOrdenamientoPremios,
                    IDIdioma = Constants.IdIdioma,
                    IDPersona = Helpers.Settings.IdPersonaAutenticada,
                    IDCuenta = Helpers.Settings.IdCuenta,
                    IDCatalogo = idCatalogo,
                    IDPersonaUsuario = Helpers.Settings.IdPersonaAutenticada,
                    PermitePtosVariables = false,
                    PermiteAlianzas = false
                });
                ProductList = p1;
                int productCount = ProductList.Count();
                // An empty first page gives TotalRegs 0.
                TotalRegs = ProductList?.Count > 0 ? (ProductList?[0]?.TotalRegs ?? 0) : 0;
                // Steps by the first page's size: a first page of 20 with TotalRegs 45 requests
                // offsets 20 and 40. With an empty first page both bounds are 0, so the loop does
                // not run.
                for (int i = productCount; i < TotalRegs; i += productCount)
                {
                    // Pages are fetched one after another. LoadMoreData returns an empty list on
                    // failure, so a failed page is skipped rather than ending the load.
                    foreach (var premio in await LoadMoreData(i, idCatalogo))
                    {
                        // Only ids not yet present are added, so repeats can remain only from the
                        // first page.
                        if (ProductList.Where(x => x.IDPremio == premio.IDPremio).ToList().Count() <= 0)
                            ProductList.Add(premio);
                    }
                }
                var duplicateKeys = ProductList.GroupBy(x => x.IDPremio.ToString()).Where(x => x.Count() > 1).ToList();

                if (duplicateKeys.Count > 0)
                {
                    for (int i = 0; i < duplicateKeys.Count(); i++)
                    {
                        var CatalogAward = duplicateKeys[i].First();
                        // Group keys are unique, so this finds the group itself plus any whose key
                        // contains this id as a substring, e.g. key 12 also matches 112 and 123.
                        var productos = duplicateKeys.Where(x => x.Key.Contains(CatalogAward.IDPremio.ToString())).ToList();

                        for (int j = 0; j < productos.Count(); j++)
                        {
                            int CountRepeted = 0;
                            CountRepeted = productos[j].Count() - 1;
                            if (CountRepeted > 0)
                            {
                                // Keeps just the group's first copy, appended at the end of the
                                // list.
                                ProductList.RemoveAll(x => x.IDPremio.ToString() == CatalogAward.IDPremio.ToString());
                                ProductList.Add(CatalogAward);
                                break;
                            }
                        }
                    }
                    List<CatalogAwards> ProductListAux = new List<CatalogAwards>();
                    // With the list's own count as page size, Paginado yields the cleaned items in
                    // order. The copy then becomes both the shown list and the backup, and is
                    // handed to the page.
                    ProductListAux = new List<CatalogAwards>(Paginado(QuitarProductosRepetidos(ProductList), ProductList.Count()).ToList());
                    App.Instance.HidePopup();
                    ProductList = ProductListAux;
                    ProductListBackUp = ProductList;
                    CatalogPage.Instance.asignarProductosSinRepetir(ProductList);
                }
                else
                {
                    // Without repeats the fetched list becomes the search backup as it is.
                    ProductListBackUp = ProductList;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center and shown with the exception's message.
                Crashes.TrackError(ex);
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters
                                {
                                    { "Message", ex.Message },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" }
                                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
            finally
            {
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Lazily re-emits the sequence one page at a time. The page count is (count + size) /
        /// size, so 45 items with size 20 give 3 pages of 20, 20 and 5; an exact multiple adds a
        /// final empty page. An empty sequence yields nothing.
        /// </summary>
        private static IEnumerable<T> Paginado<T>(IEnumerable<T> objectList, int PageSize)
        {
            int page = 0;
            int i_Salida = objectList.Count();
            int pageCount = (i_Salida + PageSize) / PageSize;
            if (i_Salida < 1) yield break;
            while (page < pageCount)
            {
                List<T> objTemp = objectList.Skip(PageSize * page).Take(PageSize).ToList();
                foreach (var objeto in objTemp)
                {
                    yield return objeto;
                }
                page++;
            }
        }

        /// <summary>
        /// Sends the same request as GetCatalog's first page except for the offset. On failure it
        /// reports and shows the error and returns an empty list so that the caller's loop
        /// continues.
        /// </summary>
        private async Task<List<CatalogAwards>> LoadMoreData(int index, int idCatalogo)
        {
            try
            {
                return await DataAccess.DataAccess.GetPermiosValeFiel(new GetCatalogoPremios()
                {
                    IDTipoCatalogo = -1,
                    SeleccionarTodos = true,
                    IDCategoria = CatId,
                    RegInicial = index,
                    PuntosDesde = 0,
                    PuntosHasta = 9999999,
                    Nombre = "",
                    IDOrdenamientoNuevo = App.CurrentProgram.IDOrdenamientoPremios,
                    IDIdioma = Constants.IdIdioma,
                    IDPersona = Helpers.Settings.IdPersonaAutenticada,
                    IDCuenta = Helpers.Settings.IdCuenta,
                    IDCatalogo = idCatalogo,
                    IDPersonaUsuario = Helpers.Settings.IdPersonaAutenticada,
                    PermitePtosVariables = false,
                    PermiteAlianzas = false
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters
                                {
                                    { "Message", ex.Message },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" }
                                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
                return new List<CatalogAwards>();
            }
        }

        /// <summary>
        /// Tracks a view_cart event with the account id, then navigates without awaiting.
        /// </summary>
        private void NavigateToCart()
        {
            GasCall.Track_Event("view_cart", new Dictionary<string, string>
                        {
                        { "ParameterTarget", "seleccion_item" },
                        { "ParameterLocation", "cabecera" },
                        { "ParameterType", "button" },
                        {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                        });
            _navigationService.NavigateAsync("ShoppingCartPage");
        }

        private void NavigateToAccount()
        {
            _navigationService.NavigateAsync("MyAccountPage");
        }

    }
}
