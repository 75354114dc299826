/*
 * Backs the app's master menu page. It shows the user's first name, a formatted point balance and
 * a version label, builds the menu from the program's access list, and routes navigation. The
 * constructor stores itself in the static Instance, then navigates to a pending redirect page or
 * to the program's default home. Menu entries and the home shortcut all navigate inside a
 * NavigationPage. The balance and orders can be refreshed on demand, and closing the session asks
 * for confirmation when the cart holds items.
 */
using MvvmHelpers;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Enums;
using NorleTro.Models.Rest;
using Xamarin.Forms;
using SkiaSharp;
using NorleTro.Util;
using System.Collections.Specialized;
using System.Globalization;
using FFImageLoading;
using FFImageLoading.Transformations;
using Microsoft.AppCenter.Crashes;
using MenuItem = NorleTro.Models.MenuItem;

namespace NorleTro.ViewModels
{
    public class HomeMasterPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Points to the most recently constructed instance; it is set in the constructor.
        /// </summary>
        public static HomeMasterPageViewModel Instance;
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Guard flag that keeps overlapping BuildMenu calls from rebuilding the list at the same
        /// time; it is reset on both success and failure.
        /// </summary>
        private bool _procesando;
        private ObservableRangeCollection<MenuItem> _menuList;
        private string _saldo;
        private readonly IDialogService _PopUpService;
        private string _UserFullName;
        /// <summary>
        /// The version label gets a preproduction prefix when DataAccess.Ambiente is 2.
        /// </summary>
        private string _version = DataAccess.DataAccess.Ambiente == 2 ? "Preproducción Versión " + Constants.Version : "Versión " + Constants.Version;

