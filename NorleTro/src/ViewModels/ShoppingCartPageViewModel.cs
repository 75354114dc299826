/*
 * Backs a shopping-cart page that mirrors the shared App.Cart into the bindable ProductList, lets
 * the user raise, lower or remove item amounts, and decides whether checkout uses points only or
 * points plus money. After each cart change the list is rebuilt through Inicializar or edited
 * directly. ValidaActivacionPagoMixto then recomputes the mixed-payment flags, and
 * ChangeButtonName turns ConfirmCheckPayMix into button text and App.MixPayActivated, so those two
 * calls must run in that order. Continue checks the balance against the cart total, or against the
 * points share of it when mixed payment applies. It then shows an error dialog, opens the terms
 * popup, requests an SMS code through ValidarCodigoSMS or navigates to CheckoutPage.
 */
using MvvmHelpers;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

using NorleTro.Util;
using NorleTro.Services;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Views;

namespace NorleTro.ViewModels
{
    public class ShoppingCartPageViewModel : BindableBase, INavigatedAware
    {

        public ShoppingCartPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            // The static Instance is overwritten on every construction, so it always points to the
            // most recently built view model.
            Instance = this;
            _navigationService = navigationService;
            _dialogService = dialogService;
            TipoPunto = App.TipoPunto;
            // Hint text shown to the user, built from the program's point-type name read from
            // App.TipoPunto.
            AlgunosTipoPunto = "¿Te faltan algunos " + TipoPunto + "? puedes pagar con " + TipoPunto + " y dinero si lo deseas";

            _PopUpService = PopUpService;


            ContinueCommand = new DelegateCommand(Continue);
            DeleteItemCommand = new DelegateCommand<CartItem>(DeleteItem);
            ContinueCatalog = new DelegateCommand(RedirectToCatalogCategory);
            ProductList = new ObservableRangeCollection<CartItem>();

            // ValidaActivacionPagoMixto must run before ChangeButtonName because the latter reads
            // ConfirmCheckPayMix. Inicializar queues its work on the main thread, so Total,
            // IsEmpty and IsFull may still hold their initial values when the constructor returns.
            ValidaActivacionPagoMixto();
            ChangeButtonName();
            Inicializar();

            MaxCantidadRedimir = App.CurrentProgram.CantidadMaximaEnRedencion;

            // The cap set above is replaced at once: MaximoItemsRedencion when it is above zero,
            // otherwise 10. For example, a program with MaximoItemsRedencion 0 allows at most 10
            // units of each item.
            if (App.CurrentProgram.MaximoItemsRedencion > 0)
                MaxCantidadRedimir = App.CurrentProgram.MaximoItemsRedencion;
            else
                MaxCantidadRedimir = 10;

