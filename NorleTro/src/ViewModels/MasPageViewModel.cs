using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Models.Rest;
using NorleTro.Views;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class MasPageViewModel : BindableBase
    {
        /// <summary>
        /// Set in the constructor, so it refers to the latest instance built.
        /// </summary>
        public static MasPageViewModel Instance;
        public DelegateCommand OnTappedMenuAcceso { get; set; }

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;
        
        /// <summary>
        /// Backing fields for the menu and gray heights computed in the constructor from the number
        /// of overflow rows.
        /// </summary>
        int _HeightMenu;
        int _HeightGray;

        public MasPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            // Ambiente 2 adds the "Preproducción" prefix; any other value gives the plain version
            // label.
            Version = DataAccess.DataAccess.Ambiente == 2 ? "Preproducción Versión " + Constants.Version : "Versión " + Constants.Version;
            // The year comes from the device clock at construction, so the label does not change
            // while the instance lives.
            Fecha = "© " + DateTime.Now.Year.ToString() + " Cyrivik S.A.S";

            CommandCerrarSesion = new DelegateCommand(CloseSession);
            ItemTappedCommand = new DelegateCommand(CategoryItemTapped);
            // ItemsHelps must exist before Inicializar runs, because that method only appends to
            // it.
            ItemsHelps = new ObservableCollection<ItemsHelps>();
            Instance = this;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;

            // The task is not awaited: help items are added after the constructor returns, once
            // the menu fetch completes, and any error stays inside Inicializar.
            Inicializar();

            // Keeps only menus with access allowed and drops IDs 913, 914, 915 and 917.
            // App.CurrentProgram must already be loaded or this line throws.
            var template = App.CurrentProgram.MenusAcceso.Where(p => p.PermiteAcceso && p.IDMenu != 913 && p.IDMenu != 914 && p.IDMenu != 915 && p.IDMenu != 917 ).ToList();
            // With more than 8 matches, the first 7 are removed and the rest remain; for example,
            // 10 matches leave the last 3. With 8 or fewer, the list is emptied, so exactly 8 also
            // yields none.
            if (template.Count()> 8)
            {
                template.RemoveRange(0, 7);
            }
            else
            {
                template.Clear();
            }

            MenuAccesoMas = template;
            // Each row takes 33 units and the gray area fills the rest of 333. For example, 3 rows
            // give HeightMenu 99 and HeightGray 234; more than 10 rows make HeightGray negative.
            HeightMenu = (33 * template.Count());
            HeightGray = 333 - HeightMenu;

            OnTappedMenuAcceso = new DelegateCommand(NavegacionMenu);
        }
        public int HeightMenu {
            get {
                return _HeightMenu;
            }
            set {
                this.SetProperty(ref this._HeightMenu, value, nameof (HeightMenu));
            }
        }
        public int HeightGray {
            get {
                return _HeightGray;
            }
            set {
                this.SetProperty(ref this._HeightGray, value, nameof (HeightGray));
            }
        }

        List<MenusAcceso> _MenuAccesoMas;
        public List<MenusAcceso> MenuAccesoMas {
            get {
                return this._MenuAccesoMas;
            }
            set {
                this.SetProperty(ref this._MenuAccesoMas, value, "MenuAccesoMas");
            }
        }

        private MenusAcceso _MenuAccesoSelected;
        /// <summary>
        /// Bound selection in the overflow menu; NavegacionMenu reads it to pick the target page.
        /// </summary>
        public MenusAcceso MenuAccesoSelected {
            get {
                return this._MenuAccesoSelected;
            }
            set {
                this.SetProperty(ref this._MenuAccesoSelected, value, "MenuAccesoSelected");
            }
        }

        private ItemsHelps _itemsHelpsSelected;
        /// <summary>
        /// Bound selection in the help list; CategoryItemTapped reads it to pick the action.
        /// </summary>
        public ItemsHelps ItemsHelpsSelected {
            get {
                return this._itemsHelpsSelected;
            }
            set {
                this.SetProperty(ref this._itemsHelpsSelected, value, "ItemsHelpsSelected");
            }
        }

        private ObservableCollection<ItemsHelps> _itemsHelps;
        public ObservableCollection<ItemsHelps> ItemsHelps {
            get {
                return this._itemsHelps;
            }
            set {
                this.SetProperty(ref this._itemsHelps, value, "ItemsHelps");
            }
        }

        string _Version;
        public string Version {
            get {
                return _Version;
            }
            set {
                this.SetProperty(ref this._Version, value, "Version");
            }
        }

        string _Fecha;
        public string Fecha {
            get {
                return _Fecha;
            }
            set {
                this.SetProperty(ref this._Fecha, value, "Fecha");
            }
        }

        public DelegateCommand<string> OpenLinkCommand { get; set; } 
        public DelegateCommand CommandCerrarSesion { get; set; }
        /// <summary>
        /// Fetches parametric menu 10, copies its sub menus with null text turned into empty
        /// strings, then appends only those that allow access to ItemsHelps. Any exception, such as
        /// a null menu coming back, is written to the console and leaves the list as it was.
        /// </summary>
        public async System.Threading.Tasks.Task Inicializar()
        {
            try
            {
                // Null strings become "" so the later Replace and ToString calls on MenuTexto,
                // Message and URLRedirection in CategoryItemTapped find a value for loaded items.
                ObservableCollection<ItemsHelps> ItemsHelpsAlls = new ObservableCollection<ItemsHelps>();

                MenuParametric template = await DataAccess.DataAccess.GetParametricMenu(10);

                foreach (SubMenus item in template.SubMenuSeccion.SubMenus)
                {
                    ItemsHelpsAlls.Add(new ItemsHelps
                    {
                        IDPagina = item.IDPagina,
                        IDMenu = item.IDMenu,
                        PermitirAcceso = item.PermiteAcceso,
                        MenuTexto = item.MenuTexto != null ? item.MenuTexto : "",
                        Message = item.Message != null ? item.Message : "",
                        SubTitle = item.SubTitle != null ? item.SubTitle : "",
                        URLRedirection = item.URLRedirection != null ? item.URLRedirection : "",
                        Icon = item.Icon != null ? item.Icon : "",
                        ObjectType = item.ObjectType != null ? item.ObjectType : ""
                    });
                }

                // Items are appended, not replaced, so calling Inicializar again on the same
                // instance adds duplicates.
                for (int i = 0; i < ItemsHelpsAlls.Count; i++)
                {
                    if (ItemsHelpsAlls[i].PermitirAcceso != false)
                    {
                        ItemsHelps.Add(new ItemsHelps
                        {
                            IDPagina = ItemsHelpsAlls[i].IDPagina,
                            IDMenu = ItemsHelpsAlls[i].IDMenu,
                            PermitirAcceso = ItemsHelpsAlls[i].PermitirAcceso,
                            MenuTexto = ItemsHelpsAlls[i].MenuTexto,
                            SubTitle = ItemsHelpsAlls[i].SubTitle,
                            URLRedirection = ItemsHelpsAlls[i].URLRedirection,
                            Icon = ItemsHelpsAlls[i].Icon,
                            ObjectType = ItemsHelpsAlls[i].ObjectType,
                            Message = ItemsHelpsAlls[i].Message
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Does nothing without a selection. An IDMenu outside these cases navigates nowhere, but
        /// the page selection is still cleared.
        /// </summary>
        public async void NavegacionMenu()
        {
            if (MenuAccesoSelected != null)
            {
                switch (MenuAccesoSelected.IDMenu)
                {
                    case (int)CaseEnums.Paginas.NOTICIAS:
                        {
                            await _navigationService.NavigateAsync("NewsPage");
                            break;
                        }
                    case (int)CaseEnums.Paginas.MISIONES:
                        {
                            await _navigationService.NavigateAsync("MissionsPage");
                            break;
                        }
                    case (int)CaseEnums.Paginas.CONTACTENOS:
                        {
                            await _navigationService.NavigateAsync("ContactPage");
                            break;
                        }
                    case (int)CaseEnums.Paginas.NOTIFICACIONES:
                        {
                            await _navigationService.NavigateAsync("NotificationsPage");
                            break;
                        }
                    case (int)CaseEnums.Paginas.FACTURAS:
                        {
                            await _navigationService.NavigateAsync("BillsPage");
                            break;
                        }
                    case (int)CaseEnums.Paginas.SCANNER:
                        {
                            await _navigationService.NavigateAsync("ScanCode");
                            break;
                        }
                    case (int)CaseEnums.Paginas.TRANSFERENCIAPUNTOS:
                        {
                            await _navigationService.NavigateAsync("ScanTransferPoints");
                            break;
                        }
                    case (int)CaseEnums.Paginas.PUNTOSPORDINERO:
                        {
                            await _navigationService.NavigateAsync("ChangePointsForMoney");
                            break;
                        }
                    case (int)CaseEnums.Paginas.PAGOSERVICIOS:
                        {
                            await _navigationService.NavigateAsync("PublicServicePay");
                            break;
                        }
                }
                // Runs for every non-null selection, whether or not a case matched.
                MasPage.Instance.ClearSelection();

            }
        }

        /// <summary>
        /// Navigates to WebViewPage with the title and URL as parameters. If the navigation call
        /// throws, the generic error popup is shown instead.
        /// </summary>
        async void OpenLink(string name, string url)
        {
            try {
                var navParams = new NavigationParameters {
                    { "Title", name },
                    { "Url", url }
                };
                await _navigationService.NavigateAsync("WebViewPage", navParams);
            } catch (Exception) {
                DialogParameters popupParameters = new DialogParameters();
                popupParameters.Add("Message", "Ha ocurrido un error inesperado");
                popupParameters.Add("Button", "Aceptar");
                popupParameters.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Closing the error popup triggers no further action.
        /// </summary>
        private async void CloseDialogCallback(IDialogResult dialogResult)
        {
            
        }

        public DelegateCommand ItemTappedCommand { get; }
        /// <summary>
        /// Logs a select_content analytics event for the tapped help item, then acts on its
        /// ObjectType. The item's MenuTexto must not be null and App.CurrentAccount must be set,
        /// since both are dereferenced for the event parameters.
        /// </summary>
        void CategoryItemTapped()
        {
            if (ItemsHelpsSelected != null)
            {
                var eventName = "select_content";
                var FirebaseAnalytics_Params = new Dictionary<string, string>()
                {
                    { "kParameterContentType"    , "Menu Ayuda"},
                    { "ParameterTarget"          , "ayuda" },
                    { "ParameterLocation"        , "general" },
                    { "ParameterType"            , "btn" },
                    { "ParameterText"            , ItemsHelpsSelected.MenuTexto.ToString() },

                };
                // Item and account ids are added after the initializer so the event carries the
                // tapped item's IDMenu and the current account.
                FirebaseAnalytics_Params.Add("kParameterItemID", ItemsHelpsSelected.IDMenu.ToString());
                FirebaseAnalytics_Params.Add("kParameterAccount", App.CurrentAccount.IDCuenta.ToString());
                Services.GasCall.Track_Event(eventName, FirebaseAnalytics_Params);
                System.Console.WriteLine("Item Selected2: " + ItemsHelpsSelected?.ToString());
                // The codes are "5" WhatsApp, "4" web view, "3" phone call, "2" templated link and
                // "1" logout; any other value only clears the selection.
                switch (ItemsHelpsSelected.ObjectType)
                {
                    case "5":
                        {
                            
                            // URLRedirection holds the number without its country code; +57 is
                            // prepended to form the WhatsApp URI.
                            string url = "whatsapp://send?phone=+57" + ItemsHelpsSelected.URLRedirection;
                            // Only spaces are escaped as %20. The text parameter is added only
                            // when Message is not blank.
                            string StringConvert = ItemsHelpsSelected.Message.Replace(" ", "%20");
                            if (!String.IsNullOrWhiteSpace(ItemsHelpsSelected.Message))
                            {
                                url = url + "&text=" + StringConvert;
                            }
                            Device.OpenUri(new System.Uri(url));
                            break;
                        }
                    case "4":
                        {
                            OpenLink(ItemsHelpsSelected.MenuTexto, ItemsHelpsSelected.URLRedirection);
                            break;
                        }
                    case "3":
                        {
                            // The flag starts true before the call, and each catch resets it to
                            // false with its own message.
                            bool isSuccess = false;
                            string MessageError = "";
                            try
                            {
                                isSuccess = true;
                                // On Android a tel: URI is opened through the launcher; other
                                // platforms use the phone dialer with the raw number.
                                if (Device.RuntimePlatform == Device.Android)
                                {
                                    Xamarin.Essentials.Launcher.OpenAsync("tel:" + ItemsHelpsSelected.URLRedirection);
                                }
                                else
                                {
                                    Xamarin.Essentials.PhoneDialer.Open(ItemsHelpsSelected.URLRedirection);
                                }
                            }
                            catch (ArgumentNullException ex)
                            {
                                isSuccess = false;
                                MessageError = "Número es nulo o tiene espacio en blanco";
                            }
                            catch (Xamarin.Essentials.FeatureNotSupportedException ex)
                            {
                                isSuccess = false;
                                MessageError = "Este dispositivo no soporta el llamado al teléfono";
                            }
                            catch (Exception ex)
                            {
                                isSuccess = false;
                                MessageError = "Error desconocido";
                            }
                            // On failure the caught message is shown in the generic popup. If
                            // showing it throws, the loading popup is hidden instead.
                            if (!isSuccess)
                            {
#pragma warning disable CS0168 // No se usa la variable "ex"
                                try
                                {
                                    DialogParameters popupParameters = new DialogParameters();
                                    popupParameters.Add("Message", MessageError);
                                    popupParameters.Add("Button", "Aceptar");
                                    popupParameters.Add("SVGImage", "SVGError.svg");
                                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters, null);
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    App.Instance.HidePopup();
                                }
                                break;
#pragma warning restore CS0168 // No se usa la variable "ex"
                            }
                            break;
                        }
                        case "2":
                        {
                            // Fills the @AccountID@ and @ProgramID@ placeholders from the current
                            // account. For example, "...?c=@AccountID@&p=@ProgramID@" with account
                            // 42 and program 7 becomes "...?c=42&p=7".
                            var MURL = ItemsHelpsSelected.URLRedirection.Replace("@AccountID@", App.CurrentAccount.IDCuenta.ToString())
                                .Replace("@ProgramID@", App.CurrentAccount.IDPrograma.ToString());
                            OpenLink(ItemsHelpsSelected.MenuTexto, MURL);
                            break;
                        }
                        case "1":
                        {
                            // Code "1" follows the same logout path as CommandCerrarSesion,
                            // including the cart prompt.
                            CloseSession();
                            break;
                        }
                    default:
                        break;
                }
                // Clears the page selection after every non-null tap, whatever the code.
                MasPage.Instance.BorrarSeleccionado();
            }

        }

        /// <summary>
        /// Sets the dynamic-link flag, then logs out by deleting the stored session and resetting
        /// navigation to login. When the cart has items, the user must first confirm with "Si";
        /// choosing "No" keeps the session. Any exception is swallowed.
        /// </summary>
        async void CloseSession()
        {
            try
            {
                // The flag is set before the cart check, so it stays true even when the user
                // cancels the logout.
                MainPageViewModel.FlagOpenDynamicLink = true;
                if (App.Cart != null && App.Cart.Items.Any())
                {
                    byte[] utf8Bytes = Encoding.Default.GetBytes("Tiene productos en el carrito ¿Está seguro que desea salir?");
                    string conversion = Encoding.UTF8.GetString(utf8Bytes);
                    bool result = await _dialogService.DisplayAlertAsync(string.Empty, conversion, "Si", "No");

                    if (result)
                    {
                        Helpers.Settings.DeleteSession();
                        App.Instance.ClearNavigationToLogin();
                    }
                }
                else
                {
                    Helpers.Settings.DeleteSession();
                    App.Instance.ClearNavigationToLogin();
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Opens a WhatsApp chat to the number with +57 prepended. Any exception is swallowed.
        /// </summary>
        async void OpenWhatsApp(string number, string message = "")
        {
            try
            {
                Xamarin.Forms.OpenWhatsApp.Chat.Open("+57" + number, message);
            }
            catch (Exception e)
            {
                
            }
        }

        /// <summary>
        /// Validates the code for the current account and program with IDPagina 0. Only an IDCodigo
        /// of 0 navigates to TransferPoints, passing the code and the full response; any other
        /// value does nothing.
        /// </summary>
        public async void NaviagteTo(string Code)
        {
            Models.Rest.ResponseValidateCode result = await DataAccess.DataAccess.ValidateCode(new Models.Rest.ValidateCodeObjRest { Codigo = Code, IdCuenta = App.CurrentAccount.IDCuenta, IDPrograma = App.CurrentAccount.IDPrograma, IDPagina = 0 });

            if (result.IDCodigo == 0)
            {
                var navParams = new NavigationParameters
                {
                    { "Codigo",  Code },
                    { "Data",  result },
                };

                await _navigationService.NavigateAsync("TransferPoints", navParams);
            }
        }
    }
}
