/*
 * Application root for a Xamarin.Forms app built on Prism with the Unity container. It measures
 * the screen, starts OneSignal push, registers every navigable page and dialog, and picks a
 * resource theme from the program id. It then restores the session: a stored user name loads the
 * account, program and notifications and opens the tabbed home, and no user name loads only the
 * program and goes through the onboarding, no-internet, warning or login-switch screens. Session
 * data is kept in static properties that any page reads and writes, and navigation always replaces
 * MainPage outright, which discards the back stack. Loading popups, notification deep links, the
 * store version check and permission checks sit beside this flow as helpers.
 */
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using DLToolkit.Forms.Controls;
using Prism;
using Prism.Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Navigation;
using NorleTro.ViewModels;
using NorleTro.Views;
using Xamarin.Forms;

using NorleTro.DataAccess;
using System.Net.Http;
using NorleTro.Models;
using Plugin.Settings;
using Plugin.Connectivity;
using NorleTro.Controls;
using Xamarin.Essentials;
using NorleTro.Models.Rest;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http.Headers;
using NorleTro.Services;
using NorleTro.Views.PopUp;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Microsoft.AppCenter.Crashes;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Prism.Services.Dialogs;
using NorleTro.Util;

namespace NorleTro
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Assigned in OnInitialized rather than the constructor, so it is still null while the
        /// base constructor and the code in App's own constructor run.
        /// </summary>
        public static App Instance;
        /// <summary>
        /// Captured once in the constructor. ScreenHeight and ScreenWidth are derived from it and
        /// are not refreshed on rotation.
        /// </summary>
        public DisplayInfo mainDisplayInfo;
        /// <summary>
        /// Size in device-independent units, computed in the constructor. The initial 1 only
        /// applies to reads made before the constructor has run.
        /// </summary>
        public static double ScreenHeight = 1;
        public static double ScreenWidth = 1;
        /// <summary>
        /// ScreenWidth truncated to int, for example 411.05 becomes 411.
        /// </summary>
        public static int WidthTarjeta { get { return (int)App.ScreenWidth; } }
        /// <summary>
        /// Card height is 61% of the screen width, truncated. A width of 411.05 gives 250.74, which
        /// becomes 250.
        /// </summary>
        public static int HeightTarjeta { get { return (int)(App.ScreenWidth * 0.61); } }

        /// <summary>
        /// Top margin of 30% of the card height, for example 250 * 0.3 = 75. It starts text partway
        /// down a card.
        /// </summary>
        public static Thickness HeightTexto { get { return new Thickness(0, HeightTarjeta * 0.3, 0, 0); } }

        public static bool LabelOcultar { get; set; } = false;
        public static bool IsViewOnboard { get; set; }

        public static string urlAppStore = "";
        /// <summary>
        /// Each field keeps the most recent loading popup of its kind. HidePopup does not use these
        /// fields; it pops whatever popup is on top.
        /// </summary>
        PopUp_Loading loadingPage;
        PopUp_Loading loadingPageNotBackground;

        /// <summary>
        /// Pushes a new PopUp_Loading onto the Rg popup stack. The method is async void, so callers
        /// cannot await it and continue at once. Passing false builds the popup through its bool
        /// constructor and stores it in the second field.
        /// </summary>
        public async void ShowPopupLoading(bool withBackground = true)
        {

            if (withBackground)
            {
                loadingPage = new PopUp_Loading();
                await PopupNavigation.Instance.PushAsync(loadingPage);
            }
            else
            {
                loadingPageNotBackground = new PopUp_Loading(true);
                await PopupNavigation.Instance.PushAsync(loadingPageNotBackground);
            }

        }
        /// <summary>
        /// Pops only the topmost popup, whatever its kind, so one call undoes one ShowPopupLoading
        /// only if nothing else was pushed after it. Any exception from the pop is discarded.
        /// </summary>
        public async void HidePopup()
        {
            try
            {
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            { }



        }

        /// <summary>
        /// Clears the whole popup stack in one call and discards any exception, for use when the
        /// number of open popups is unknown.
        /// </summary>
        public async void HideAllPopup()
        {
            try
            {
                await PopupNavigation.Instance.PopAllAsync();


            }
            catch (Exception ex)
            { }

        }


        /// <summary>
        /// User-facing Spanish messages shared by pages. They are settable so callers can change
        /// the text at runtime.
        /// </summary>
        public static string AppErrorMessage { get; set; } = "Ha ocurrido un error inesperado, por favor repórtanos el caso e intenta más tarde.";
        public static string AppLoseSession { get; set; } = "Su sesión ha caducado.";

        /// <summary>
        /// The initializer is passed to Prism's base constructor, which lets each platform project
        /// register its own services. The display metrics and OneSignal setup run after that.
        /// </summary>
        public App(IPlatformInitializer initializer = null) : base(initializer)
        {
            // Location is the only permission in the default list that callers pass to
            // ValidacionPermisos.
            PermisosGps = new List<Permission>()
            {
                Permission.Location
            };

            mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            // The cast applies to the pixel count minus 0.5, and the truncated integer is then
            // divided by density as a double. For example, a width of 1080 at density 2.625 gives
            // 1079 / 2.625 = 411.05.
            ScreenHeight = (int)(mainDisplayInfo.Height - 0.5) / mainDisplayInfo.Density;
            ScreenWidth = (int)(mainDisplayInfo.Width - 0.5) / mainDisplayInfo.Density;

            var notificationRedirection = new NotificationRedirection();
            // First argument is the log level for output, second the visual alert level. Verbose
            // logs are written but no alerts are shown.
            OneSignal.Current.SetLogLevel(LOG_LEVEL.VERBOSE, LOG_LEVEL.NONE);
            // The app id comes from a platform service resolved through DependencyService. The iOS
            // settings turn off the automatic permission prompt and the opening of launch URLs
            // inside the app. Notifications that arrive while the app is in the foreground are
            // still shown as system notifications. Opened notifications go to a
            // NotificationRedirection instance, not to this class's HandleNotificationOpened.
            OneSignal.Current.StartInit(DependencyService.Get<Helpers.IAppParameters>().GetOneSignalKey())
                .Settings(new Dictionary<string, bool>() {
                        { IOSSettings.kOSSettingsKeyAutoPrompt, false },
                        { IOSSettings.kOSSettingsKeyInAppLaunchURL, false } })
                .InFocusDisplaying(OSInFocusDisplayOption.Notification)
                .HandleNotificationOpened(new NotificationOpened(notificationRedirection.HandleNotificationOpened))
                .EndInit();
            OneSignal.Current.RegisterForPushNotifications();
        }

        /// <summary>
        /// Static session state shared by every page. Nothing here clears it on sign-out, except
        /// the Cart, which ClearNavigationToLogin replaces.
        /// </summary>
        public static bool HasQualified { get; set; }
        public static bool MixPayActivated { get; set; }
        public static UserAccount CurrentUserAccount { get; set; }
        public static List<SubMenus> CurrentItemsProfileMenu { get; set; }
        public static AddressObj CurrentIDDireccion { get; set; }
        public static ContactObj CurrentIDContacto { get; set; }
        public static EditContacto CurrentEditContacto { get; set; }
        /// <summary>
        /// Set once in OnInitialized from the connectivity plugin. ClearNavigationToLogin reads
        /// this snapshot.
        /// </summary>
        public static bool IsInternetConection { get; set; }
        public static Cart Cart { get; set; }
        /// <summary>
        /// Nullable, so "no verification type chosen" can be told apart from any number.
        /// </summary>
        public static int? TypeVerify { get; set; }
        public static bool PassedValidation { get; set; }
        public static bool IsLoggedIn { get; set; }
        public static string PageRedirect { get; set; }
        public static string TipoPunto { get; set; }
        public static string SMContactID { get; set; }

        public static bool IsUpdatedLastVersion { get; set; }
        public static bool IsShowUpdatedLastVersion { get; set; }
        public static ResponseParameterPayment CurrentConfigPayment { get; set; }
        public static Program CurrentProgram { get; set; }
        public static List<AccountSecurityQuestion> Questions { get; set; }
        public static List<Mision> MissionsList { get; set; }
        /// <summary>
        /// Device-origin code chosen by platform in LoadSessionAsync.
        /// </summary>
        public static int IdTipoEquipoOrigen { get; set; }
        public static Account CurrentAccount { get; set; }
        public static AuthDataFacebook AuthDataFacebook { get; set; }
        public static AuthDataGoogle AuthDataGoogle { get; set; }
        /// <summary>
        /// Payload of a notification opened before any user account was loaded, held so it can be
        /// acted on after sign-in.
        /// </summary>
        public static Dictionary<string, object> NotificationData { get; set; }
        public static NotificationsRequest CurrentNotifications { get; set; }
        /// <summary>
        /// Parses an exact month-day-year string with hyphens and four-digit years, using invariant
        /// culture. Any other shape throws FormatException, and so does day-first input whose first
        /// part is above 12.
        /// </summary>
        public DateTime ConvertStringtoDate(string stringDate)
        {
            return DateTime.ParseExact(stringDate, @"MM-dd-yyyy", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Prism calls this after RegisterTypes. It sets the first MainPage before OnStart, and
        /// OnStart's LoadSessionAsync later replaces it.
        /// </summary>
        protected override void OnInitialized()
        {
            try
            {
                // Turns off iOS accessibility scaling for named font sizes, so the system
                // text-size setting does not enlarge them.
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Application.SetEnableAccessibilityScalingForNamedFontSizes(Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.iOS>(), false);
                // Loads App.xaml resources. ApplyTheme must run after this so the theme merges
                // into the loaded dictionary.
                InitializeComponent();
                Instance = this;
                // Empty placeholder, so code that reads CurrentProgram before the server copy
                // arrives gets an object instead of null.
                CurrentProgram = new Program();

                ApplyTheme();
                IsInternetConection = CrossConnectivity.Current.IsConnected;
                GasCall.Track_Event("app_open");
                // StartWizard is a temporary root until LoadSessionAsync chooses the real start
                // screen.
                MainPage = new NavigationPage(new StartWizard());

                DependencyService.Get<IAnalyticsService>();
                // Makes sure HasQualifiedApp holds false when the key is missing or its stored
                // value is null. An existing true is kept.
                if (Current.Properties.ContainsKey("HasQualifiedApp"))
                {
                    if (Current.Properties["HasQualifiedApp"] == null) Current.Properties["HasQualifiedApp"] = false;
                }
                else
                {
                    Current.Properties["HasQualifiedApp"] = false;
                }
                // Phone is the default recovery method, written only on first run so a saved
                // choice is not overwritten.
                if (!Current.Properties.ContainsKey("RecoveryTypePhone"))
                {
                    Current.Properties["RecoveryTypePhone"] = true;
                }

                string documento = Helpers.Settings.IdPersonaAutenticada.ToString();
            }
            catch (Exception ex)
            {
                // Error path: closes a loading popup, then builds generic-message parameters and
                // passes them straight to a new PopUp_MensajeGenericoViewModel's OnDialogOpened
                // instead of going through a dialog service. The exception is then reported to App
                // Center Crashes.
                Instance.HidePopup();
                DialogParameters pagrams = new DialogParameters();
                pagrams.Add("Message", ex.Message);
                pagrams.Add("Button", "Aceptar");
                pagrams.Add("SVGImage", "SVGError.svg");
                PopUp_MensajeGenericoViewModel mensaje = new PopUp_MensajeGenericoViewModel();
                mensaje.OnDialogOpened(pagrams);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Handles a tapped push notification. Its additional data must hold a Redirection entry
        /// naming the target page and may hold a FirstValue argument. If no account is loaded yet,
        /// the data is only stored in NotificationData. Any exception is sent to App Center
        /// Crashes.
        /// </summary>
        public void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            var app = Current as App;
            try
            {
                Dictionary<string, object> data = result.notification.payload.additionalData;
                if (data != null && data.Count > 0)
                {
                    if (CurrentUserAccount == null)
                    {
                        App.NotificationData = data;
                    }
                    else
                    {
                        // A payload without Redirection does nothing once signed in.
                        if (data.TryGetValue("Redirection", out object redirection))
                        {
                            string titleMenu = "";
                            // The menu title is the MenuTexto of the first access menu whose
                            // PageName matches the redirection. It stays empty when nothing
                            // matches or there are no menus, and the pages below then get the
                            // literal "TitleMenu".
                            if (CurrentProgram.MenusAcceso != null)
                            {
                                titleMenu = CurrentProgram.MenusAcceso.FirstOrDefault(a => a.PageName == redirection.ToString())?.MenuTexto;
                            }
                            ContentPage pageN = new ContentPage();
                            switch (redirection.ToString())
                            {
                                // FirstValue is parsed as the mission id. A missing or non-numeric
                                // value leaves 0, so "42" gives 42 and "abc" gives 0.
                                case "MissionsPage":
                                    int idMission = 0;
                                    if (data.TryGetValue("FirstValue", out object firstValue))
                                    {
                                        Int32.TryParse(firstValue.ToString(), out idMission);
                                    }
                                    var missionsParameters = new NavigationParameters();
                                    missionsParameters.Add("TitleMenu", string.IsNullOrEmpty(titleMenu) ? "TitleMenu" : titleMenu);
                                    missionsParameters.Add("IdMision", idMission);
                                    pageN = new MissionsPage(missionsParameters);
                                    break;
                                // This target always gets the fixed title "Nuevos servicios" and
                                // ignores the menu lookup. FirstValue, if present, is passed as
                                // the widget title.
                                case "NewsPageWidget2":
                                    string titlewidgetName = "";
                                    if (data.TryGetValue("FirstValue", out firstValue))
                                    {
                                        titlewidgetName = firstValue.ToString();
                                    }
                                    var newDetailsParameters2 = new NavigationParameters();
                                    newDetailsParameters2.Add("TitleMenu", "Nuevos servicios");
                                    newDetailsParameters2.Add("TitleWidgets", titlewidgetName);
                                    pageN = new NewsPageWidget2(newDetailsParameters2);
                                    break;
                                case "NewsPage":
                                    string newNames = "";
                                    if (data.TryGetValue("FirstValue", out firstValue))
                                    {
                                        newNames = firstValue.ToString();
                                    }
                                    var newDetailsParameters = new NavigationParameters();
                                    newDetailsParameters.Add("TitleMenu", string.IsNullOrEmpty(titleMenu) ? "TitleMenu" : titleMenu);
                                    newDetailsParameters.Add("TitleNews", newNames);
                                    pageN = new NewsPage(newDetailsParameters);
                                    break;
                                // This case replaces the whole root with a fresh tabbed page and
                                // switches it to the catalog tab instead of pushing a page. It
                                // also clears the update prompt flag.
                                case "CategoryCatalogPage":
                                    app.MainPage = new NavigationPage(new MainPage_Tabbed());
                                    MainPage_Tabbed.instance.SwitchingTabedPageCategoriaCatalogo();
                                    IsShowUpdatedLastVersion = false;
                                    break;
                                // The bill concept is always OCR here, and FirstValue is not read.
                                case "BillsDetailPage":
                                    var billParameters = new NavigationParameters();
                                    billParameters.Add("TitleMenu", string.IsNullOrEmpty(titleMenu) ? "TitleMenu" : titleMenu);
                                    billParameters.Add("Concepto", Models.Enums.Conceptos.OCR);
                                    pageN = new BillsDetailPage(billParameters);
                                    break;
                            }

                            // Every value except the catalog case is pushed onto the current
                            // stack. A Redirection that matches no case pushes the empty
                            // ContentPage created above.
                            if (!redirection.ToString().Equals("CategoryCatalogPage"))
                            {
                                app.GotoPage(pageN);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }



        /// <summary>
        /// Pushes onto MainPage's navigation without awaiting, so the caller carries on before the
        /// transition ends.
        /// </summary>
        public void GotoPage(ContentPage page)
        {
            MainPage.Navigation.PushAsync(page);
        }

        /// <summary>
        /// Prism calls OnStart after OnInitialized. If LoadSessionAsync throws out of its own
        /// handling, the app falls back to the PageSwich screen.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                await LoadSessionAsync();
            }
            catch (Exception ex)
            {
                MainPage = new NavigationPage(new PageSwich());
            }
        }

        /// <summary>
        /// Compares the installed version with the store listing. It is static async void and is
        /// started from LoadSessionAsync without waiting, so the flags it sets can change after the
        /// start screen is already shown.
        /// </summary>
        static async void ValidateAppVersionAsync()
        {
            var __appName = AppInfo.PackageName;
            var packageVersion = AppInfo.Version;

            // Both store addresses are built from the package or bundle id, because the app is
            // listed under that id.
            string url = "https://play.google.com/store/apps/details?id=" + __appName;
            string iOSurl = "http://itunes.apple.com/lookup?bundleId=" + __appName;

            string appVersion = "";
            try
            {
                // Platforms other than Android and iOS leave appVersion empty, and the comparison
                // is skipped.
                switch (Device.RuntimePlatform)
                {
                    case "Android":
                        appVersion = await DataAccess.DataAccess.GetVersionAndroidAsync(url);
                        break;
                    case "iOS":
                        appVersion = await DataAccess.DataAccess.GetVersionAppleAsync(iOSurl);
                        break;
                }
                if (appVersion != "")
                {
                    // An installed version equal to or newer than the store's clears the update
                    // flag. For example, installed 2.3.0 against store 2.4.1 gives a negative
                    // CompareTo, and both flags become true. IsShowUpdatedLastVersion is only ever
                    // set to true here, never cleared.
                    if (packageVersion.CompareTo(new Version(appVersion)) >= 0)
                    {
                        IsUpdatedLastVersion = false;
                    }
                    else
                    {
                        IsUpdatedLastVersion = true;
                        IsShowUpdatedLastVersion = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A store string that Version cannot parse, or a failed request, lands here and is
                // discarded, leaving both flags unchanged.
                ex.ToString();
            }
        }
        protected override void OnSleep()
        {
        }

        /// <summary>
        /// Prism registrations: every page reached by a navigation name must be listed here.
        /// Registrations without a view model type rely on Prism's naming-convention lookup.
        /// RegisterDialog entries are the popups opened through IDialogService and take their
        /// parameters in OnDialogOpened.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<BillsDetailPage>();
            containerRegistry.RegisterForNavigation<SucessFulMixPayPage>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<MainPage, MainPageViewModel>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<LoginCodePage>();
            containerRegistry.RegisterForNavigation<ForgotPasswordPage>();
            containerRegistry.RegisterForNavigation<RegisterPage>();
            containerRegistry.RegisterForNavigation<HomeMasterPage>();
            containerRegistry.RegisterForNavigation<ProfilePage>();
            containerRegistry.RegisterForNavigation<BalancePage>();
            containerRegistry.RegisterForNavigation<SummaryPointsPage>();
            containerRegistry.RegisterForNavigation<SummaryPointsBrandPage>();
            containerRegistry.RegisterForNavigation<TransactionsPage>();
            containerRegistry.RegisterForNavigation<ExpensesPage>();
            containerRegistry.RegisterForNavigation<MyAccountPage>();
            containerRegistry.RegisterForNavigation<ChangePasswordPage>();
            containerRegistry.RegisterForNavigation<ContactPage>();
            containerRegistry.RegisterForNavigation<ExpensesDetailPage>();
            containerRegistry.RegisterForNavigation<NewsPage>();
            containerRegistry.RegisterForNavigation<NewsPageWidget2>();
            containerRegistry.RegisterForNavigation<NewsDetailPage>();

            containerRegistry.RegisterForNavigation<HelpPage>();
            containerRegistry.RegisterForNavigation<CatalogPage>();
            containerRegistry.RegisterForNavigation<CategoryCatalogPage>();
            containerRegistry.RegisterForNavigation<ProductDetailPage>();
            containerRegistry.RegisterForNavigation<ShoppingCartPage>();
            containerRegistry.RegisterForNavigation<CheckoutPage>();
            containerRegistry.RegisterForNavigation<MyDataPage>();
            containerRegistry.RegisterForNavigation<UpdateAddressPage>();
            containerRegistry.RegisterForNavigation<EditAddressPage>();
            containerRegistry.RegisterForNavigation<ImageGalleryPage>();
            containerRegistry.RegisterForNavigation<TakePhotoPage>();
            containerRegistry.RegisterForNavigation<PhotoDetailPage>();
            containerRegistry.RegisterForNavigation<MissionsPage>();
            containerRegistry.RegisterForNavigation<MissionActivityPage>();
            containerRegistry.RegisterForNavigation<MissionDetailPage>();
            containerRegistry.RegisterForNavigation<NotificationsPage>();
            containerRegistry.RegisterForNavigation<NotificationDetailPage>();
            containerRegistry.RegisterForNavigation<BillsPage>();
            containerRegistry.RegisterForNavigation<SaveBillPage>();
            containerRegistry.RegisterForNavigation<QuizActivityPage>();
            containerRegistry.RegisterForNavigation<WarningPage>();
            containerRegistry.RegisterForNavigation<RecoveryCodePage>();
            containerRegistry.RegisterForNavigation<CreatePasswordPage>();
            containerRegistry.RegisterForNavigation<StartRegisterPage>();
            containerRegistry.RegisterForNavigation<SmsRecoveryPage>();

            containerRegistry.RegisterForNavigation<WebViewPage>();
            containerRegistry.RegisterForNavigation<DetailBillsPage>();
            containerRegistry.RegisterForNavigation<OptionsRegisterPage>();
            containerRegistry.RegisterForNavigation<QrProducto>();
            containerRegistry.RegisterForNavigation<MainPage_HomeBeneficios>();
            containerRegistry.RegisterForNavigation<CommerceBenefits>();
            containerRegistry.RegisterForNavigation<CommerceBenefitsDetail>();
            containerRegistry.RegisterForNavigation<MapPageBenefits>();
            
            containerRegistry.RegisterForNavigation<ChangePointsForMoney>();
            containerRegistry.RegisterForNavigation<EditUserData>();
            
            containerRegistry.RegisterForNavigation<ScanCode>();
            containerRegistry.RegisterForNavigation<ExpensesDetailQRPage>();
            containerRegistry.RegisterForNavigation<AddressEditPage>();
            containerRegistry.RegisterForNavigation<Image_ProductBenefit>();


            //AQUI SE INGRESAN LAS NUEVAS PANTALLAS Y COMPONENTES
            containerRegistry.RegisterForNavigation<MainPage_Tabbed>();
            // Pages registered from here on name their view model explicitly, so they do not
            // depend on the naming convention.
            containerRegistry.RegisterForNavigation<ProfilePagev2, ProfilePagev2ViewModel>();
            containerRegistry.RegisterForNavigation<QRAccountPage, QRAccountPageViewModel>();

            containerRegistry.RegisterForNavigation<ExpensesDetailPageV2, ExpensesDetailPageV2ViewModel>();
            containerRegistry.RegisterForNavigation<Image_ProductBenefit, Image_ProductBenefitViewModel>();


            containerRegistry.RegisterForNavigation<PublicServicePay, PublicServicePayViewModel>();
            containerRegistry.RegisterForNavigation<ServicioPay, ServicioPayViewModel>();
            containerRegistry.RegisterForNavigation<ResumPayServices, ResumPayServicesViewModel>();
            containerRegistry.RegisterForNavigation<CellularRecharger, CellularRechargerViewModel>();
            containerRegistry.RegisterForNavigation<SaveAudio, SaveAudioViewModel>();
            containerRegistry.RegisterForNavigation<Resources_Missions_Bills, Resources_Missions_BillsViewModel>();
            containerRegistry.RegisterForNavigation<RecordAudio, RecordAudioViewModel>();


            containerRegistry.RegisterForNavigation<ScanTransferPoints, ScanTransferPointsViewModel>();
            containerRegistry.RegisterForNavigation<TransferPoints, TransferPointsViewModel>();
            containerRegistry.RegisterForNavigation<MixedPayment, MixedPaymentViewModel>();
            containerRegistry.RegisterForNavigation<WidgetDetailPage, WidgetDetailPageViewModel>();

            containerRegistry.RegisterForNavigation<MixedPay_PayU, MixedPay_PayUViewModel>();

            containerRegistry.RegisterForNavigation<PopUp_CompletePurchase, PopUp_CompletePurchaseViewModel>();
            containerRegistry.RegisterForNavigation<AudioDetailPage, AudioDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<VideoDetailPage, VideoDetailPageViewModel>();

            // Dialog registrations. A popup view must appear here to be opened by name through the
            // dialog service.
            containerRegistry.RegisterDialog<Views.PopUp.DemoDialog, DemoDialogViewModel>();
            containerRegistry.RegisterDialog<Views.PopUp.PopUp_productDetailPage, PopUp_productDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<BlankPage, BlankPageViewModel>();

            containerRegistry.RegisterDialog<Views.PopUp.PopUp_MensajeGenerico, PopUp_MensajeGenericoViewModel>();
            containerRegistry.RegisterDialog<Views.PopUp.PopUp_DosBotones, PopUp_DosBotonesViewModel>();
            containerRegistry.RegisterDialog<Views.PopUp.PopUp_ServiciosPublicos, PopUp_ServiciosPublicosViewModel>();
            containerRegistry.RegisterDialog<Views.PopUp.PopUp_AgricultoresSearch, PopUp_AgricultoresSearchViewModel>();

            containerRegistry.RegisterForNavigation<StartWizard, StartWizardViewModel>();
            containerRegistry.RegisterForNavigation<MyAddresses, MyAddressesViewModel>();
            containerRegistry.RegisterForNavigation<MyContacto, MyContactoViewModel>();
            containerRegistry.RegisterForNavigation<AgregarContacto, AgregarContactoViewModel>();
            containerRegistry.RegisterForNavigation<EditarContacto, EditarContactoViewModel>();
            containerRegistry.RegisterForNavigation<AddressCreate, AddressCreateViewModel>();
            containerRegistry.RegisterForNavigation<AddAddress, AddAddressViewModel>();
            containerRegistry.RegisterForNavigation<WizardInicial, WizardViewModel>();

            containerRegistry.RegisterForNavigation<WelcomeKitPage, WelcomeKitPageViewModel>();
            containerRegistry.RegisterForNavigation<DetalleProductoWK, DetalleProductoWKViewModel>();


            containerRegistry.RegisterForNavigation<RedimirTusPuntos, RedimirTusPuntosViewModel>();
            containerRegistry.RegisterForNavigation<AcceptTerminos, AcceptTerminosViewModel>();
            containerRegistry.RegisterForNavigation<UpdateContactPage, UpdateContactPageViewModel>();
            containerRegistry.RegisterForNavigation<PageSwich, PageSwichViewModel>();
            containerRegistry.RegisterForNavigation<SuccessfulPage, SuccessfulPageViewModel>();
            containerRegistry.RegisterForNavigation<NoInternetConnection, NoInternetConnectionViewModel>();
        }

        /// <summary>
        /// Resetting MainPage drops the back stack, so the user cannot go back to login or
        /// onboarding screens.
        /// </summary>
        public void ClearNavigationToHome()
        {
            MainPage = new NavigationPage(new MainPage_Tabbed());
        }

        public void ClearNavigationToOnBoarding()
        {
            MainPage = new NavigationPage(new OnBoardingPage());
        }

        /// <summary>
        /// Builds a new tabbed root and at once switches the static MainPage_Tabbed.instance to the
        /// catalog tab. Any exception is discarded. It has no await, so it completes before
        /// returning.
        /// </summary>
        public async Task ClearNavigationToCategoryCatalog()
        {
            try
            {
                MainPage = new NavigationPage(new MainPage_Tabbed());
                MainPage_Tabbed.instance.SwitchingTabedPageCategoriaCatalogo();

            }
            catch (Exception ex)
            {

            }

        }


        /// <summary>
        /// Unlike ClearNavigationToCategoryCatalog, this does not switch tabs itself. It records
        /// CategoryCatalogPage in PageRedirect and resets the root to the tabbed page.
        /// </summary>
        public async void ClearNavigationToCatalogo()
        {
            PageRedirect = "CategoryCatalogPage";
            MainPage = new NavigationPage(new MainPage_Tabbed());

        }

        /// <summary>
        /// Chooses the signed-out start screen in this order: onboarding (once), no internet,
        /// closed app warning, then PageSwich.
        /// </summary>
        public void ClearNavigationToLogin()
        {
            // The signed-out member's cart is not handed to the next one.
            Cart = new Cart();
            try
            {
                HidePopup();
                // HasViewOnboard is parsed from its stored text. On first run it is written as
                // true, so onboarding is still pending.
                if (Current.Properties.ContainsKey("HasViewOnboard"))
                {
                    IsViewOnboard = (bool.Parse(Application.Current.Properties["HasViewOnboard"].ToString()));
                }
                else { Current.Properties["HasViewOnboard"] = true; IsViewOnboard = true; }

                // Onboarding shows only while the stored flag is true and the program enables it.
                // Setting and saving the flag to false here makes it appear once per install.
                if (IsViewOnboard && App.CurrentProgram != null && App.CurrentProgram.MostrarOnboarding)
                {
                    IsViewOnboard = false;
                    Current.Properties["HasViewOnboard"] = IsViewOnboard;
                    MainPage = new NavigationPage(new WizardOnboarding());
                }
                else
                {
                    // Uses the connectivity snapshot taken in OnInitialized, not a fresh check.
                    if (!IsInternetConection)
                    {
                        MainPage = new NavigationPage(new NoInternetConnection());
                    }
                    else
                    {
                        // AppEsCerrada from the program data sends every signed-out user to
                        // WarningPage.
                        if (App.CurrentProgram != null && App.CurrentProgram.AppEsCerrada)

                        {
                            MainPage = new NavigationPage(new WarningPage());
                        }
                        else
                        {
                            MainPage = new NavigationPage(new PageSwich());
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // On failure the stored user name is cleared and the session load is started again
                // without awaiting. With no user name, LoadSessionAsync takes its signed-out
                // branch, which ends back in this method.
                Helpers.Settings.UserName = null;
                LoadSessionAsync();
            }

        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// Restores the session and chooses the start screen. It returns true on every path,
        /// including after an exception, so callers cannot use the result to detect failure.
        /// </summary>
        async Task<bool> LoadSessionAsync()
        {
            try
            {
                ShowPopupLoading(true);
                // Started without awaiting, so the version check runs alongside the session load.
                ValidateAppVersionAsync();
                // A non-blank stored user name is what counts as "signed in". No token check is
                // done here.
                if (!string.IsNullOrWhiteSpace(Helpers.Settings.UserName))
                {
                    // Account, program and notifications load in this order because the
                    // notification request needs IdPrograma from the program just fetched.
                    CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Helpers.Settings.IdCuenta);
                    Helpers.Settings.idCluster = CurrentAccount.IDCluster;
                    CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();

                    CurrentNotifications = await DataAccess.DataAccess.GetNotificaciones(Helpers.Settings.IdCuenta, CurrentProgram.IdPrograma);
                    // Sorts notifications newest first by registration date. For example, entries
                    // registered on days 3, 1 and 2 end up in the order 3, 2, 1.
                    CurrentNotifications.Data = CurrentNotifications.Data.OrderByDescending(item => item.registerDate.DateTime).ToArray();

                    HidePopup();

                    IsLoggedIn = true;

                    var redirection = false;
                    // A stored RedirectionNotification of true is used once: it is reset to false
                    // before navigating, so the next start opens home.
                    if (Current.Properties.ContainsKey("RedirectionNotification") && bool.Parse(Current.Properties["RedirectionNotification"].ToString()))
                    {
                        redirection = true;
                    }
                    if (redirection)
                    {
                        Current.Properties["RedirectionNotification"] = false;
                        // Not awaited. That method has no asynchronous work, so it finishes before
                        // the call returns.
                        ClearNavigationToCategoryCatalog();
                    }
                    else { ClearNavigationToHome(); }
                }
                else
                {
                    // Clears any token left from an earlier session before loading public program
                    // data.
                    Helpers.Settings.jwtToken = String.Empty;

                    CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                    // A null program gets one more attempt. If that also returns null, the OAuth
                    // block below is skipped.
                    if (CurrentProgram == null)
                    {
                        CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                    }

                    HidePopup();

                    ClearNavigationToLogin();
                }


                if (CurrentProgram != null)
                {
                    try
                    {
                        // Provider order is fixed: index 0 is read as Google and index 1 as
                        // Facebook. Each entry's AuthData dictionary is copied into the matching
                        // type by reflection.
                        AuthDataGoogle = GetObject<AuthDataGoogle>(CurrentProgram.OAuthProviders[0]?.AuthData);
                        AuthDataFacebook = GetObject<AuthDataFacebook>(CurrentProgram.OAuthProviders[1]?.AuthData);

                        if (!String.IsNullOrEmpty(AuthDataGoogle?.GOOGLE_ANDROID_CLIENTID))
                        {
                            // Builds the reversed-client-id redirect scheme. For a client id
                            // "123-abc.apps.googleusercontent.com", the suffix is removed and the
                            // result is "com.googleusercontent.apps.123-abc:/oauth2redirect".
                            AuthDataGoogle.RedirectUrlAndroid = "com.googleusercontent.apps." + AuthDataGoogle.GOOGLE_ANDROID_CLIENTID.Replace(".apps.googleusercontent.com", "") + ":/oauth2redirect";
                        }
                        if (!String.IsNullOrEmpty(AuthDataGoogle?.GOOGLE_IOS_CLIENTID))
                        {
                            AuthDataGoogle.RedirectUrlIos = "com.googleusercontent.apps." + AuthDataGoogle.GOOGLE_IOS_CLIENTID.Replace(".apps.googleusercontent.com", "") + ":/oauth2redirect";
                        }
                    }
                    catch (Exception ex)
                    { }
                }

                // Device-origin code sent with requests. iOS gets 7, and Android or any other
                // platform gets 4.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        IdTipoEquipoOrigen = 7;
                        break;
                    case Device.Android:
                        IdTipoEquipoOrigen = 4;
                        break;
                    default:
                        IdTipoEquipoOrigen = 4;
                        break;
                }

                #region  Intento de reenvio de correo, reinicio diario

                // Email and SMS resend counters are created at zero on first use. The date of the
                // last reset is stored beside them.
                if (!Current.Properties.ContainsKey("IntentosReenvioEmail"))
                {
                    Current.Properties["IntentosReenvioEmail"] = 0;
                }
                if (!Current.Properties.ContainsKey("IntentosReenvioSms"))
                {
                    Current.Properties["IntentosReenvioSms"] = 0;
                }
                if (!Current.Properties.ContainsKey("FechaReintentos"))
                {
                    Current.Properties["FechaReintentos"] = DateTime.Now;
                }
                else
                {
                    // The stored date and today are compared as day/month text. A different day
                    // resets both counters and stores the new date, which limits resends per day.
                    DateTime fechaReintentos = DateTime.Parse(Current.Properties["FechaReintentos"].ToString());
                    if (!fechaReintentos.ToString("dd/MM").Equals(DateTime.Now.ToString("dd/MM")))
                    {
                        Current.Properties["FechaReintentos"] = DateTime.Now;
                        Current.Properties["IntentosReenvioEmail"] = 0;
                        Current.Properties["IntentosReenvioSms"] = 0;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure above sends the user into the signed-out screen chain and closes the
                // loading popup.
                ClearNavigationToLogin();
                Instance.HidePopup();

            }

            return true;
        }

        /// <summary>
        /// Merges the resource dictionary type for the compiled program id into the app resources.
        /// An id with no case keeps only the resources loaded by InitializeComponent.
        /// </summary>
        public void ApplyTheme()
        {
            switch (Constants.IdProgram)
            {
                case 6:
                    Application.Current.Resources.MergedWith = typeof(Themes.CyrivikGeneric);
                    break;
                case 12:
                    Application.Current.Resources.MergedWith = typeof(Themes.Ramo);
                    break;
                case 16:
                    Application.Current.Resources.MergedWith = typeof(Themes.HuespedesVerdes);
                    break;
                case 20:
                    Application.Current.Resources.MergedWith = typeof(Themes.Ixbeno);
                    break;
                case 24:
                    Application.Current.Resources.MergedWith = typeof(Themes.JuntosGaldevan);
                    break;
                case 28:
                    Application.Current.Resources.MergedWith = typeof(Themes.MelveZa);
                    break;
                case 31:
                    Application.Current.Resources.MergedWith = typeof(Themes.Pelrerex);
                    break;
                case 32:
                    Application.Current.Resources.MergedWith = typeof(Themes.NorritorVuelta);
                    break;
                case 33:
                    Application.Current.Resources.MergedWith = typeof(Themes.NorritorCumbre);
                    break;
                case 34:
                    Application.Current.Resources.MergedWith = typeof(Themes.NorritorGol);
                    break;
                case 35:
                    Application.Current.Resources.MergedWith = typeof(Themes.Ixtetro);
                    break;
                case 37:
                    Application.Current.Resources.MergedWith = typeof(Themes.Expertos);
                    break;
                case 40:
                    Application.Current.Resources.MergedWith = typeof(Themes.Duran);
                    break;
                case 41:
                    Application.Current.Resources.MergedWith = typeof(Themes.Talvivio);
                    break;
                case 42:
                    Application.Current.Resources.MergedWith = typeof(Themes.ARotar);
                    break;
                case 46:
                    Application.Current.Resources.MergedWith = typeof(Themes.Valraria);
                    break;
                case 47:
                    Application.Current.Resources.MergedWith = typeof(Themes.Licorera);
                    break;
                case 48:
                    Application.Current.Resources.MergedWith = typeof(Themes.Renteria);
                    break;
                case 50:
                    Application.Current.Resources.MergedWith = typeof(Themes.Aliados);
                    break;
                case 51:
                    Application.Current.Resources.MergedWith = typeof(Themes.SobreRuedas);
                    break;
                case 53:
                    Application.Current.Resources.MergedWith = typeof(Themes.Melrodex);
                    break;
                case 55:
                    Application.Current.Resources.MergedWith = typeof(Themes.SuperSocios);
                    break;
                case 56:
                    Application.Current.Resources.MergedWith = typeof(Themes.Pelvatro);
                    break;
                case 57:
                    Application.Current.Resources.MergedWith = typeof(Themes.RALSARO);
                    break;
                case 58:
                    Application.Current.Resources.MergedWith = typeof(Themes.Polar);
                    break;
                case 59:
                    Application.Current.Resources.MergedWith = typeof(Themes.Dalrelia);
                    break;
                case 61:
                    Application.Current.Resources.MergedWith = typeof(Themes.RalneFen);
                    break;
                case 62:
                    Application.Current.Resources.MergedWith = typeof(Themes.Renrorex);
                    break;
                case 63:
                    Application.Current.Resources.MergedWith = typeof(Themes.ATodaVelocidad);
                    break;
                case 64:
                    Application.Current.Resources.MergedWith = typeof(Themes.UnoMas);
                    break;
                case 65:
                    Application.Current.Resources.MergedWith = typeof(Themes.Chevere);
                    break;
                case 67:
                    Application.Current.Resources.MergedWith = typeof(Themes.FormulaGanadora);
                    break;
                case 68:
                    Application.Current.Resources.MergedWith = typeof(Themes.GalsaZa);
                    break;
                case 69:
                    Application.Current.Resources.MergedWith = typeof(Themes.AliadosBraleren);
                    break;
                case 70:
                    Application.Current.Resources.MergedWith = typeof(Themes.Selrolix);
                    break;
                case 71:
                    Application.Current.Resources.MergedWith = typeof(Themes.Dratafen);
                    break;
                case 72:
                    Application.Current.Resources.MergedWith = typeof(Themes.MeiconesPorMontones);
                    break;
            }


        }

        /// <summary>
        /// Copies each dictionary entry into the public property whose name equals the key. T needs
        /// a public parameterless constructor. A key with no matching property makes GetProperty
        /// return null and throws. A value whose runtime type does not fit the property makes
        /// SetValue throw. The only caller catches both.
        /// </summary>
        private T GetObject<T>(Dictionary<object, object> dict)
        {
            Type type = typeof(T);
            var obj = Activator.CreateInstance(type);

            foreach (var kv in dict)
            {
                type.GetProperty(kv.Key.ToString()).SetValue(obj, kv.Value);
            }
            return (T)obj;
        }

        /// <summary>
        /// Filled in the constructor with Location only.
        /// </summary>
        public static List<Permission> PermisosGps { get; set; }
        /// <summary>
        /// Checks every permission in the list without asking the user. It returns true when at
        /// least one is not Granted, meaning a request is needed. An empty list returns false. The
        /// loop does not stop at the first missing permission, so every status is checked.
        /// </summary>
        public static async Task<bool> ValidacionPermisos(List<Permission> PermisoSolicitado)
        {
            bool NeedRequestPermison = false;

            foreach (Permission permiso in PermisoSolicitado)
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permiso);
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    NeedRequestPermison = true;
            }

            return NeedRequestPermison;
        }
    }
}
