/*
 * Drives the product detail popup. OnDialogOpened receives a CatalogAwards product, fills the
 * display properties, builds a QR view from its UUID and hands its redemption parameters to
 * PopUp_productDetailPage. The quantity commands keep Count within MaxCantidadRedimir.
 * OnClickToAdd checks the item limit, the redemption data, the point balance and, when the program
 * requires it, security questions, and only then does AddToCart merge the item into the shared
 * App.Cart. Failed checks are reported through the PopUp_MensajeGenerico dialog, and the view
 * model exposes itself through the static Instance field.
 */
namespace NorleTro.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FFImageLoading.Forms;
    using Newtonsoft.Json;
    using Plugin.Connectivity;
    using Prism.Commands;
    using Prism.Common;
    using Prism.Navigation;
    using Prism.Services;
    using NorleTro.Controls;
    using NorleTro.DataAccess;
    using NorleTro.Helpers;
    using NorleTro.Models;
    using NorleTro.Models.Custom;
    using NorleTro.Models.Rest;
    using NorleTro.Services;
    using NorleTro.Views;
    using NorleTro.Views.PopUp;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Rg.Plugins.Popup.Services;
    using ZXing.Net.Mobile.Forms;
    using ZXing;
    using Color = Xamarin.Forms.Color;
    using Prism.Services.Dialogs;

    public class PopUp_productDetailPageViewModel : ViewModelBase, IDialogAware
    {
        private readonly IPageDialogService _dialogService;
        private bool _hasCats;
        private List<LstCaracteristica> _listFeature;
        private string _productCost;
        private string _productDescription;
        private string _productImage;
        private string _productTitle;
        private string _codeQr;
        private bool _RedimirCalendario;
        private bool _VerDescripcionRedimirCalendario;
        private string _RedimirCalendarioDescripcion;
        private ContentView _ContentQr;
        public event Action<IDialogParameters> RequestClose;
        /// <summary>
        /// Set in the constructor, so it always points at the most recently created view model.
        /// </summary>
        public static PopUp_productDetailPageViewModel Instance;
        /// <summary>
        /// Starts at 1, and ClickToRestItem never lets it drop below 1.
        /// </summary>
        private int _count = 1;
        private LstCaracteristica _selectedFeature;
        private CatalogAwards _selectedProduct;
        /// <summary>
        /// Filled by OnClickToAdd from the page just before AddToCart runs, which copies it into
        /// the cart item, so AddToCart depends on that call order.
        /// </summary>
        string dataRedencion = string.Empty;
        private INavigationService _navigationService;
        private String _userPoints;
        private String _homeicon;
        private bool _IsVisibleCantidadRedimir;
        private int _MaxCantidadRedimir;
        private String _TipoPunto;
        private readonly IDialogService _PopUpService;

        public String TipoPunto
        {
            get => _TipoPunto;
            set => SetProperty(ref _TipoPunto, value);
        }

        /// <summary>
        /// UserPoints is formatted once here from the current balance with N0 grouping. It is not
        /// recomputed when the balance or TipoPunto changes later.
        /// </summary>
        public PopUp_productDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            Instance = this;
            string syV = "&#xE921";
            this._homeicon = syV.ToString();
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            UserPoints = string.Format($"Mis {TipoPunto} son:  {App.CurrentUserAccount.Points.Saldo:N0} ");
            OnClickToAddCommand = new DelegateCommand(OnClickToAdd);
            OnClickToAddItem = new DelegateCommand(ClickToAddItem);
            OnClickBack = new DelegateCommand(ClickToBack);
            OnClickToRestItem = new DelegateCommand(ClickToRestItem);
            NavigateToCartCommand = new DelegateCommand(NavigateToCart);
            NavigateToAccountCommand = new DelegateCommand(NavigateToAccount);
            OnClickImage = new DelegateCommand(OpenImage);
            HasCats = false;
            // Closing with null passes no result parameters to the opener.
            OnClickClose = new DelegateCommand(() =>
            {
                RequestClose.Invoke(null);
            });
        }

        /// <summary>
        /// The analytics event is sent only when a cart exists, but navigation to the cart page
        /// happens either way. The navigation call is not awaited.
        /// </summary>
        private void NavigateToCart()
        {
            if (App.Cart != null)
            {
                GasCall.Track_Event("view_cart", new Dictionary<string, string>()
                {
                    { "kParameterCurrency", "pay_service" },
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
                    { "ParameterLocation", "upper" },
                    { "kParameterItems", App.Cart.Total().ToString() }
                });
            }

            _navigationService.NavigateAsync("ShoppingCartPage");
        }

        public DelegateCommand OnClickImage { get; set; }

        /// <summary>
        /// Opens the image page with the product's absolute image path and short name. Any
        /// navigation exception is caught and ignored.
        /// </summary>
        public async void OpenImage()
        {
            try
            {
                var navigationParams = new NavigationParameters
                {
                    { "Image", SelectedProduct.ImagenRutaAbs },
                    { "Title", SelectedProduct.NombreCorto }
                };
                await _navigationService.NavigateAsync("Image_ProductBenefit", navigationParams);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Despite its name, this hands the QR view and code built in OnDialogOpened to the page
        /// for display.
        /// </summary>
        private async void NavigateToAccount()
        {
            PopUp_productDetailPage.Instance.QrProduct(ContentQr, CodigoQr);
        }

        public CatalogAwards SelectedProduct
        {
            get => _selectedProduct;
            set => SetProperty(ref _selectedProduct, value);
        }

        public string ProductTitle
        {
            get => _productTitle;
            set => SetProperty(ref _productTitle, value);
        }

        public string CodigoQr
        {
            get => _codeQr;
            set => SetProperty(ref _codeQr, value);
        }

        public bool RedimirCalendario
        {
            get => _RedimirCalendario;
            set => SetProperty(ref _RedimirCalendario, value);
        }

        public bool VerDescripcionRedimirCalendario
        {
            get => _VerDescripcionRedimirCalendario;
            set => SetProperty(ref _VerDescripcionRedimirCalendario, value);
        }

        public string RedimirCalendarioDescripcion
        {
            get => _RedimirCalendarioDescripcion;
            set => SetProperty(ref _RedimirCalendarioDescripcion, value);
        }

        public string ProductImage
        {
            get => _productImage;
            set => SetProperty(ref _productImage, value);
        }

        public string ProductDescription
        {
            get => _productDescription;
            set => SetProperty(ref _productDescription, value);
        }

        public string ProductCost
        {
            get => _productCost;
            set => SetProperty(ref _productCost, value);
        }

        public string UserPoints
        {
            get => _userPoints;
            set => SetProperty(ref _userPoints, value);
        }

        public string HomeIcon
        {
            get => _homeicon;
            set => SetProperty(ref _homeicon, value);
        }

        public int Count
        {
            get => _count;
            set => SetProperty(ref _count, value);
        }

        public LstCaracteristica SelectedFeature
        {
            get => _selectedFeature;
            set => SetProperty(ref _selectedFeature, value);
        }

        public List<LstCaracteristica> ListFeature
        {
            get => _listFeature;
            set => SetProperty(ref _listFeature, value);
        }

        public bool HasCats
        {
            get => _hasCats;
            set => SetProperty(ref _hasCats, value);
        }

        public bool IsVisibleCantidadRedimir
        {
            get => _IsVisibleCantidadRedimir;
            set => SetProperty(ref _IsVisibleCantidadRedimir, value);
        }

        public int MaxCantidadRedimir
        {
            get => _MaxCantidadRedimir;
            set => SetProperty(ref _MaxCantidadRedimir, value);
        }

        public ContentView ContentQr
        {
            get => _ContentQr;
            set => SetProperty(ref _ContentQr, value);
        }

        public DelegateCommand NavigateToCartCommand { get; set; }

        public DelegateCommand NavigateToAccountCommand { get; set; }

        public DelegateCommand OnClickToAddCommand { get; set; }

        public DelegateCommand OnClickClose { get; set; }
        public DelegateCommand OnClickBack { get; set; }
        public DelegateCommand OnClickToAddItem { get; set; }
        public DelegateCommand OnClickToRestItem { get; set; }

        /// <summary>
        /// Raises Count by one only while the quantity already in the cart plus the current Count
        /// stays below MaxCantidadRedimir. With a limit of 10, 7 in the cart and Count 2, the total
        /// is 9 and Count becomes 3. On the next press the total is 10, so the limit dialog is
        /// shown instead.
        /// </summary>
        private async void ClickToAddItem()
        {
            int CantidadCarrito = 0;
            if (App.Cart != null && App.Cart.Items.Count > 0)
            {
                // The product is matched by IDPremio, the same way AddToCart merges items.
                CartItem tempcart1 = App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == SelectedProduct.IDPremio);
                if (tempcart1 != null)
                {
                    CantidadCarrito = tempcart1.Amount;
                }
            }

            CantidadCarrito = CantidadCarrito + Count;

            if (CantidadCarrito < MaxCantidadRedimir)
            {
                Count += 1;
            }
            else
            {
                var dialogParam = new DialogParameters();
                dialogParam.Add("Message", App.CurrentProgram.MensajeErrorMaximoItemsRedencion);
                dialogParam.Add("Button", "Aceptar");
                dialogParam.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
            }
        }

        public async void ClickToBack()
        {
            App.Instance.ClearNavigationToHome();
        }

        /// <summary>
        /// Lowers Count by one, keeping it at a minimum of 1.
        /// </summary>
        private async void ClickToRestItem()
        {
            if (Count > 1)
            {
                Count -= 1;
            }
        }

        /// <summary>
        /// Both branches run the same redemption chain. The only difference is that a non-empty
        /// cart must first pass the total-items check.
        /// </summary>
        private async void OnClickToAdd()
        {
            if (App.Cart != null && App.Cart.Items != null && App.Cart.Items.Count > 0)
            {
                // A MaximoItemsRedencion of 0 means no limit. Otherwise the sum of all cart
                // amounts must be strictly lower: with a limit of 5, a cart totalling 4 proceeds
                // and one totalling 5 gets the error message.
                if (App.CurrentProgram.MaximoItemsRedencion == 0 || (App.Cart.Items.Sum(P => P.Amount) < App.CurrentProgram.MaximoItemsRedencion))
                {
                    // The page returns either the redemption data or an error text marked with
                    // "$@#". The marker is stripped before the text is shown.
                    dataRedencion = PopUp_productDetailPage.Instance.GetdataParametros();
                    if (!dataRedencion.Contains("$@#"))
                    {
                        // The cost is the unit points times Count. For example, 300 points times 2
                        // is 600, which exceeds a balance of 500 and triggers the
                        // insufficient-points dialog.
                        if (SelectedProduct.Puntos * Count <= App.CurrentUserAccount.Points.Saldo)
                        {
                            // When questions are required and App.PassedValidation is not yet set,
                            // the security question flow runs first and calls AddToCart itself
                            // once it succeeds.
                            if (App.CurrentProgram.RequierePreguntasParaRedemir)
                            {
                                if (!App.PassedValidation)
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
                                AddToCart();
                            }
                        }
                        else
                        {
                            var dialogParam = new DialogParameters();
                            dialogParam.Add("Message", $@"No tiene los {TipoPunto} suficientes para redimir este producto");
                            dialogParam.Add("Button", "Aceptar");
                            dialogParam.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
                        }
                    }
                    else
                    {
                        var dialogParam = new DialogParameters();
                        dialogParam.Add("Message", dataRedencion.Replace("$@#", ""));
                        dialogParam.Add("Button", "Aceptar");
                        dialogParam.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
                    }
                }
                else
                {
                    var dialogParam = new DialogParameters();
                    dialogParam.Add("Message", App.CurrentProgram.MensajeErrorMaximoItemsRedencion);
                    dialogParam.Add("Button", "Aceptar");
                    dialogParam.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
                }
            }
            else
            {
                // With an empty or missing cart, the total-items limit is skipped and the
                // redemption checks start directly.
                dataRedencion = PopUp_productDetailPage.Instance.GetdataParametros();
                if (!dataRedencion.Contains("$@#"))
                {
                    if (SelectedProduct.Puntos * Count <= App.CurrentUserAccount.Points.Saldo)
                    {
                        if (App.CurrentProgram.RequierePreguntasParaRedemir)
                        {
                            if (!App.PassedValidation)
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
                            AddToCart();
                        }
                    }
                    else
                    {
                        var dialogParam = new DialogParameters();
                        dialogParam.Add("Message", $@"No tiene los {TipoPunto} suficientes para redimir este producto");
                        dialogParam.Add("Button", "Aceptar");
                        dialogParam.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
                    }
                }
                else
                {
                    var dialogParam = new DialogParameters();
                    dialogParam.Add("Message", dataRedencion.Replace("$@#", ""));
                    dialogParam.Add("Button", "Aceptar");
                    dialogParam.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
                }
            }
        }

        /// <summary>
        /// Re-checks the per-product limit, then either adds a new cart line or increases the
        /// amount of an existing line with the same IDPremio. It finishes by updating the badges,
        /// showing the confirmation popup and resetting Count to 1.
        /// </summary>
        private async void AddToCart()
        {
            // Built before the limit check, so its Amount is Count as it was on entry. The feature
            // comes from the page's current selection, not from SelectedFeature.
            var tempItem = new CartItem
            {
                Amount = Count,
                SelectedProduct = SelectedProduct,
                Caracteristica = "",
                IdCaracteristica = 0,
                DatosRedencion = dataRedencion,
                SelectedFeature = PopUp_productDetailPage.Instance.CurrentSelected
            };

            int CantidadCarrito = 0;
            // This lookup compares the product objects themselves, while the later lookups match
            // on IDPremio.
            if (App.Cart != null && App.Cart.Items.Count > 0)
            {
                CartItem tempcart1 = App.Cart.Items.FirstOrDefault(p => p.SelectedProduct == SelectedProduct);
                if (tempcart1 != null)
                {
                    CantidadCarrito = tempcart1.Amount;
                }
            }

            Boolean SePuedeAdicionarProducto = true;
            CantidadCarrito = CantidadCarrito + Count;
            // Unlike ClickToAddItem, a combined total equal to MaxCantidadRedimir is accepted
            // here.
            if (CantidadCarrito <= MaxCantidadRedimir)
            {
                SePuedeAdicionarProducto = true;
            }
            else
            {
                // The overflow is the combined total minus the limit, and then minus the existing
                // line's amount. With a limit of 10, 8 already in the cart and Count 4, the
                // overflow is 2, and 2 minus 8 gives -6, so nothing is added and the limit message
                // appears. A positive result replaces Count.
                var CantidadaAdicionar = (CantidadCarrito - MaxCantidadRedimir);
                if (App.Cart != null && App.Cart.Items.Count > 0)
                {
                    CartItem tempcart1 = App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == SelectedProduct.IDPremio);
                    if (tempcart1 != null)
                    {
                        CantidadaAdicionar = CantidadaAdicionar - tempcart1.Amount;
                        if (CantidadaAdicionar > 0)
                        {
                            Count = CantidadaAdicionar;
                        }
                    }
                }

                if (CantidadaAdicionar > 0)
                {
                    SePuedeAdicionarProducto = true;
                }
                else
                {
                    SePuedeAdicionarProducto = false;
                    var dialogParam = new DialogParameters();
                    dialogParam.Add("Message", App.CurrentProgram.MensajeErrorMaximoItemsRedencion);
                    dialogParam.Add("Button", "Aceptar");
                    dialogParam.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
                }
            }


            if (SePuedeAdicionarProducto)
            {
                // The cart is created on first use, so later lookups can assume App.Cart is set.
                if (App.Cart == null)
                {
                    App.Cart = new Cart();
                }

                // Merging by IDPremio keeps a single cart line per product, whatever feature is
                // selected.
                var tempIndex = App.Cart.Items.FindIndex(p => p.SelectedProduct.IDPremio == tempItem.SelectedProduct.IDPremio);

                if (tempIndex >= 0)
                {
                    App.Cart.Items[tempIndex].Amount += Count;
                    // The catalog badge shows the sum of all line amounts, not the number of
                    // lines.
                    CatalogPage.Instance?.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                    await PopupNavigation.PushAsync(new PopUp_ProductoAgregado { CloseWhenBackgroundIsClicked = false }, true);
                }
                else
                {
                    try
                    {
                        // Only the new-line path reports exceptions to AppCenter; the merge path
                        // has no try block.
                        App.Cart.Items.Add(tempItem);
                        CatalogPage.Instance?.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
                        await PopupNavigation.PushAsync(new PopUp_ProductoAgregado { CloseWhenBackgroundIsClicked = false }, true);
                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                }

                // The tabbed page badge is refreshed and Count goes back to 1 only when the
                // product was actually added.
                MainPage_Tabbed.instance.UpdateBadge(true);
                Count = 1;
            }
        }

        /// <summary>
        /// Loads the account's security questions behind a loading popup. If any exist, it shows
        /// SecurityPage and continues in Popup_completeValidate. If there are none, it adds the
        /// product to the cart directly.
        /// </summary>
        private async void OnOpenPupup()
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                App.Questions = await DataAccess.GetSecurityQuestions(
                    new GetSecQuest
                    {
                        IDCuenta = Settings.IdCuenta
                    });

                App.Instance.HidePopup();
                // With no questions returned, validation is skipped and the product is added at
                // once.
                if (App.Questions.Any())
                {
                    var popup = new SecurityPage
                    {
                        CloseWhenBackgroundIsClicked = false
                    };
                    popup.completeValidate += Popup_completeValidate;
                    await PopupNavigation.Instance.PushAsync(popup);
                }
                else
                {
                    AddToCart();
                }
            }
            catch (Exception ex)
            {
                // The loading popup is hidden before the error dialog, so the two never stay open
                // together. The raw exception message is what the user sees.
                App.Instance.HidePopup();
                var dialogParam = new DialogParameters();
                dialogParam.Add("Message", ex.Message);
                dialogParam.Add("Button", "Aceptar");
                dialogParam.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam);
            }
        }

        /// <summary>
        /// The "answer correctly" message is shown only when validation did not pass.
        /// </summary>
        private async void Popup_completeValidate(object sender, bool e)
        {
            // The SecurityPage popup is removed before deciding. The boolean argument is not read;
            // the outcome comes from App.PassedValidation.
            await PopupNavigation.Instance.PopAsync();
            if (App.PassedValidation)
            {
                AddToCart();
            }
            else
            {
                var dialogParam = new DialogParameters();
                dialogParam.Add("Message", "Debe contestar las preguntas correctamente para poder continuar");
                dialogParam.Add("Button", "Aceptar");
                dialogParam.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Applies the same decision as Popup_completeValidate but without removing any popup page.
        /// </summary>
        private async void Popup_Disappearing(object sender, EventArgs e)
        {
            if (App.PassedValidation)
            {
                AddToCart();
            }
            else
            {
                var dialogParam = new DialogParameters();
                dialogParam.Add("Message", "Debe contestar las preguntas correctamente para poder continuar");
                dialogParam.Add("Button", "Aceptar");
                dialogParam.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParam, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Used as the close callback for every error dialog; the dialog result is ignored.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Fills all bound properties from the SelectedProduct parameter and sets the quantity
        /// limit. Any exception is caught and ignored, so properties assigned before the failure
        /// keep their values.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            try
            {
                SelectedProduct = parameters.GetValue<CatalogAwards>("SelectedProduct");

                if (SelectedProduct != null)
                {
                    ListFeature = new List<LstCaracteristica>();

                    ProductTitle = SelectedProduct.NombreCorto;
                    CodigoQr = SelectedProduct.UUID;
                    ProductImage = SelectedProduct.ImagenRutaAbs;
                    // Long descriptions are cut to 497 characters plus "...", giving exactly 500.
                    // A 600-character text becomes its first 497 characters followed by the
                    // ellipsis.
                    ProductDescription = SelectedProduct.Descripcion.Length > 500
                        ? (SelectedProduct.Descripcion.Substring(0, 497) + "...")
                        : SelectedProduct.Descripcion;
                    // This uses App.TipoPunto rather than this view model's TipoPunto property. N0
                    // adds group separators by culture, so 12500 becomes 12,500 in an en-US
                    // culture.
                    ProductCost = string.Format("{0:N0} {1}", SelectedProduct.Puntos, App.TipoPunto);
                    ListFeature = SelectedProduct.lstCaracteristicas;
                    // A null feature list gives null > 0, which is false, so HasCats is false and
                    // SelectedFeature stays null.
                    HasCats = SelectedProduct.lstCaracteristicas?.Count > 0;
                    SelectedFeature =
                        ListFeature?.Count > 0
                            ? ListFeature?[0]
                            : null;
                    // The two flags are always opposites, so exactly one of the calendar
                    // redemption view and its description is visible.
                    RedimirCalendario = SelectedProduct.RedimirCalendarioHabilitado;
                    VerDescripcionRedimirCalendario = !SelectedProduct.RedimirCalendarioHabilitado;
                    RedimirCalendarioDescripcion = App.CurrentProgram.App_InfoCalendarioRedencion;

                    // The quantity selector appears only when the product allows calendar
                    // redemption and the program allows choosing a quantity.
                    IsVisibleCantidadRedimir = RedimirCalendario && App.CurrentProgram.PermitirCantidadEnRedencion;
                    MaxCantidadRedimir = App.CurrentProgram.CantidadMaximaEnRedencion;

                    // The final limit is MaximoItemsRedencion when it is positive, and 10
                    // otherwise.
                    if (App.CurrentProgram.MaximoItemsRedencion > 0)
                    {
                        MaxCantidadRedimir = App.CurrentProgram.MaximoItemsRedencion;
                    }
                    else
                    {
                        MaxCantidadRedimir = 10;
                    }

                    // The QR code encodes the same UUID stored in CodigoQr and is rendered at 350
                    // by 350.
                    ZXing.Net.Mobile.Forms.ZXingBarcodeImageView barcode = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BarcodeFormat = BarcodeFormat.QR_CODE,
                        BarcodeOptions = { Width = 350, Height = 350 },
                        BarcodeValue = SelectedProduct.UUID
                    };

                    ContentQr = new ContentView { Content = barcode };
                    // With the selector hidden, the quantity is forced to 1. Otherwise Count keeps
                    // whatever value it had before.
                    if (!IsVisibleCantidadRedimir)
                    {
                        Count = 1;
                    }

                    // The page receives the product's redemption parameters here, before
                    // GetdataParametros is called from OnClickToAdd.
                    PopUp_productDetailPage.Instance.CargarRedencion(SelectedProduct.ParametrosRedimir);
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }
    }
}