        public HomeMasterPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            Instance = this;
            // The balance is truncated to int and formatted with the invariant culture, so 12345.7
            // becomes "12,345" followed by a space and App.TipoPunto. App.CurrentUserAccount and
            // its Points must already be loaded when the constructor runs.
            Saldo =
                string.Format(CultureInfo.InvariantCulture, "{0:N0} {1}", (int)App.CurrentUserAccount.Points.Saldo, App.TipoPunto);
            NavigateCommand = new DelegateCommand<string>(Navigate);
            ItemTappedCommand = new DelegateCommand(OnItemTapped);
            CloseSessionCommand = new DelegateCommand(CloseSession);
            RefreshUserCommand = new DelegateCommand(RefresUserAsync);
            // Inicializar is async void and is not awaited, so the navigation below starts before
            // the account and program reloads have finished.
            Inicializar();
            // A non-empty App.PageRedirect takes priority over the default home page.
            if (!String.IsNullOrEmpty(App.PageRedirect))
            {
                Navigate(AppPages.NavigationPage.ToString() + "/" + App.PageRedirect);
            }
            else
            {
                try
                {
                    // A HomeDefault of HOME_BENEFICIOS selects the benefits home; any other value
                    // selects the regular MainPage.
                    if (App.CurrentProgram.HomeDefault == "HOME_BENEFICIOS")
                    {
                        Navigate(AppPages.NavigationPage.ToString() + "/" + AppPages.MainPage_HomeBeneficios.ToString());
                    }
                    else
                    {
                        Navigate(AppPages.NavigationPage.ToString() + "/" + AppPages.MainPage.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Navigate(AppPages.NavigationPage.ToString() + "/" + App.PageRedirect);
                }
            }
        }

        /// <summary>
        /// Loads the account only when none is cached, updates the displayed name, and always
        /// fetches the program again.
        /// </summary>
        public async void Inicializar()
        {
            if (App.CurrentUserAccount == null)
            {
                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
            }
            UpdateUserName();
            App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
        }

        public void UpdateUserName()
        {
            // Shows only the text before the first space of the user's name; a name without spaces
            // is shown whole.
            UserFullName = App.CurrentUserAccount.User.Name.Split(' ')[0];
        }

        public ObservableRangeCollection<MenuItem> MenuList
        {
            get => _menuList;
            set => SetProperty(ref _menuList, value);
        }

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        /// <summary>
        /// Set through the view's binding before ItemTappedCommand runs; OnItemTapped reads it.
        /// </summary>
        public MenuItem MenuItemSelected { get; set; }

        public string UserFullName
        {
            get => _UserFullName;
            set => SetProperty(ref _UserFullName, value);
        }

        public string Saldo
        {
            get => _saldo;
            set => SetProperty(ref _saldo, value);
        }
        public DelegateCommand<string> NavigateCommand { get; set; }
        public DelegateCommand RefreshUserCommand { get; }
        public DelegateCommand CloseSessionCommand { get; }
        public DelegateCommand ItemTappedCommand { get; set; }

        /// <summary>
        /// Async void, so callers cannot wait for the program to be refreshed.
        /// </summary>
        public async void CargarCurrentInfo()
        {
            App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
        }
        /// <summary>
        /// Rebuilds MenuList from App.CurrentProgram.MenusAcceso, adding an item only for entries
        /// that allow access and have a recognized menu id.
        /// </summary>
        public async void BuildMenu()
        {
            try
            {
                if (!_procesando)
                {
                    App.Instance.HidePopup();
                    _procesando = true;
                    // A new collection replaces the old one before any item is added, so the bound
                    // list starts empty.
                    MenuList = new ObservableRangeCollection<MenuItem>();
                    List<MenuItem> menus = new List<MenuItem>();
                    foreach (MenusAcceso item in App.CurrentProgram.MenusAcceso)
                    {
                        if (item.PermiteAcceso)
                        {
                            switch (item.IDMenu)
                            {
                                // MISDATOS produces no entry even when access is allowed; ids that
                                // match no case fall to default and are skipped as well.
                                case (int)CaseEnums.Paginas.MISDATOS:
                                    break;
                                case (int)CaseEnums.Paginas.INICIO:
                                    // Score is a fixed number per page, except for the scanner and
                                    // points-transfer entries, which take the menu's IDPagina.
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.MainPage.ToString()}", ImageUrl = "home.png", Name = item.MenuTexto, Score = 1 });
                                    break;
                                case (int)CaseEnums.Paginas.MICUENTA:
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.MyAccountPage.ToString()}", ImageUrl = "account.png", Name = item.MenuTexto, Score = 3 });
                                    break;
                                case (int)CaseEnums.Paginas.NOTICIAS:
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.NewsPage.ToString()}", ImageUrl = "news.png", Name = item.MenuTexto, Score = 4 });
                                    break;
                                case (int)CaseEnums.Paginas.CATALOGO:
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.CategoryCatalogPage.ToString()}", ImageUrl = "catalog.png", Name = item.MenuTexto, Score = 5 });
                                    break;
                                case (int)CaseEnums.Paginas.MISIONES:
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.MissionsPage.ToString()}", ImageUrl = "image.png", Name = item.MenuTexto, Score = 11 });
                                    break;
                                case (int)CaseEnums.Paginas.CONTACTENOS:
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.ContactPage.ToString()}", ImageUrl = "contact.png", Name = item.MenuTexto, Score = 10 });
                                    break;
                                case (int)CaseEnums.Paginas.NOTIFICACIONES:
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.NotificationsPage.ToString()}", ImageUrl = "bell.png", Name = item.MenuTexto, Score = 12 });
                                    break;
                                case (int)CaseEnums.Paginas.FACTURAS:
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.BillsDetailPage.ToString()}", ImageUrl = "bills.png", Name = item.MenuTexto, Score = 13 });
                                    break;
                                case (int)CaseEnums.Paginas.SCANNER:
                                    // The scanner and transfer items fall back to fixed labels
                                    // when the menu text is empty.
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.ScanCode.ToString()}", ImageUrl = "airplane.png", Name = string.IsNullOrEmpty(item.MenuTexto) ? "ESCANEAR CÓDIGO" : item.MenuTexto, Score = item.IDPagina });
                                    break;
                                case (int)CaseEnums.Paginas.TRANSFERENCIAPUNTOS:
                                    menus.Add(new MenuItem { PathPage = $"{AppPages.NavigationPage.ToString()}/{AppPages.ScanTransferPoints.ToString()}", ImageUrl = "airplane.png", Name = string.IsNullOrEmpty(item.MenuTexto) ? "TRANFERENCIA PUNTOS" : item.MenuTexto, Score = item.IDPagina });
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // The collected items are added in a single AddRange call once the loop has
                    // finished.
                    MenuList.AddRange(menus, NotifyCollectionChangedAction.Add);
                    _procesando = false;
                    App.Instance.HidePopup();
                }
            }
            catch (Exception ex)
            {
                _procesando = false;
                App.Instance.HidePopup();
                Crashes.TrackError(ex);
            }
        }
        private void OnItemTapped()
        {
            // The home entry is matched by its display name INICIO rather than by its path, and
            // the home page is chosen again from HomeDefault.
            if (MenuItemSelected.Name == "INICIO")
            {
                if (App.CurrentProgram.HomeDefault == "HOME_BENEFICIOS")
                {
                    Navigate($"{AppPages.NavigationPage.ToString()}/{AppPages.MainPage_HomeBeneficios.ToString()}");
                }
                else
                {
                    Navigate($"{AppPages.NavigationPage.ToString()}/{AppPages.MainPage.ToString()}");
                }
            }
            else
            {
                Navigate(MenuItemSelected.PathPage);
            }
        }
        /// <summary>
        /// Uses the same HomeDefault rule as the constructor and OnItemTapped.
        /// </summary>
        public void RedireccionInicio()
        {
            if (App.CurrentProgram.HomeDefault == "HOME_BENEFICIOS")
            {
                Navigate($"{AppPages.NavigationPage.ToString()}/{AppPages.MainPage_HomeBeneficios.ToString()}");
            }
            else
            {
                Navigate($"{AppPages.NavigationPage.ToString()}/{AppPages.MainPage.ToString()}");
            }
        }
        /// <summary>
        /// NavigateAsync is not awaited and its result is discarded.
        /// </summary>
        private void Navigate(string name)
        {
            _navigationService.NavigateAsync(name);
        }

        /// <summary>
        /// Asks for confirmation only when the cart has items, and answering No keeps the session.
        /// In every other case the session is deleted and navigation is reset to the login page.
        /// </summary>
        private async void CloseSession()
        {
            try
            {
                if (App.Cart != null && App.Cart.Items.Any())
                {
                    var bytes = System.Text.Encoding.Default.GetBytes("Tiene productos en el carrito ¿Está seguro que desea salir?");
                    var myUnicodeString = System.Text.Encoding.UTF8.GetString(bytes);
                    if (await _dialogService.DisplayAlertAsync(string.Empty,
                        myUnicodeString,
                        "Si", "No"))
                    {
                        Settings.DeleteSession();
                        App.Instance.ClearNavigationToLogin();
                    }
                }
                else
                {
                    Settings.DeleteSession();
                    App.Instance.ClearNavigationToLogin();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the loading popup, clears the cached orders and transactions, and reloads orders
        /// for the stored account from the first record (RegInicial 0). It then refreshes the
        /// balance text.
        /// </summary>
        private async void RefresUserAsync()
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                App.CurrentUserAccount.Orders = new List<AccountOrders>();
                App.CurrentUserAccount.Transactions = new List<AccountTransactions>();
                if (App.CurrentUserAccount == null)
                {
                    App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
                }
                UserAccount cuenta = App.CurrentUserAccount;
                List<AccountOrders> pedidosCuenta = await DataAccess.DataAccess.GetPedidosCuenta(new GetCuentaRequest { RegInicial = 0, IDCuenta = Settings.IdCuenta });
                cuenta.Orders = pedidosCuenta;
                // The balance text is rebuilt from the cached account's points; the points
                // themselves are not fetched again here.
                Saldo = string.Format(CultureInfo.InvariantCulture, "{0:N0} {1}", (int)App.CurrentUserAccount.Points.Saldo, App.TipoPunto);
                App.Instance.HidePopup();
            }
            catch (Exception ex)
            {
                // On error the popup is hidden and the raw exception message is shown.
                App.Instance.HidePopup();
                var parametersAfiliado = new DialogParameters();
                parametersAfiliado.Add("Message", ex.Message);
                parametersAfiliado.Add("Button", "Aceptar");
                parametersAfiliado.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersAfiliado);
            }
        }

        /// <summary>
        /// These navigation overrides only pass the call on to the base class.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }
    }
}
