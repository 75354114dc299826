/*
 * Shows the details of one commerce benefit and builds a QR code for it. OnNavigatedTo reads the
 * benefit from the "SelectedCommerceBenefitsDetail" parameter. It copies the benefit's image path,
 * name and UUID into bindable properties, has the page load its text, and wraps a QR view of the
 * UUID in ContentQr. The map, image and QR commands all read that received benefit or the QR
 * state, so they depend on OnNavigatedTo having run first. The cart and back commands use only
 * App-wide state.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Forms;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace NorleTro.ViewModels
{
    class CommerceBenefitsDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by each constructor call, so it always points to the most recently created instance.
        /// </summary>
        public static CommerceBenefitsDetailViewModel Instance;
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        private string _ImagenRutaAbs;
        private string _Nombre;
        private string _homeicon;

        private string _codeQr;
        public BenefitsCommerce BenefitsCommerceSelected { get; set; }
        private ContentView _contentQr;
        public CommerceBenefitsDetailViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            Instance = this;
            // Seeds the HomeIcon glyph by writing the field directly, so no change notification is
            // raised during construction.
            var s = "";
            s = "\uE921";
            _homeicon = s.ToString();
            _navigationService = navigationService;
            _dialogService = dialogService;

            NavigateToCartCommand = new DelegateCommand(NavigateToCart);
            NavigateToQrCode = new DelegateCommand(NavigateToAccount);
            OnClickMap = new DelegateCommand(NavigateToMap);
            OnClickBack = new DelegateCommand(ClickToBack);
            OnClickImage = new DelegateCommand(OpenImage);
        }

        /// <summary>
        /// Passes the benefit back under the same key this view model reads, so the map page
        /// receives the same item. The navigation task is not awaited.
        /// </summary>
        private void NavigateToMap()
        {
            NavigationParameters navigationParametersT = new NavigationParameters();
            navigationParametersT.Add("SelectedCommerceBenefitsDetail", BenefitsCommerceSelected);
            _navigationService.NavigateAsync(nameof(Views.MapPageBenefits), navigationParametersT);
        }

        /// <summary>
        /// Sends the benefit's image path and name as "Image" and "Title". The two true flags are
        /// Prism's modal and animated options. If no benefit has been received, the property access
        /// throws and the empty catch ends the command with nothing shown.
        /// </summary>
        public async void OpenImage()
        {
            try
            {
                var navigationParameters = new NavigationParameters() {
                            { "Image", BenefitsCommerceSelected.ImagenRutaAbs },
                            { "Title",BenefitsCommerceSelected.Nombre}
                        };
                await _navigationService.NavigateAsync(nameof(Views.Image_ProductBenefit), navigationParameters, true, true);
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Leaves this page by having App reset navigation to home, not by going back one step.
        /// </summary>
        public async void ClickToBack()
        {
            App.Instance.ClearNavigationToHome();
        }

        public DelegateCommand OnClickMap { get; set; }
        public DelegateCommand OnClickImage { get; set; }

        /// <summary>
        /// The analytics event is sent only when a cart exists. It records the cart total and the
        /// current account id as strings. Navigation to the cart page happens either way.
        /// </summary>
        private void NavigateToCart()
        {
            
            if (App.Cart!=null)
                GasCall.Track_Event("view_cart", new Dictionary<string, string> { { "kParameterCurrency", "pay_service" }, { "ParameterLocation", "upper" }, { "kParameterItems", $"{App.Cart.Total()}" }, { "kParameterAccount", $"{App.CurrentAccount.IDCuenta}" } });

            _navigationService.NavigateAsync(nameof(Views.ShoppingCartPage));
        }

        /// <summary>
        /// Hands the page the QR view and code built in OnNavigatedTo; both are null until a
        /// benefit has arrived.
        /// </summary>
        private async void  NavigateToAccount()
        {
            CommerceBenefitsDetail.Instance.QrProduct(ContentQr, CodigoQr);
        }

        public void Inicializar()
        {
           
        }

        public string ImagenRutaAbs
        {
            get { return _ImagenRutaAbs; }
            set { SetProperty(ref _ImagenRutaAbs, value); }
        }

        public string Nombre
        {
            get { return _Nombre; }
            set { SetProperty(ref _Nombre, value); }
        }
        public string HomeIcon
        {
            get { return _homeicon; }
            set { SetProperty(ref _homeicon, value); }
        }
        public DelegateCommand OnClickBack { get; set; }
        public string CodigoQr
        {
            get { return _codeQr; }
            set { SetProperty(ref _codeQr, value); }
        }

        public ContentView ContentQr
        {
            get { return _contentQr; }
            set { SetProperty(ref _contentQr, value); }
        }
        public DelegateCommand NavigateToCartCommand { get; set; }
        public DelegateCommand NavigateToQrCode { get; set; }
        /// <summary>
        /// Does nothing unless a benefit was passed. Otherwise it replaces all displayed state,
        /// including a fresh QR view, on each navigation.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters["SelectedCommerceBenefitsDetail"] != null)
            {
                BenefitsCommerceSelected = (BenefitsCommerce)parameters["SelectedCommerceBenefitsDetail"];
                ImagenRutaAbs = BenefitsCommerceSelected.ImagenRutaAbs;
                Nombre = BenefitsCommerceSelected.Nombre;
                CodigoQr = BenefitsCommerceSelected.UUID;
                // The page's static instance loads the descriptive text from the same benefit
                // before the QR view is built.
                CommerceBenefitsDetail.Instance.LoadText(BenefitsCommerceSelected);

                // Encodes the same UUID stored in CodigoQr, rendered with 350 by 350 barcode
                // options and stretched to fill its container.
                ZXingBarcodeImageView QrBarCode = new ZXingBarcodeImageView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BarcodeFormat = BarcodeFormat.QR_CODE,
                    BarcodeOptions = { Width = 350, Height = 350 },
                    BarcodeValue = BenefitsCommerceSelected.UUID
                };
                // Wrapped in a ContentView so the page can place it as a single element through
                // the ContentQr binding.
                ContentQr = new ContentView
                {
                    Content = QrBarCode
                };
                Inicializar();
            }

        }

    }
}
