/*
 * Fills the web view of a mission survey activity with a URL. On navigation it takes the
 * MissionActivity parameter, loads the user's affiliate data and fills the placeholders in the
 * first informational resource's path with user, account, program, mission and affiliate values.
 * Errors close the loading popup and show a generic message dialog.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.Views;
using Xamarin.Forms;
using System;
using System.Linq;

namespace NorleTro.ViewModels
{
    public class QuizActivityPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        private MissionActivity _currentActivity;
        private INavigationService _navigationService;
        public string Title { get; set; } = "Encuesta";
        private readonly IPageDialogService _dialogService;
        private WebViewSource _url;
        private readonly IDialogService _PopUpService;
        public QuizActivityPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
        }

        public WebViewSource Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public MissionActivity CurrentActivity
        {
            get => _currentActivity;
            set => SetProperty(ref _currentActivity, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // With no activity parameter the method returns before the loading popup appears,
                // and Url keeps its earlier value.
                if (parameters["MissionActivity"] == null) return;

                App.Instance.ShowPopupLoading(false);
                CurrentActivity = (MissionActivity)parameters["MissionActivity"];
                // The affiliate lookup runs before the URL is built because placeholders {10},
                // {11}, {13}, {14} and {15} come from its result.
                var afilado = await DataAccess.DataAccess.DatosAfiliadoUsuarioAsync(Settings.UserName,Constants.IdProgram.ToString());
                // When the resource list is null or empty, the null-conditional chain ends early
                // and Url is null. Replacing "{1}" does not change "{10}" to "{15}", because those
                // tokens do not contain "{1}" followed by "}". A null user value removes its
                // placeholder. For example, Nombres "Ana María" and Apellidos "Pérez" make {14}
                // "Ana%20Maria%20Perez": spaces are encoded first, then accented vowels lose their
                // accents.
                Url = new UrlWebViewSource()
                {
                    Url = CurrentActivity.lstActividadesRecursosInformativos?.FirstOrDefault()?.RutaRecurso.
                        Replace("{0}", App.CurrentUserAccount.User?.Id.ToString()).
                        Replace("{1}", App.CurrentUserAccount?.AccountId.ToString()).
                        Replace("{2}", Constants.IdProgram.ToString()).
                        Replace("{3}", CurrentActivity.IdMision.ToString()).
                        Replace("{4}", CurrentActivity.IdActividad.ToString()).
                        Replace("{5}", App.CurrentUserAccount.User?.Name).
                        Replace("{6}", App.CurrentUserAccount.User?.Document).
                        Replace("{7}", App.CurrentUserAccount.IdCluster.ToString()).
                        Replace("{8}", App.CurrentUserAccount.Cluster).
                        Replace("{9}", Constants.AppName).
                        Replace("{10}", afilado.IdTipoIdentificacion.ToString()).
                        Replace("{11}", afilado.TipoIdentificacion).
                        Replace("{12}", App.CurrentUserAccount.User?.Id.ToString()).
                        Replace("{13}", afilado.Apellidos).
                        Replace("{14}", $"{afilado.Nombres} {afilado.Apellidos}").
                        Replace("{15}", $"{afilado.Nombres}").
                        Replace(" ", "%20").
                        Replace("á", "a").
                        Replace("Á", "A").
                        Replace("é", "e").
                        Replace("É", "E").
                        Replace("í", "i").
                        Replace("Í", "I").
                        Replace("ó", "o").
                        Replace("Ó", "O").
                        Replace("ú", "u").
                        Replace("Ú", "U")
                };
                // The popup is hidden only after Url is set, so it stays up during the affiliate
                // call.
                App.Instance.HidePopup();
            }
            catch (Exception e)
            {
                // A null RutaRecurso or a failed lookup ends up here; the exception text goes into
                // a generic popup with an error image and one button.
                App.Instance.HidePopup();
                var errormessage = new DialogParameters();
                errormessage.Add("Message", e.Message);
                errormessage.Add("Button", "Aceptar");
                errormessage.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", errormessage);
            }
        }

        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }


        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
