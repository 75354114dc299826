/*
 * Drives the welcome screen, where the user picks between password login, login with a code or
 * registration. The constructor wires the three commands and starts Inicializar without awaiting
 * it, so the screen appears before the program configuration arrives; once the configuration is
 * fetched it is stored in App.CurrentProgram and decides which buttons are shown and their color.
 * On Android it may also show the disclosure-policy web popup on first use. Each navigation
 * command logs an analytics event through GasCall before navigating. It also exposes helpers that
 * show version-update popups and a web popup for dynamic links.
 */
using System;
using Xamarin.Essentials;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using NorleTro.DataAccess;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using NorleTro.Views;
using NorleTro.Services;

namespace NorleTro.ViewModels
{
    public class PageSwichViewModel : BindableBase
    {

        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        public DelegateCommand IniciarSesionCommand { get; set; }
        public DelegateCommand IniciarSesionCodigoCommand { get; set; }
        public DelegateCommand RegistrarmeCommand { get; set; }
        public static string UrlLinkWebViewApp { get; set; }

        /// <summary>
        /// Chosen once in Inicializar from the application's resource dictionary rather than bound
        /// directly to a style.
        /// </summary>
        private Color _buttonLoginColor;
        public Color ButtonLoginColor
        {
            get { return _buttonLoginColor; }
            set { SetProperty(ref _buttonLoginColor, value); }
        }

        /// <summary>
        /// Copied from App.CurrentProgram.PermiteRegistroPlataforma after the program configuration
        /// loads; false until then.
        /// </summary>
        private bool _permiteRegistro;
        public bool PermiteRegistro
        {
            get { return _permiteRegistro; }
            set { SetProperty(ref _permiteRegistro, value); }
        }

        /// <summary>
        /// Copied from App.CurrentProgram.PermiteLoginConCodigo after the program configuration
        /// loads; false until then.
        /// </summary>
        private bool _permiteLoginConCodigo;
        public bool PermiteLoginConCodigo
        {
            get { return _permiteLoginConCodigo; }
            set { SetProperty(ref _permiteLoginConCodigo, value); }
        }

        public PageSwichViewModel(INavigationService navigationService, IDialogService PopUpService)
        {
            try
            {
                // The value is overwritten only when the key already exists, so an existing
                // "RecoveryTypePhone" entry is reset to true each time this screen is built, and
                // no new entry is ever added here.
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("RecoveryTypePhone"))
                {
                    Xamarin.Forms.Application.Current.Properties["RecoveryTypePhone"] = true;
                }

                _navigationService = navigationService;
                IniciarSesionCommand = new DelegateCommand(GoToIniciarSesion);
                IniciarSesionCodigoCommand = new DelegateCommand(GoToIniciarSesionCodigo);
                RegistrarmeCommand = new DelegateCommand(GoToRegistrarme); 
                _PopUpService = PopUpService;

                // Inicializar is async void, so the constructor returns as soon as the first await
                // starts; the bound flags and the button color change later through SetProperty
                // notifications.
                Inicializar();
            }
            catch (Exception ex)
            {
                // Any construction error hides the loading popup, shows the generic message dialog
                // with the exception text and an "Aceptar" button, and reports the error to App
                // Center.
                App.Instance.HidePopup();
                var p = new DialogParameters();
                p.Add("Message", ex.Message);
                p.Add("Button", "Aceptar");
                p.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", p);
                Crashes.TrackError(ex);
            }
        }

