/*
 * Shows text and call-center numbers from App.CurrentProgram, offers navigation to LoginPage or
 * closing the app, and may open an update-version popup. The property values are copied from
 * App.CurrentProgram when the view model is built. The constructor only wires the two commands and
 * decides whether to show the popup.
 */
using NorleTro.DataAccess;
using NorleTro.Events;
using NorleTro.Models;
using NorleTro.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using System.Threading.Tasks;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using Microsoft.AppCenter.Crashes;
using NorleTro.Helpers;
using Xamarin.Essentials;

namespace NorleTro.ViewModels
{
    public class WarningPageViewModel : BindableBase
    {
        readonly INavigationService _navigationService;
        private IDialogService _PopUpService;


        #region Properties

        /// <summary>
        /// Field initializers run before the constructor body, so these reads of App.CurrentProgram
        /// happen outside its try block and are a snapshot taken at construction.
        /// </summary>
        string _textInfo = App.CurrentProgram.InfoAppCerrada;
        public string TextInfo
        {
            get => _textInfo;
            set => SetProperty(ref _textInfo, value);
        }

        string _warningText = $"Para continuar debes estar registrado en el programa {App.CurrentProgram.Programa}.";
        public string WarningText
        {
            get => _warningText;
            set => SetProperty(ref _warningText, value);
        }

        /// <summary>
        /// The ?? turns a missing country number into an empty string here, while ProgramNumberText
        /// below keeps null.
        /// </summary>
        string _numberProgram = App.CurrentProgram.NumeroCallCenterPais ?? "";
        public string NumberProgram
        {
            get => _numberProgram;
            set => SetProperty(ref _numberProgram, value);
        }

        string _programNumberBtaText = App.CurrentProgram.NumeroCallCenterBta;
        public string ProgramNumberBtaText
        {
            get => _programNumberBtaText;
            set => SetProperty(ref _programNumberBtaText, value);
        }

        string _programNameText = App.CurrentProgram.Programa;
        public string ProgramNameText
        {
            get => _programNameText;
            set => SetProperty(ref _programNameText, value);
        }

        string _programNumberText = App.CurrentProgram.NumeroCallCenterPais;
        public string ProgramNumberText
        {
            get => _programNumberText;
            set => SetProperty(ref _programNumberText, value);
        }

        #endregion

        #region Commands
        public DelegateCommand NavToLoginPageCommand { get; }
        public DelegateCommand NavToExitCommand { get; }
        #endregion

        public WarningPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            try
            {
                _navigationService = navigationService;
                _PopUpService = PopUpService;

                // The update popup opens only when both App flags are true; the call is async
                // void, so the constructor continues without waiting for it.
                if (App.IsUpdatedLastVersion && App.IsShowUpdatedLastVersion) { MostrarPopupActualizarVersion(); }

                NavToLoginPageCommand = new DelegateCommand(NavigateToLoginPage);
                NavToExitCommand = new DelegateCommand(NavigateToExit);
            }
            catch (System.Exception ex)
            {
                // Any failure hides the loading popup, shows the exception message in the generic
                // popup and logs it to Crashes.
                App.Instance.HidePopup();
                DialogParameters popUp_Mensaje = new DialogParameters();
                popUp_Mensaje.Add("Message", ex.Message);
                popUp_Mensaje.Add("Button", "Aceptar");
                popUp_Mensaje.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popUp_Mensaje);
                Crashes.TrackError(ex);
            }
        }

        #region Methods

        public async void MostrarPopupActualizarVersion()
        {
            // Clicking the background does not close this popup, so the user must act on it
            // directly.
            var PopUp_actualizar_version = new PopUp_ActualizarVersion() { CloseWhenBackgroundIsClicked = false };
            DialogParameters popUp_Mensaje = new DialogParameters();            
            await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(PopUp_actualizar_version);
        }

        async void CloseDialogCallback(IDialogResult dialogResult)
        {
            
        }

        async void NavigateToLoginPage() => await _navigationService.NavigateAsync("LoginPage");

        async void NavigateToExit()
        {
            // Waits two seconds before asking the platform IUtility from DependencyService to
            // close the app.
            await Task.Delay(2000);
            DependencyService.Get<IUtility>().CloseApp();
        }
     #endregion
    }
}
