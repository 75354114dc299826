/*
 * Fills the profile screen's bindable fields from App.CurrentUserAccount and App.CurrentAccount
 * when Iniciar runs, then swaps the card image for a remote one when its URL is valid. Iniciar,
 * VisibleQR and VisibleBarcode ask ProfilePage.Instance to draw the chosen code. ColorQR and
 * ColorBarCode act as both the toggle button colors and the record of which code is showing, so
 * the two switch methods read them back to decide whether to act. The other commands open the
 * change-password page or push a web-view popup for the program's terms or conditions. Iniciar
 * needs the current account objects and ProfilePage.Instance to exist; if any is null, the outer
 * catch shows the error popup.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using NorleTro.Views;
using NorleTro.Views.PopUp;
using Xamarin.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Rg.Plugins.Popup.Pages;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// View model for the profile page with the card image and a QR code or barcode toggle.
    /// </summary>
    public class ProfilePageViewModel : ViewModelBase
    {
        #region Vars
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private string _title;
        /// <summary>
        /// Set by the constructor so other classes can reach the latest instance; each new instance
        /// replaces the previous one.
        /// </summary>
        public static ProfilePageViewModel Instance;
        private string _idAppCenter;
        private string _userFullName;
        private string _userFullName1;
        private string _accountId;
        private string _tipoPuntos;
        private string _codeQr;
        private string _category;
        private bool _procesandoProfile;
        private ContentView _contentQr;
        private ContentView _contentBarCode;
        private bool _barcodeVisible;
        private bool _qrVisible;
        private ImageSource _imgSource;
        private Color _qrColor;
        private Color _barCodeColor;
        private readonly IDialogService _PopUpService;
        #endregion

        #region Inits

        /// <summary>
        /// Sets Instance and wires the four commands. It also starts with QR as the active option,
        /// using the same colors Iniciar sets later, so the toggle looks the same before and after
        /// loading.
        /// </summary>
        public ProfilePageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            Instance = this;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            OpenLinkCommand = new DelegateCommand<string>(OpenLink);
            ChangePasswordCommand = new DelegateCommand(ChangePasswordAsync);
            ViewQRCommand = new DelegateCommand(VisibleQR);
            ViewBarCodeCommand = new DelegateCommand(VisibleBarcode);
            _barcodeVisible = false;
            _qrVisible = true;
            // The local card image is shown until the remote card background URL loads.
            _imgSource = "Tarjeta.png";
            _qrColor = (Color)Application.Current.Resources["PrimaryColor"];
            _barCodeColor = Color.LightGray;
        }


        /// <summary>
        /// async void: exceptions are handled inside, and callers cannot await it.
        /// </summary>
        public async void Iniciar()
        {
            try
            {
                // Guard against overlapping runs; it is reset on both success and failure.
                if (!this._procesandoProfile)
                {
                    // The names are blanked before the first await, so the previous values are not
                    // shown while the install id loads.
                    this.UserFullName = string.Empty;
                    this.UserFullName1 = string.Empty;
                    this._procesandoProfile = true;
                    // GetInstallIdAsync yields a nullable Guid. If it has no value, .Value throws,
                    // and the outer catch shows the error popup and clears the flag.
                    var installId = (await AppCenter.GetInstallIdAsync()).Value;
                    IdAppCenter = installId.ToString();


                    List<string> wordsArray = App.CurrentUserAccount.User.Name.Split(' ').ToList();
                    UserFullName = App.CurrentUserAccount.User.Nombres;
                    UserFullName1 = App.CurrentUserAccount.User.Apellidos;
                    Category = App.CurrentUserAccount.User.Category;
                    AccountId = App.CurrentAccount.Uuid;
                    // Builds the points label from the account's point type. For example, a
                    // TipoPunto of "PUNTOS" becomes "Mis puntos".
                    TipoPuntos = "Mis " + App.CurrentAccount.TipoPunto.ToLower();
                    // The same account Uuid is set as both AccountId and CodeQr, so the shown id
                    // and the code value match.
                    CodeQr = App.CurrentAccount.Uuid;
                    // The QR code is loaded by default, so the colors below mark QR as the active
                    // option.
                    ProfilePage.Instance.CargarCodigoQr();
                    ColorQR = (Color)Application.Current.Resources["PrimaryColor"];
                    ColorBarCode = Color.LightGray;

                    // The card image is looked up by the user account's AccountId. An exception
                    // from this call goes to the outer catch, while a null result fails on the
                    // next property read inside the inner try and is ignored.
                    var id = await DataAccess.DataAccess.GetImageCardAsync(App.CurrentUserAccount.AccountId.ToString());

                    // An invalid or null UrlFondoTarjeta is ignored, and the default card image
                    // stays in place.
                    try
                    {
                        Image image3 = new Image();
                        image3.Aspect = Aspect.AspectFit;
                        // new Uri throws for a null or relative string, and that lands in the
                        // empty catch below. Only an absolute URL replaces the default card image.
                        this.ImgSource = ImageSource.FromUri(new Uri(id.UrlFondoTarjeta));

                    }
                    catch (Exception ex)
                    {

                    }


                    // This line is reached only after the card image step. Every earlier failure
                    // resets the flag through the outer catch instead.
                    this._procesandoProfile = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure in loading the profile shows a generic error popup with code 0x033.
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", "Ha ocurrido un error inesperado. 0x033");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog(nameof(PopUp_MensajeGenerico), parameters, CloseDialogCallback);
                this._procesandoProfile = false;
            }


        }

        /// <summary>
        /// The dialog result is ignored, so closing the error popup triggers nothing further.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        #endregion

        #region Propertis

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        public string IdAppCenter
        {
            get => _idAppCenter;
            set => SetProperty(ref _idAppCenter, value);
        }
        public string UserFullName
        {
            get => _userFullName;
            set => SetProperty(ref _userFullName, value);
        }
        public string UserFullName1
        {
            get => _userFullName1;
            set => SetProperty(ref _userFullName1, value);
        }

        public string CodeQr
        {
            get => _codeQr;
            set => SetProperty(ref _codeQr, value);
        }

        public string Category
        {
            get => _category;
            set => SetProperty(ref _category, value);
        }
        public string AccountId
        {
            get => _accountId;
            set => SetProperty(ref _accountId, value);
        }
        public string TipoPuntos
        {
            get => _tipoPuntos;
            set => SetProperty(ref _tipoPuntos, value);
        }

        public ImageSource ImgSource
        {
            get => _imgSource;
            set => SetProperty(ref _imgSource, value);
        }

        /// <summary>
        /// Whichever of ColorQR and ColorBarCode equals the PrimaryColor resource marks the code
        /// now shown. The other is LightGray, and VisibleQR and VisibleBarcode compare against
        /// these values to decide whether to switch.
        /// </summary>
        public Color ColorQR
        {
            get => _qrColor;
            set => SetProperty(ref _qrColor, value);
        }
        public Color ColorBarCode
        {
            get => _barCodeColor;
            set => SetProperty(ref _barCodeColor, value);
        }

        #endregion

        #region Commands

        public DelegateCommand<string> OpenLinkCommand { get; set; }
        public DelegateCommand ChangePasswordCommand { get; set; }
        public DelegateCommand ViewQRCommand { get; set; }
        public DelegateCommand ViewBarCodeCommand { get; set; }


        private async void ChangePasswordAsync()
        {
            // The command does not await this method, so a navigation failure is not seen by the
            // caller.
            await _navigationService.NavigateAsync(nameof(ChangePasswordPage));
        }

        private async void VisibleQR()
        {
            // Traced example: right after Iniciar, ColorQR is primary, so the test below is false
            // and nothing reloads. After VisibleBarcode runs, ColorQR is LightGray and
            // ColorBarCode is primary, so the test passes and the QR code is drawn again.
            var colorPrimary = (Color)Application.Current.Resources["PrimaryColor"];
            // Only switches when the barcode is the active option, so tapping QR again does not
            // reload the code.
            if (ColorQR != colorPrimary && ColorBarCode != Color.LightGray)
            {
                ProfilePage.Instance.CargarCodigoQr();
                ColorQR = (Color)Application.Current.Resources["PrimaryColor"];
                ColorBarCode = Color.LightGray;
            }
        }

        private async void VisibleBarcode()
        {
            var colorPrimary = (Color)Application.Current.Resources["PrimaryColor"];
            // Mirror of VisibleQR: only switches when QR is the active option.
            if (ColorQR != Color.LightGray && ColorBarCode != colorPrimary)
            {
                // The barcode is drawn first, then the colors flip, making barcode the active
                // option for the next VisibleQR check.
                ProfilePage.Instance.CargarCodigoBarras();
                ColorQR = Color.LightGray;
                ColorBarCode = (Color)Application.Current.Resources["PrimaryColor"];
            }
        }

        /// <summary>
        /// "terminos" opens the terms, and any other value opens the program conditions. Only the
        /// conditions popup closes when the background is tapped.
        /// </summary>
        private async void OpenLink(string name)
        {
            if (name == "terminos")
            {
                try
                {
                    // The URL is read from App.CurrentProgram on each tap, so it follows whichever
                    // program is current at that moment.
                    var terminos = App.CurrentProgram.UrlTerminosCondicionesApp;

                    // CloseWhenBackgroundIsClicked is false here, so the terms popup can only be
                    // dismissed from its own controls.
                    await PopupNavigation.PushAsync(new PopUp_WebView(terminos) { CloseWhenBackgroundIsClicked = false });
                }
                catch (Exception ex)
                {

                }
            }
            else
            {
                try
                {
                    // Any name other than "terminos", including null, takes this branch and shows
                    // the program conditions.
                    var condcionPrograma = App.CurrentProgram.UrlCondicionesProgramaApp;

                    await PopupNavigation.PushAsync(new PopUp_WebView(condcionPrograma) { CloseWhenBackgroundIsClicked = true });
                }
                catch (Exception ex)
                {

                }
            }
        }
        #endregion


        /// <summary>
        /// Only forwards to the base class. Profile loading is started by calling Iniciar, not by
        /// navigation.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }
    }
}