        private async void Inicializar()
        {
            try
            {
                // The fetched program is stored globally in App.CurrentProgram, which other view
                // models such as PopUp_ActualizarVersionViewModel read when they are built.
                var programRequest = await DataAccess.DataAccess.GetProgramAsync();
                App.CurrentProgram = programRequest;
                PermiteLoginConCodigo = App.CurrentProgram.PermiteLoginConCodigo;

                PermiteRegistro = App.CurrentProgram.PermiteRegistroPlataforma;

                // When Constants.IdProgram equals 41 the "SecondaryColor" resource is used; every
                // other program id gets "PrimaryColor". A missing resource key would throw and end
                // up in the catch below.
                ButtonLoginColor = (Constants.IdProgram == 41) ? (Color)Application.Current.Resources["SecondaryColor"] : (Color)Application.Current.Resources["PrimaryColor"];

                // The disclosure-policy popup is considered only on Android, and only when the
                // program configuration enables it.
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                {
                    if (App.CurrentProgram.IsvisibleURLPoliticasDivulgacionApp)
                    {
                        CallPoliticasDivulgacion();
                    }

                }
            }
            catch (Exception ex)
            {
                // Load failures are only logged, with no dialog, so the screen keeps its default
                // values: both flags false and the default button color.
                App.Instance.HidePopup();
                Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// Shows the two-button dialog; when the user accepts, PopUp_DosBotonesViewModel returns
        /// "result" = true, and this callback then shows the loading popup.
        /// </summary>
        public async void ShowVersionUpdatePopup()
        {
            var p = new DialogParameters();
            p.Add("Title", "¡Se actualizará la APP!");
            p.Add("Message", "Debes actualizar la versión de tu app, tan pronto como puedas");
            p.Add("SVGImage", "resource://NorleTro.Images.imagesalert.png");
            _PopUpService.ShowDialog("PopUp_DosBotones", p, async result =>
            {
                var resultButton = result.Parameters.GetValue<bool>("result");
                if (resultButton == true)
                {
                    App.Instance.ShowPopupLoading(false);
                }
            });

        }

        /// <summary>
        /// Pushes the update popup page so that tapping the background cannot dismiss it; the
        /// page's own view model supplies the message and image.
        /// </summary>
        public async void MostrarPopupActualizarVersion()
        {
            DialogParameters p = new DialogParameters();
            p.Add("Title", "¡Se actualizará la APP!");
            p.Add("Message", "Debes actualizar la versión de tu app, tan pronto como puedas");
            p.Add("SVGImage", "resource://NorleTro.Images.imagesalert.png");
            await PopupNavigation.PushAsync(new PopUp_ActualizarVersion() { CloseWhenBackgroundIsClicked = false }, true);

        }

        private async void CallPoliticasDivulgacion()
        {
            // "FirstUseApp" acts as a shown-once marker: only whether the key exists matters, not
            // its value, so the policy popup appears only until the key has been stored.
            if (!Prism.PrismApplicationBase.Current.Properties.ContainsKey("FirstUseApp"))
            {
                string url = App.CurrentProgram.URLPoliticasDivulgacionApp;
                var popup = new PopUp_WebView(url, "Aceptar", null)
                {
                    CloseWhenBackgroundIsClicked = false

                };

                await PopupNavigation.Instance.PushAsync(popup, true);
                // The key is written only after PushAsync has completed, so a failure while
                // pushing leaves the popup eligible to show again.
                Prism.PrismApplicationBase.Current.Properties["FirstUseApp"] = false;
            }
        }

        /// <summary>
        /// A non-null link sets MainPageViewModel.FlagOpenDynamicLink and opens the link in a web
        /// popup that cannot be dismissed by a background tap; a null link only clears the flag.
        /// Exceptions while pushing are swallowed, and the flag stays true.
        /// </summary>
        public async void GoToPopUpWebViewDynamicLink(string urldynamicLink)
        {
            if (urldynamicLink != null)
            {
                try
                {
                    MainPageViewModel.FlagOpenDynamicLink = true;
                    


                    var popup = new PopUp_WebView(urldynamicLink, null, null)
                    {
                        CloseWhenBackgroundIsClicked = false
                    };

                    await PopupNavigation.Instance.PushAsync(popup, true);
                }
                catch (Exception e)
                {


                }
            }
            else
            {
                MainPageViewModel.FlagOpenDynamicLink = false;
            }
        }

        async void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        /// <summary>
        /// Each navigation command logs a "sign_up" event whose ParameterText names the chosen
        /// button, then navigates by page name through Prism.
        /// </summary>
        private async void GoToIniciarSesion()
        {
            GasCall.Track_Event("sign_up", new Dictionary<string, string>{
                   { "ParameterTarget", "bienvenida" },
                   { "ParameterLocation", "Central" },
                   { "ParameterType", "btn" },
                   { "ParameterText", "iniciosesion" }
               });
            await _navigationService.NavigateAsync("LoginPage");
        }

        private async void GoToIniciarSesionCodigo()
        {
            GasCall.Track_Event("sign_up", new Dictionary<string, string>{
                   { "ParameterTarget", "bienvenida" },
                   { "ParameterLocation", "central" },
                   { "ParameterType", "btn" },
                   { "ParameterText", "acceso_codigo" }
               });
            await _navigationService.NavigateAsync("LoginCodePage");
        }

        private async void GoToRegistrarme()
        {
            GasCall.Track_Event("sign_up", new Dictionary<string, string>{
                   { "ParameterTarget", "Bienvenida" },
                   { "ParameterLocation", "Central" },
                   { "ParameterType", "Button" },
                   { "ParameterText", "registro" }
               });
            await _navigationService.NavigateAsync("StartRegisterPage");
        }

    }
}