            // Checkout analytics are sent only when the cart already holds at least one line.
            if (App.Cart != null && App.Cart.Items.Count() > 0)
            {
                // Joins each product's IDPremio with a pipe; products 5 and 8 give "5|8".
                var premioItems = string.Join("|", App.Cart.Items.Select(a => a.SelectedProduct.IDPremio));

                // Counts cart lines, not the sum of their Amount values; two lines of 3 units each
                // give 2.
                CarritoConteo = App.Cart.Items.Count();

                // The reported value is the cart total in points turned into a string, tagged with
                // the currency code COP.
                GasCall.Track_Event("begin_checkout",
                    new Dictionary<string, string>
                    {
                            { "kParameterCurrency", "COP" },
                            { "kParameterItems", premioItems},
                            { "ParameterOrderType", "redencion"},
                            { "kParameterValue", App.Cart.Total().ToString()},
                            { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                    });

                GasCall.Track_Event("checkout_progress",
                    new Dictionary<string, string>
                    {
                        { "kParameterCheckoutStep","1" },
                        { "kParameterCheckoutOption","Carrito_Compra" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                    });
            }
        }

        int _maxCantidadRedimir;
        /// <summary>
        /// Upper bound on the Amount of a single cart line, enforced only in AgregarProducto.
        /// </summary>
        public int MaxCantidadRedimir
        {
            get { return _maxCantidadRedimir; }
            set
            {
                SetProperty(ref _maxCantidadRedimir, value);
            }
        }

        /// <summary>
        /// True only when mixed payment is allowed, the cart has items, and the points share of the
        /// total reaches the configured minimum; see ValidaActivacionPagoMixto.
        /// </summary>
        public bool ActivatedMixPayShow
        {
            get { return _activatedMixPayShow; }
            set
            {
                SetProperty(ref _activatedMixPayShow, value);
            }
        }

        /// <summary>
        /// True when the payment configuration's PorcentajePagoEnPuntos is below 1, meaning points
        /// cover only a fraction of the total.
        /// </summary>
        public bool ActivatedMixPay
        {
            get { return _activatedMixPay; }
            set
            {
                SetProperty(ref _activatedMixPay, value);
            }
        }

        public string ButtonText
        {
            get { return _buttonText; }
            set
            {
                SetProperty(ref _buttonText, value);
            }
        }

        /// <summary>
        /// True when the cart total exceeds the account's SaldoPuntos. It selects the mixed-payment
        /// branch of Continue and the button text in ChangeButtonName.
        /// </summary>
        public bool ConfirmCheckPayMix
        {
            get { return _confirmCheckPayMix; }
            set
            {
                SetProperty(ref _confirmCheckPayMix, value);
            }
        }

        /// <summary>
        /// Always the opposite of ConfirmCheckPayMix, as set by ChangeButtonName.
        /// </summary>
        public bool VisibleButtonPoints
        {
            get { return _visibleButtonPoints; }
            set
            {
                SetProperty(ref _visibleButtonPoints, value);
            }
        }

        public string TipoPunto
        {
            get { return _tipoPunto; }
            set
            {
                SetProperty(ref _tipoPunto, value);
            }
        }

        public string AlgunosTipoPunto
        {
            get { return _algunostipoPunto; }
            set
            {
                SetProperty(ref _algunostipoPunto, value);
            }
        }


        /// <summary>
        /// Declared async but awaits nothing; it only posts the catalog navigation reset to the
        /// main thread.
        /// </summary>
        async void RedirectToCatalogCategory()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                App.Instance.ClearNavigationToCategoryCatalog();
            });
        }

        /// <summary>
        /// Rebuilds the bound list and the empty/full flags from App.Cart. Total is assigned only
        /// when the cart and its item list exist; otherwise it keeps its previous value. A total of
        /// 0 gives IsEmpty true and IsFull false, unless the cart holds a product worth zero
        /// points, in which case both flags flip so the list is still shown.
        /// </summary>
        public void Inicializar()
        {

            // Empties the currently bound collection right away, before the queued work swaps in a
            // new one.
            ProductList.Clear();
            Device.BeginInvokeOnMainThread(() =>
            {
                ProductList = new ObservableRangeCollection<CartItem>();

                if (App.Cart != null && App.Cart.Items != null)
                {
                    ProductList.AddRange(App.Cart.Items);
                    Total = App.Cart.Total();

                }
                // With no cart, the null total formats as an empty number. A total of 12500 gives
                // " 12,500 " followed by App.TipoPunto, with the group separator depending on the
                // current culture.
                TotalTexto = string.Format(" {0:N0} {1}", App.Cart?.Total(), App.TipoPunto);

                IsEmpty = Total == 0;
                IsFull = !(Total == 0);


                // Handles a cart whose total is zero only because its products cost zero points,
                // so the page does not show the empty state.
                if (App.Cart != null && !IsFull && App.Cart.GetAnyProdoductPointsCero())
                {
                    IsEmpty = !IsEmpty;
                    IsFull = !IsFull;
                }
            });
        }

        public static ShoppingCartPageViewModel Instance;

        /// <summary>
        /// Passes the product under "SelectedProduct" to "BlankPage"; the navigation task is not
        /// awaited.
        /// </summary>
        public void OpenProduct(CartItem Item)
        {
            NavigationParameters navigationParams = new NavigationParameters();
            navigationParams.Add("SelectedProduct", Item.SelectedProduct);


            _navigationService.NavigateAsync("BlankPage", navigationParams);
        }

        /// <summary>
        /// Adds one unit to the cart line whose IDPremio matches the item. The checks use the
        /// amount before the increment. For example, with Puntos 100, Amount 3 and Saldo 350, 300 ≤
        /// 350 passes and Amount becomes 4.
        /// </summary>
        public void AgregarProducto(CartItem Item)
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                // If no line matches, c is null and the condition below throws. The catch block
                // then hides the popup and reports the error to App Center.
                CartItem c = App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == Item.SelectedProduct.IDPremio);
                if (c.Amount < this.MaxCantidadRedimir && (c.SelectedProduct.Puntos * c.Amount) <= App.CurrentUserAccount.Points.Saldo)
                {
                    // The list is cleared and refilled from App.Cart.Items so the view shows the
                    // new amount.
                    ProductList.Clear();
                    App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == Item.SelectedProduct.IDPremio).Amount += 1;
                    c = App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == Item.SelectedProduct.IDPremio);
                    ProductList.AddRange(App.Cart.Items);

                    TotalTexto = string.Format(" {0:N0} {1}", App.Cart?.Total(), App.TipoPunto);
                }
                App.Instance.HidePopup();
            }
            catch (Exception e)
            {
                App.Instance.HidePopup();
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
            // The flags and button text are recomputed even when the increment was skipped or
            // threw.
            ValidaActivacionPagoMixto();
            ChangeButtonName();
        }

        /// <summary>
        /// Removes one unit from the matching cart line. When the amount drops to zero or below,
        /// the line is deleted through DeleteItem; otherwise the page is rebuilt through
        /// Inicializar.
        /// </summary>
        public void RestarProducto(CartItem Item)
        {
            try
            {

                GasCall.Track_Event("select_content",
                    new Dictionary<string, string>
                    {
                        { "kParameterContentType","Carrito de Compras" },
                        { "ParameterTarget","carrito" },
                        { "ParameterLocation","item" },
                        { "ParameterType","btn" },
                        { "ParameterText","eliminar producto" },
                        { "kParameterItem", Item.SelectedProduct.Nombre },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });

                App.Instance.ShowPopupLoading(false);
                // Cleared before the cart is changed; it is refilled further down.
                ProductList.Clear();
                if (App.Cart != null && App.Cart.Items.Count > 0)
                {
                    if (Item != null)
                    {
                        // The line is found by IDPremio, while the check below finds it by object
                        // reference. If Item is not the same instance held in the cart, the
                        // deletion branch is not taken.
                        App.Cart.Items.FirstOrDefault(p => p.SelectedProduct.IDPremio == Item.SelectedProduct.IDPremio).Amount -= 1;
                        if (App.Cart.Items.FirstOrDefault(p => p == Item) != null && App.Cart.Items.FirstOrDefault(p => p == Item).Amount <= 0)
                        {
                            DeleteItem(Item);
                        }
                        else 
                        {
                            Inicializar();
                        }
                        // Refills whatever collection ProductList currently holds with all
                        // remaining cart items.
                        ProductList.AddRange(App.Cart.Items);
                    }
                }
                else
                {
                    // An empty or missing cart only resets the page state through Inicializar.
                    Inicializar();
                }
                App.Instance.HidePopup();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                App.Instance.HidePopup();
            }
            ValidaActivacionPagoMixto();
            ChangeButtonName();
        }

        /// <summary>
        /// Recomputes the three mixed-payment flags from App.Cart and App.CurrentConfigPayment.
        /// With a total of 10,000, a PorcentajePagoEnPuntos of 0.3 and a ValorPuntosMinimoCarrito
        /// of 2,500, the points share is 3,000 ≥ 2,500, so minimoPuntos is true.
        /// </summary>
        public void ValidaActivacionPagoMixto()
        {
            // When there is no payment configuration, ActivatedMixPay keeps whatever value it had
            // before.
            if (App.CurrentConfigPayment != null)
                ActivatedMixPay = App.CurrentConfigPayment.PorcentajePagoEnPuntos < 1;

            // Without a payment configuration the minimum points condition is not met.
            bool minimoPuntos = App.Cart != null && App.CurrentConfigPayment != null
                && App.Cart.Items.Count > 0 && ((App.Cart.Total() * App.CurrentConfigPayment.PorcentajePagoEnPuntos)
                >= App.CurrentConfigPayment.ValorPuntosMinimoCarrito);

            ActivatedMixPayShow = (ActivatedMixPay && App.Cart != null && App.Cart.Items != null && App.Cart.Items.Count > 0) && minimoPuntos;
            // Compares the total to CurrentAccount.SaldoPuntos; a total of 10,000 against a
            // balance of 8,000 gives true.
            ConfirmCheckPayMix = App.Cart != null && App.Cart.Items != null && App.Cart.Total() > App.CurrentAccount.SaldoPuntos;
        }

        /// <summary>
        /// Inicializar and DeleteAll replace the whole collection; SetProperty raises the change so
        /// bindings follow the new instance.
        /// </summary>
        public ObservableRangeCollection<CartItem> ProductList
        {
            get { return _productList; }
            set { SetProperty(ref _productList, value); }
        }

        public CartItem ProductSelected
        {
            get { return _productSelected; }
            set
            {
                SetProperty(ref _productSelected, value);
                
            }
        }

        public double Total
        {
            get { return _total; }
            set
            {
                SetProperty(ref _total, value);
            }
        }

        public int CarritoConteo
        {
            get { return _carritoConteo; }
            set
            {
                SetProperty(ref _carritoConteo, value);
                
            }
        }

        public string TotalTexto
        {
            get { return _totalTexto; }
            set
            {
                SetProperty(ref _totalTexto, value);
            }
        }

        /// <summary>
        /// Filled in Continue from CurrentUserAccount.Points.Saldo right before the balance
        /// comparisons.
        /// </summary>
        public double Saldo
        {
            get { return _saldo; }
            set { SetProperty(ref _saldo, value);  }
        }

        /// <summary>
        /// Starts true, like IsFull below, so both flags are true until Inicializar's queued work
        /// runs.
        /// </summary>
        private bool _isEmpty = true;
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set { SetProperty(ref _isEmpty, value); }
        }

        private bool _isFull = true;
        public bool IsFull
        {
            get { return _isFull; }
            set { SetProperty(ref _isFull, value); }
        }

        private bool _isValid = true;
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                SetProperty(ref _isValid, value);
            }
        }


        public DelegateCommand ContinueCatalog { get; set; }
        public DelegateCommand ContinueCommand { get; set; }
        public DelegateCommand<CartItem> DeleteItemCommand { get; set; }

        /// <summary>
        /// Deletes the whole ProductSelected line rather than one unit; any exception is only
        /// written to the console.
        /// </summary>
        void TapGestureRecognizer_Restar(object sender, EventArgs e)
        {
            try
            {

                DeleteItem(ProductSelected);

            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Removes an item from both App.Cart and ProductList and recomputes the mixed-payment
        /// flags through ValidaActivacionPagoMixto.
        /// </summary>
        public void DeleteItem(CartItem item)
        {

            // The analytics call reads item.SelectedProduct, so a null item throws here, before
            // the cart is touched.
            GasCall.Track_Event("select_content",
                    new Dictionary<string, string>
                    {
                        { "kParameterContentType","Carrito de Compras" },
                        { "ParameterTarget","carrito" },
                        { "ParameterLocation","item" },
                        { "ParameterType","btn" },
                        { "ParameterText","eliminar producto" },
                        { "kParameterItem", item.SelectedProduct.Nombre },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });

            // Removed from the shared cart first, so the total formatted below already excludes
            // the item.
            App.Cart.DeleteItem(item);

            ProductList.Remove(item);
            TotalTexto = string.Format(" {0:N0} {1}", App.Cart?.Total(), App.TipoPunto);
            ValidaActivacionPagoMixto();
            ChangeButtonName();
            // Once the last line is gone, Inicializar rebuilds the empty-state flags.
            if (ProductList.Count == 0)
            {
                IsEmpty = true;
                Inicializar();
            }
            // Refreshes the tab badge through the static MainPage_Tabbed.instance.
            MainPage_Tabbed.instance.UpdateBadge(false);
        }

        /// <summary>
        /// Empties the cart by replacing App.Cart with a new Cart. Any code still holding the old
        /// Cart object keeps its items.
        /// </summary>
        public void DeleteAll()
        {

            // The quantity sent is the number of lines before the cart is cleared.
            GasCall.Track_Event("select_content",
                new Dictionary<string, string>
                {
                        { "kParameterContentType","Carrito de Compras" },
                        { "ParameterTarget","carrito" },
                        { "ParameterLocation","baja" },
                        { "ParameterType","btn" },
                        { "ParameterText","vaciarcarrito" },
                        { "ParameterQuantity", ProductList.Count().ToString() },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });

            App.Cart = new Cart();
            ProductList = new ObservableRangeCollection<CartItem>();
            // A freshly created collection is empty, so this block runs every time.
            if (ProductList.Count == 0)
            {
                IsEmpty = true;
                // Hides the mixed-payment panel directly instead of going through
                // ValidaActivacionPagoMixto.
                ActivatedMixPayShow = false;
                Inicializar();
            }
            MainPage_Tabbed.instance.UpdateBadge(false);
        }

        /// <summary>
        /// Navigates straight to CheckoutPage without any of the checks done in Continue.
        /// </summary>
        public async void ContinueFake()
        {
            await _navigationService.NavigateAsync(nameof(CheckoutPage));
        }

        /// <summary>
        /// Entry point of the pay button: it validates the cart and balance, then routes to terms
        /// acceptance, the SMS code or checkout.
        /// </summary>
        public async void Continue()
        {
            GasCall.Track_Event("select_content",
                new Dictionary<string, string>
                {
                    { "kParameterContentType","Carrito de Compras" },
                    { "ParameterTarget","carrito" },
                    { "ParameterLocation","baja" },
                    { "ParameterType","btn" },
                    { "ParameterText", ConfirmCheckPayMix ? "pagar_punto_dinero" : "irapagar" },
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });

            // The bound list is copied back into the shared cart before any check, so the cart
            // matches what the page shows.
            App.Cart.Items = ProductList.ToList();
            if (App.Cart.Items.Count() == 0)
            {
                DialogParameters emptyParams = new DialogParameters();
                emptyParams.Add("Message", "No tienes productos en tu carrito de compra");
                emptyParams.Add("Button", "Aceptar");
                emptyParams.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", emptyParams, CloseDialogCallback);
                return;
            }
            // When the program requires renewed terms acceptance, only the terms popup opens,
            // passing the Comprar invoker. No balance check happens here.
            if (App.CurrentProgram.ActualizarTyC)
            {
                await PopupNavigation.PushAsync(new PopUpAceptacionTerminosYcondiciones(App.CurrentProgram.UrlCondicionesProgramaApp, CaseEnums.InvokerPopUp_TerminosContrasenia.Comprar) { CloseWhenBackgroundIsClicked = true });
            }
            else
            {
                // Points-only path: the whole total must fit in the balance. For example, a total
                // of 5,000 against a balance of 4,000 shows "Saldo insuficiente".
                if (!ConfirmCheckPayMix)
                {
                    App.Cart.Items = ProductList.ToList();

                    this.Total = App.Cart.Total();

                    this.TotalTexto = string.Format(" {0:N0} {1}", App.Cart.Total(), App.TipoPunto);

                    this.Saldo = App.CurrentUserAccount.Points.Saldo;

                    if (Total <= Saldo)
                    {
                        App.Instance.ShowPopupLoading(false);

                        // Programs that require an authorization code go through ValidarCodigoSMS;
                        // all others go directly to checkout.
                        if (App.CurrentProgram.AutorizadorDeCodigoParaRedimirPremio)
                        {
                            App.Instance.HidePopup();

                            ValidarCodigoSMS();
                        }
                        else
                        {
                            await _navigationService.NavigateAsync(nameof(CheckoutPage));
                        }
                    }
                    else
                    {
                        DialogParameters saldoParams = new DialogParameters();
                        saldoParams.Add("Message", "Saldo insuficiente");
                        saldoParams.Add("Button", "Aceptar");
                        saldoParams.Add("SVGImage", "SVGError.svg");

                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", saldoParams, CloseDialogCallback);
                    }
                }
                else
                {
                    App.Cart.Items = ProductList.ToList();
                    this.Total = App.Cart.Total();
                    this.TotalTexto = string.Format(" {0:N0} {1}", App.Cart.Total(), App.TipoPunto);
                    // The balance comes from CurrentUserAccount.Points.Saldo, a different source
                    // from the CurrentAccount.SaldoPuntos used for ConfirmCheckPayMix.
                    this.Saldo = App.CurrentUserAccount.Points.Saldo;

                    // Only the points share must be covered. A total of 10,000 at 0.3 needs 3,000;
                    // a balance of 2,000 shows "Debe tener mínimo 3,000" plus the point type.
                    var isValidPointActivated = (Total * App.CurrentConfigPayment.PorcentajePagoEnPuntos);

                    if (isValidPointActivated > Saldo)
                    {
                        DialogParameters minimoParams = new DialogParameters();
                        minimoParams.Add("Message", "Debe tener mínimo " + (isValidPointActivated).ToString("N0") + " " + App.TipoPunto + " para continuar y tu tienes " + Saldo.ToString("N0"));
                        minimoParams.Add("Button", "Aceptar");
                        minimoParams.Add("SVGImage", "SVGError.svg");

                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", minimoParams, CloseDialogCallback);
                    }
                    else
                    {
                        App.Instance.ShowPopupLoading(false);

                        if (App.CurrentProgram.AutorizadorDeCodigoParaRedimirPremio)
                        {
                            App.Instance.HidePopup();

                            ValidarCodigoSMS();
                        }
                        else
                        {
                            await _navigationService.NavigateAsync(nameof(CheckoutPage));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests a verification code through SendCodeUtil with fixed concept 11 and product 49.
        /// The result array holds a status int at [0], a message at [1] and, on status 0, an
        /// EditUpdateDataUser at [2].
        /// </summary>
        public async void ValidarCodigoSMS()
        {
            int IDConcepto = 11;
            int IDProducto = 49;

            object[] result = await SendCodeUtil.SendCodeUtilAsync(IDConcepto, IDProducto, "continues el proceso de redención");

            if ((int)result[0] == 0)
            {
                // Kept in a field because the dialog-close callback reads it when building the
                // navigation parameters.
                sendCodewithDataUser = (EditUpdateDataUser)result[2];
                DialogParameters p = new DialogParameters();
                p.Add("Message", (string)result[1]);
                p.Add("Button", "Aceptar");
                p.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", p, CloseDialogCallbackNavigateRecoveryCodePage);
            }
            else
            {
                // Any nonzero status shows the message and hides the loading popup, without
                // navigating.
                CallAlert.CallAlertDefault((string)result[1], CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Runs when the code dialog closes. It sends the account email, the stored user data and
        /// CheckoutPage's name under "RedirectionPage" to RecoveryCodePage.
        /// </summary>
        private async void CloseDialogCallbackNavigateRecoveryCodePage(IDialogResult dialogResult)
        {
            NavigationParameters navigationParams = new NavigationParameters();
            navigationParams.Add("User", App.CurrentAccount.Email);
            navigationParams.Add("IDTipoOrigenVerificacion", 1);
            navigationParams.Add("nameinfo", "redención");
            navigationParams.Add("RedirectionPage", nameof(CheckoutPage));
            navigationParams.Add("SendCodewithDataUser", sendCodewithDataUser);

            await _navigationService.NavigateAsync(nameof(RecoveryCodePage), navigationParams);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Re-evaluated whenever the page is shown, so a balance change since construction is
            // reflected in ConfirmCheckPayMix.
            ConfirmCheckPayMix = App.Cart != null && App.Cart.Items != null && App.Cart.Total() > App.CurrentAccount.SaldoPuntos;
        }

        public void ChangeButtonName()
        {
            // Publishes the mixed-payment decision to App.MixPayActivated so other pages can read
            // it.
            App.MixPayActivated = ConfirmCheckPayMix;
            if (ConfirmCheckPayMix)
            {
                ButtonText = "Pagar con " + TipoPunto + " y dinero";
                VisibleButtonPoints = false;
            }
            else
            {
                ButtonText = "Pagar con " + TipoPunto;
                VisibleButtonPoints = true;
            }
        }

        /// <summary>
        /// No-op close callback for dialogs that need no follow-up.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        private EditUpdateDataUser sendCodewithDataUser;

        private bool _activatedMixPayShow;
        private bool _activatedMixPay;
        private string _buttonText;
        private bool _confirmCheckPayMix;
        private bool _visibleButtonPoints;
        private string _tipoPunto;
        private string _algunostipoPunto;


        private ObservableRangeCollection<CartItem> _productList;
        private double _saldo;
        private double _total;
        private string _totalTexto;

        private CartItem _productSelected;

        private int _carritoConteo;

    }
}
