/*
 * Drives the product detail screen of a points redemption catalog: it shows one reward, lets the
 * user pick a quantity, and puts the reward into the shared App.Cart. OnNavigatedTo fills the
 * bindable properties, the QR view and the quantity cap from the CatalogAwards passed in. The page
 * then calls back into the ProductDetailPage view for the redemption-parameter string, the
 * selected feature and badge updates. Adding runs OnClickToAdd (item cap, parameter, balance and
 * security-question checks), then OnOpenPupup when questions are needed, and finally AddToCart,
 * which merges into the cart and refreshes the badges. Count, dataRedencion and App-level state
 * (Cart, CurrentProgram, PassedValidation) are shared across these steps.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using Device = Xamarin.Forms.Device;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Prism view model; the static Instance field lets other code reach the most recently
    /// constructed instance.
    /// </summary>
    public class ProductDetailPageViewModel : NorleTro.Controls.ViewModelBase, INavigationAware, INavigatedAware
    {
        #region - Fields -

        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// True when the selected product has at least one characteristic; set in OnNavigatedTo.
        /// </summary>
        private bool _hasCats;
        private List<LstCaracteristica> _listFeature;
        private string _productCost;
        private string _productDescription;
        private string _productImage;
        private string _productTitle;
        /// <summary>
        /// QR payload, set from the product's UUID and passed with ContentQr when the QR is shown.
        /// </summary>
        private string _codeQr;

        private bool _redimirCalendario;
        private bool _verDescripcionRedimirCalendario;
        private string _redimirCalendarioDescripcion;

        /// <summary>
        /// View holding the ZXing QR image, rebuilt on every navigation with a product.
        /// </summary>
        private ContentView _contentQr;

        #endregion - Fields -

        #region - Properties -

        /// <summary>
        /// Overwritten by each constructor call, so it refers to the latest instance only.
        /// </summary>
        public static ProductDetailPageViewModel Instance;
        /// <summary>
        /// Quantity chosen on the page; it starts at 1, ClickToRestItem keeps it at or above 1, and
        /// AddToCart resets it to 1 after a successful add.
        /// </summary>
        private int _count = 1;

        private LstCaracteristica _selectedFeature;

        private CatalogAwards _selectedProduct;

        private readonly INavigationService _navigationService;
        private string _userPoints;
        private string _homeicon;

        private bool _isVisibleCantidadRedimir = false;
        /// <summary>
        /// Per-product quantity cap used by ClickToAddItem and AddToCart; assigned in
        /// OnNavigatedTo.
        /// </summary>
        private int _maxCantidadRedimir;

        private readonly IDialogService _PopUpService;

        /// <summary>
        /// Sets up the commands, the points label and the header glyph string; UserPoints is
        /// computed once here from the current balance and formatted with thousands separators and
        /// no decimals.
        /// </summary>
        public ProductDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            Instance = this;
            string productIcon = "";
            productIcon = "&#xE921";
            _homeicon = productIcon.ToString();

            _dialogService = dialogService;
            _navigationService = navigationService;
            TipoPunto = App.TipoPunto;
            // For example, a balance of 12500 renders as "12,500" in an invariant-like culture, or
            // with the separator of the current culture.
            UserPoints = $"Mis {TipoPunto} son:  {App.CurrentUserAccount.Points.Saldo:N0} ";
            OnClickToAddCommand = new DelegateCommand(OnClickToAdd);
            OnClickToAddItem = new DelegateCommand(ClickToAddItem);
            OnClickBack = new DelegateCommand(ClickToBack);
            OnClickToRestItem = new DelegateCommand(ClickToRestItem);
            NavigateToCartCommand = new DelegateCommand(NavigateToCart);
            NavigateToAccountCommand = new DelegateCommand(NavigateToAccount);

            _PopUpService = PopUpService;

            OnClickImage = new DelegateCommand(OpenImage);

            HasCats = false;
            
        }

        /// <summary>
        /// Records the analytics event first and then starts navigation without awaiting it, so the
        /// handler returns before the cart page is shown.
        /// </summary>
        private void NavigateToCart()
        {
            NorleTro.Services.GasCall.Track_Event("view_cart", new Dictionary<string, string> { { "ParameterTarget", "agregar_carrito" }, { "ParameterLocation", "cabecera" }, { "ParameterType", "button" }, { "kParameterAccount", $"{App.CurrentAccount.IDCuenta}" } });
            _navigationService.NavigateAsync("ShoppingCartPage");
        }

        public DelegateCommand OnClickImage { get; set; }
        /// <summary>
        /// Opens the image page with the product's absolute image path and short name; any
        /// exception, such as one from a null SelectedProduct, is swallowed.
        /// </summary>
        public async void OpenImage()
        {
            try
            {
                NavigationParameters parameters = new NavigationParameters()
                {
                     {"Image",SelectedProduct.ImagenRutaAbs },
                      {"Title",SelectedProduct.NombreCorto }
                };
                // The third argument requests modal navigation; the task is discarded, so
                // navigation failures after the first await are not caught here.
                _ = _navigationService.NavigateAsync("Image_ProductBenefit", parameters, true);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Despite its name, this does not navigate: it logs a QR-generation event and asks the
        /// page to display the QR view built in OnNavigatedTo with the UUID payload.
        /// </summary>
        private async void NavigateToAccount()
        {
            NorleTro.Services.GasCall.Track_Event("GenerateQR", new Dictionary<string, string> { { "ParameterTarget", "agregar_carrito" }, { "ParameterLocation", "cabecera" }, { "ParameterType", "button" }, { "ParameterText", $"{SelectedProduct.Nombre}" }, { "kParameterAccount", $"{App.CurrentAccount.IDCuenta}" } });
            // Depends on ProductDetailPage.Instance and on ContentQr having been built, which only
            // happens after a navigation that supplied a product.
            NorleTro.Views.ProductDetailPage.Instance.QrProduct(ContentQr, CodigoQr);
        }

        public CatalogAwards SelectedProduct
        {
            get { return _selectedProduct; }
            set { SetProperty(ref _selectedProduct, value); }
        }

        public string ProductTitle
        {
            get { return _productTitle; }
            set { SetProperty(ref _productTitle, value); }
        }
        
        public string CodigoQr
        {
            get { return _codeQr; }
            set { SetProperty(ref _codeQr, value); }
        }

        public bool RedimirCalendario
        {
            get { return _redimirCalendario; }
            set { SetProperty(ref _redimirCalendario, value); }
        }

        public bool VerDescripcionRedimirCalendario
        {
            get { return _verDescripcionRedimirCalendario; }
            set { SetProperty(ref _verDescripcionRedimirCalendario, value); }
        }

        public string RedimirCalendarioDescripcion
        {
            get { return _redimirCalendarioDescripcion; }
            set { SetProperty(ref _redimirCalendarioDescripcion, value); }
        }

        public string TipoPunto
        {
            get { return _tipoPunto; }
            set { SetProperty(ref _tipoPunto, value); }
        }

        public string ProductImage
        {
            get { return _productImage; }
            set { SetProperty(ref _productImage, value); }
        }

        public string ProductDescription
        {
            get { return _productDescription; }
            set { SetProperty(ref _productDescription, value); }
        }

        public string ProductCost
        {
            get { return _productCost; }
            set { SetProperty(ref _productCost, value); }
        }

        public string UserPoints
        {
            get { return _userPoints; }
            set { SetProperty(ref _userPoints, value); }
        }

        public string HomeIcon
        {
            get { return _homeicon; }
            set { SetProperty(ref _homeicon, value); }
        }

        public int Count
        {
            get { return _count; }
            set { SetProperty(ref _count, value); }
        }

        public LstCaracteristica SelectedFeature
        {
            get { return _selectedFeature; }
            set { SetProperty(ref _selectedFeature, value); }
        }

        public List<LstCaracteristica> ListFeature
        {
            get { return _listFeature; }
            set { SetProperty(ref _listFeature, value); }
        }

        public bool HasCats
        {
            get { return _hasCats; }
            set { SetProperty(ref _hasCats, value); }
        }

        public bool IsVisibleCantidadRedimir
        {
            get { return _isVisibleCantidadRedimir; }
            set { SetProperty(ref _isVisibleCantidadRedimir, value); }
        }
        public int MaxCantidadRedimir
        {
            get { return _maxCantidadRedimir; }
            set { SetProperty(ref _maxCantidadRedimir, value); }
        }

        public ContentView ContentQr
        {
            get { return _contentQr; }
            set { SetProperty(ref _contentQr, value); }
        }

        #endregion - Properties -

        #region - Commands -
        public DelegateCommand NavigateToCartCommand { get; set; }
        public DelegateCommand NavigateToAccountCommand { get; set; }
        public DelegateCommand OnClickToAddCommand { get; set; }
        public DelegateCommand OnClickBack { get; set; }
        public DelegateCommand OnClickToAddItem { get; set; }

        public DelegateCommand OnClickToRestItem { get; set; }
        /// <summary>
        /// Increments Count only when the amount of this product already in the cart plus the
        /// current Count is below MaxCantidadRedimir; otherwise the program's maximum-items message
        /// is shown.
        /// </summary>
        private void ClickToAddItem()
        {
            try
            {
                int acum = 0;
                if (App.Cart != null && App.Cart.Items.Count > 0)
                {
                    // Matching is by IDPremio, so a reward appears at most once as a cart line and
                    // its Amount holds the quantity.
                    var cartitem = App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == SelectedProduct.IDPremio);
                    if (cartitem != null)
                        acum = cartitem.Amount;

                }
                acum = acum + Count;
                // Example: cap 10, cart holds 7 of this reward, Count 2 gives 9, so Count becomes
                // 3; with 8 in the cart the sum is 10 and the dialog appears instead.
                if (acum < MaxCantidadRedimir)
                    Count = Count + 1;
                else
                {
                    DialogParameters parameters = new DialogParameters();
                    parameters.Add("Message", App.CurrentProgram.MensajeErrorMaximoItemsRedencion);
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);

                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// Returns to the home page by clearing the navigation stack through App.
        /// </summary>
        public async void ClickToBack()
        {
            App.Instance.ClearNavigationToHome();
        }

        /// <summary>
        /// Lowers Count by one but never below 1.
        /// </summary>
        private void ClickToRestItem()
        {
            try
            {
                if (Count > 1)
                {
                    Count = Count - 1;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// Calls AddToCart directly, without the item cap, redemption-parameter, balance or
        /// security-question checks done by OnClickToAdd.
        /// </summary>
        private void OnClickToAddFake()
        {
            AddToCart();
        }

        #endregion - Commands -

        /// <summary>
        /// Entry point of the add command: checks the total-items cap (only when the cart already
        /// has items), then the page's redemption parameters, then the points balance, and finally
        /// either asks security questions or adds directly.
        /// </summary>
        private async void OnClickToAdd()
        {
            try
            {

                if (App.Cart != null && App.Cart.Items != null && App.Cart.Items.Count > 0)
                {
                    var actual = 0;
                    // Sums quantities, not lines: two lines with Amounts 2 and 3 give 5.
                    foreach (var item in App.Cart.Items)
                    {
                        actual = actual + item.Amount;
                    }

                    // A program maximum of zero means no cap on total cart items. Otherwise the
                    // items already in the cart (summed Amounts, not lines) plus the quantity being
                    // added must not exceed the cap before anything else is checked.
                    if (App.CurrentProgram.MaximoItemsRedencion == 0 || actual + Count <= App.CurrentProgram.MaximoItemsRedencion)
                    {

                        // The page returns the redemption-parameter data as a string; a "$@#"
                        // marker in it signals a validation message instead of data, and the same
                        // string is later stored in the cart item by AddToCart.
                        dataRedencion = NorleTro.Views.ProductDetailPage.Instance.GetdataParametros();
                        if (!dataRedencion.Contains("$@#"))
                        {

                            // The cost compared with the balance includes everything already in
                            // the cart, not only this reward.
                            double precioACafe = App.Cart == null ? 0 : App.Cart.Total();
                            // Example: 500 points times Count 2 plus a cart total of 1000, times a
                            // payment percentage of 1.0, gives 2000.
                            double precioDePremios = (SelectedProduct.Puntos * Count + precioACafe) * App.CurrentConfigPayment.PorcentajePagoEnPuntos;

                            // The comparison is strict, so a cost exactly equal to the balance
                            // goes to the shortfall message.
                            if (precioDePremios < App.CurrentUserAccount.Points.Saldo)
                            {
                                // Questions are asked only once per session flag: after
                                // App.PassedValidation becomes true, later adds go straight to
                                // AddToCart.
                                if (App.CurrentProgram.RequierePreguntasParaRedemir && !App.PassedValidation)
                                {
                                    OnOpenPupup();
                                }
                                else
                                {
                                    AddToCart();
                                }
                            }
                            else
                            {
                                DialogParameters parameters = new DialogParameters();
                                // The shortfall shown is the difference between cost and balance,
                                // e.g. a cost of 2000 against a balance of 1500 reports 500.
                                parameters.Add("Message", $"Te faltan {precioDePremios - App.CurrentUserAccount.Points.Saldo} {App.TipoPunto} para redimir este premio");
                                parameters.Add("Button", "Aceptar");
                                parameters.Add("SVGImage", "SVGError.svg");
                                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                            }

                        }
                        else
                        {
                            DialogParameters parameters = new DialogParameters();
                            // The marker is removed so only the page's message text is shown.
                            parameters.Add("Message", dataRedencion.Replace("$@#", ""));
                            parameters.Add("Button", "Aceptar");
                            parameters.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                        }
                    }
                    else
                    {
                        DialogParameters parameters = new DialogParameters();
                        parameters.Add("Message", App.CurrentProgram.MensajeErrorMaximoItemsRedencion);
                        parameters.Add("Button", "Aceptar");
                        parameters.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                    }
                }
                else
                {
                    // Empty or null cart: the same parameter, balance and question checks as
                    // above, without the total-items cap.
                    dataRedencion = NorleTro.Views.ProductDetailPage.Instance.GetdataParametros();
                    if (!dataRedencion.Contains("$@#"))
                    {

                        double precioACafe = App.Cart == null ? 0 : App.Cart.Total();
                        double precioDePremios = (SelectedProduct.Puntos * Count + precioACafe) * App.CurrentConfigPayment.PorcentajePagoEnPuntos;

                        if (precioDePremios < App.CurrentUserAccount.Points.Saldo)
                        {
                            if (App.CurrentProgram.RequierePreguntasParaRedemir && !App.PassedValidation)
                            {
                                OnOpenPupup();
                            }
                            else
                            {
                                AddToCart();
                            }
                        }
                        else
                        {
                            DialogParameters parameters = new DialogParameters();
                            parameters.Add("Message", $"Te faltan {precioDePremios - App.CurrentUserAccount.Points.Saldo} {App.TipoPunto} para redimir este premio");
                            parameters.Add("Button", "Aceptar");
                            parameters.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                        }

                    }
                    else
                    {
                        DialogParameters parameters = new DialogParameters();
                        parameters.Add("Message", dataRedencion.Replace("$@#", ""));
                        parameters.Add("Button", "Aceptar");
                        parameters.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                    }
                }


            }

            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// Builds the cart item from Count, the stored dataRedencion and the page's selected
        /// feature, checks this reward's quantity against MaxCantidadRedimir, and then merges or
        /// appends it to App.Cart and refreshes the badges.
        /// </summary>
        private async void AddToCart()
        {
            // The item is built before the cap check, so its Amount is the Count at this point.
            CartItem tempItem = new CartItem
            {
                Amount = Count,
                SelectedProduct = SelectedProduct,
                Caracteristica = "",
                IdCaracteristica = 0,
                DatosRedencion = dataRedencion,
                SelectedFeature = NorleTro.Views.ProductDetailPage.Instance.CurrentSelected
            };


            int itemsCarrito = 0;
            bool allow = true;

            if (App.Cart != null && App.Cart.Items.Count > 0)
            {
                var cartitem = App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == SelectedProduct.IDPremio);
                if (cartitem != null)
                {
                    itemsCarrito = cartitem.Amount;

                }

            }


            // Total of this reward after the add: existing line amount plus Count.
            itemsCarrito = itemsCarrito + Count;

            if (itemsCarrito <= MaxCantidadRedimir)
            {
                allow = true;
            }
            else
            {
                // Over the cap: the excess is computed and then reduced by the existing line
                // amount; a result of zero or less blocks the add with the program's maximum-items
                // message.
                int restantes = itemsCarrito - MaxCantidadRedimir;
                if (App.Cart != null && App.Cart.Items.Count > 0)
                {
                    var cartitem = App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == SelectedProduct.IDPremio);
                    if (cartitem != null)
                    {
                        // Example: cap 10, existing 8, Count 3 gives 11, excess 1, minus 8 is -7,
                        // so the add is blocked.
                        restantes = restantes - cartitem.Amount;
                        if (restantes > 0)
                        {
                            Count = restantes;
                        }

                    }

                }

                if (restantes > 0)
                {
                    allow = true;
                }
                else
                {
                    allow = false;
                    DialogParameters parameters = new DialogParameters();
                    parameters.Add("Message", App.CurrentProgram.MensajeErrorMaximoItemsRedencion);
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                }
            }
            if (allow)
            {
                GasCall.Track_Event("add_to_cart", new Dictionary<string, string> { { "ParameterTarget", "agregar_carrito" }, { "ParameterLocation", "centro_abajo" }, { "ParameterType", "button" }, { "kParameterCurrency", "pts" }, { "kParameterItem", $"{tempItem.SelectedProduct.IDPremio}" }, { "ParameterText", $"{tempItem.SelectedProduct.Nombre}" }, { "kParameterValue", $"{tempItem.SelectedProduct.Puntos}" }, { "ParameterCategory", $"{tempItem.SelectedProduct.IDCategoria}" }, { "ParameterQuantity", $"{Count.ToString()}" }, { "kParameterAccount", $"{NorleTro.App.CurrentAccount.IDCuenta}" } });

                // The cart is created lazily on the first successful add.
                if (App.Cart == null)
                    App.Cart = new Cart();

                // An existing line for the same IDPremio is increased by Count instead of adding a
                // second line.
                int index = App.Cart.Items.FindIndex(p => p.SelectedProduct.IDPremio == tempItem.SelectedProduct.IDPremio);

                if (index >= 0)
                {
                    App.Cart.Items[index].Amount = App.Cart.Items[index].Amount + Count;
                    // Badges show the sum of Amounts across all lines; the catalog page is updated
                    // only when it has an instance.
                    NorleTro.Views.ProductDetailPage.Instance.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                    if (NorleTro.Views.CatalogPage.Instance != null)
                        NorleTro.Views.CatalogPage.Instance.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                    // The confirmation popup cannot be dismissed by tapping the background.
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NorleTro.Views.PopUp_ProductoAgregado { CloseWhenBackgroundIsClicked = false });
                }
                else
                {
                    try
                    {
                        App.Cart.Items.Add(tempItem);
                        NorleTro.Views.ProductDetailPage.Instance.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                        if (NorleTro.Views.CatalogPage.Instance != null)
                            NorleTro.Views.CatalogPage.Instance.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                        await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NorleTro.Views.PopUp_ProductoAgregado { CloseWhenBackgroundIsClicked = false });
                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                }
                // Count goes back to 1 after every successful add, so the next add starts from one
                // unit.
                MainPage_Tabbed.instance.UpdateBadge(true);
                Count = 1;
            }
        }

        #region Implements validate methods.
        /// <summary>
        /// Shows a loading popup, fetches the account's security questions, and opens the
        /// SecurityPage popup; when the account has no questions, the item is added without
        /// validation.
        /// </summary>
        private async void OnOpenPupup()
        {
            try
            {
                App.Instance.ShowPopupLoading(false);

                // Get the questions for the account.
                try
                {
                    // The account ID comes from the stored settings, not from App.CurrentAccount;
                    // the result is kept in App.Questions for the popup.
                    App.Questions = await DataAccess.DataAccess.GetSecurityQuestions(new GetSecQuest { IDCuenta = NorleTro.Helpers.Settings.IdCuenta });
                }
                finally
                {
                    // The loading popup is hidden in finally so it is dismissed even when the
                    // request throws; the outer catch then shows the generic error.
                    App.Instance.HidePopup();
                }
                if (App.Questions.Any())
                {
                    SecurityPage popup = new SecurityPage() { CloseWhenBackgroundIsClicked = false };
                    // The outcome arrives through completeValidate, handled by
                    // Popup_completeValidate.
                    popup.completeValidate += Popup_completeValidate;
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
                }
                else
                {
                    AddToCart();
                }
            }
            catch (Exception)
            {
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", "Ha ocurrido un error inesperado");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Closes the question popup and then decides from App.PassedValidation, not from the
        /// event's bool argument: passed adds to the cart, otherwise a message asks for correct
        /// answers.
        /// </summary>
        private async void Popup_completeValidate(object sender, bool e)
        {
            // Close the automatically the popup
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            if (App.PassedValidation)
            {
                AddToCart();
            }
            else
            { 
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", "Debe contestar las preguntas correctamente para poder continuar");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Same decision as Popup_completeValidate, but without closing the popup first.
        /// </summary>
        private async void Popup_Disappearing(object sender, System.EventArgs e)
        {
            if (App.PassedValidation)
            {
                AddToCart();
            }
            else
            {
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", "Debe contestar las preguntas correctamente para poder continuar");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }
        #endregion
        /// <summary>
        /// Dialog results are ignored; every message dialog here only informs.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        /// <summary>
        /// Runs only when a non-null SelectedProduct parameter arrives, and resets all
        /// product-bound state from it, including the quantity cap, QR view and the page's
        /// redemption inputs.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {

                if ((CatalogAwards)parameters["SelectedProduct"] != null)
                {
                    ListFeature = new List<LstCaracteristica>();
                    // Setting null first makes SetProperty raise a change even when the same
                    // product instance is passed again.
                    SelectedProduct = null;
                    SelectedProduct = (CatalogAwards)parameters["SelectedProduct"];
                    ProductTitle = SelectedProduct.NombreCorto;
                    CodigoQr = SelectedProduct.UUID;
                    ProductImage = SelectedProduct.ImagenRutaAbs;
                    // Descriptions over 500 characters are cut to the first 497 plus "...", giving
                    // exactly 500 characters.
                    ProductDescription = SelectedProduct.Descripcion.Length > 500 ? SelectedProduct.Descripcion.Substring(0, 497) + "..." : SelectedProduct.Descripcion;

                    ProductCost = String.Format("{0:N0} {1}", SelectedProduct.Puntos, App.TipoPunto);

                    ListFeature = SelectedProduct.lstCaracteristicas;

                    HasCats = SelectedProduct.lstCaracteristicas?.Count > 0;
                    // Selects the first characteristic by default, or none when the list is null
                    // or empty.
                    SelectedFeature = ListFeature?.Count > 0 ? ListFeature?[0] : null;

                    RedimirCalendario = SelectedProduct.RedimirCalendarioHabilitado;
                    VerDescripcionRedimirCalendario = !SelectedProduct.RedimirCalendarioHabilitado;
                    RedimirCalendarioDescripcion = App.CurrentProgram.App_InfoCalendarioRedencion;

                    // The quantity selector is visible only when calendar redemption is enabled
                    // for the product and the program allows quantities.
                    IsVisibleCantidadRedimir = RedimirCalendario && App.CurrentProgram.PermitirCantidadEnRedencion;

                    // The final value is MaximoItemsRedencion when it is positive, otherwise 10.
                    MaxCantidadRedimir = App.CurrentProgram.CantidadMaximaEnRedencion;
                    if (App.CurrentProgram.MaximoItemsRedencion > 0)
                    {
                        MaxCantidadRedimir = App.CurrentProgram.MaximoItemsRedencion;
                    }
                    else
                    {
                        MaxCantidadRedimir = 10;
                    }

                    // A 350 by 350 QR image encoding the product UUID, the same value stored in
                    // CodigoQr.
                    var barcodeQr = new ZXingBarcodeImageView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BarcodeFormat = ZXing.BarcodeFormat.QR_CODE,
                        BarcodeOptions = { Width = 350, Height = 350 },
                        BarcodeValue = SelectedProduct.UUID
                    };


                    ContentQr = new ContentView { Content = barcodeQr };

                    // When the quantity selector is hidden, one unit is always added.
                    if(!IsVisibleCantidadRedimir)
                        Count = 1;

                    // Hands the product's redemption parameters to the page, whose
                    // GetdataParametros string is read later by OnClickToAdd.
                    NorleTro.Views.ProductDetailPage.Instance.CargarRedencion(SelectedProduct.ParametrosRedimir);
                }

            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }


        }

        /// <summary>
        /// Static helper that sets the detail and catalog page badges to the summed cart Amounts,
        /// or 0 for a null or empty cart, then refreshes the tabbed page badge.
        /// </summary>
        public static void  ActualizacionBadge()
        {
            try
            {
                if (App.Cart != null && App.Cart.Items != null && App.Cart.Items.Count > 0)
                {
                    // The page updates are marshalled to the UI thread, so this can be called from
                    // background work.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (ProductDetailPage.Instance != null)
                            ProductDetailPage.Instance.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                        if (CatalogPage.Instance != null)
                            CatalogPage.Instance.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                    });

                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (ProductDetailPage.Instance != null)
                            ProductDetailPage.Instance.UpdateBadge(0);
                        if (CatalogPage.Instance != null)
                            CatalogPage.Instance.UpdateBadge(0);
                    });
                }

                // Runs on the calling thread, outside the main-thread dispatch used above.
                MainPage_Tabbed.instance.UpdateBadge(true);

            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        private string _tipoPunto;
        /// <summary>
        /// Last redemption-parameter string read from the page; OnClickToAdd writes it and
        /// AddToCart copies it into the cart item, so it starts empty until the first add attempt.
        /// </summary>
        private string dataRedencion = string.Empty;

    }
}
