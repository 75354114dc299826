/*
 * Lists news for the account stored in settings, shows the most recent item apart as the featured
 * one, and opens a detail page for any item tapped. Navigation or a push notification calls
 * `llamarparametros`, which takes an optional menu title and an optional news title, then starts
 * `CargarDatos`. When a news title was given and a loaded item matches it, the detail opens
 * automatically after a short timer. The `_procesando` flag is shared by these calls and keeps a
 * second load from starting while one is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using NorleTro.DataAccess;
using NorleTro.Models.Rest;
using System.Linq;
using NorleTro.Models;
using NorleTro.Controls;
using Prism.Services.Dialogs;
using Microsoft.AppCenter.Crashes;
using NorleTro.Models.Enums;
using NorleTro.Services;
using Acr.UserDialogs;

namespace NorleTro.ViewModels
{
    public class NewsPageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// True while `CargarDatos` is fetching. Calls made during that time do nothing.
        /// </summary>
        private bool _procesando = false;
        private Noticia newspecific;
        private readonly IDialogService _PopUpService;
        #region ICommand properties

        public DelegateCommand PrincipalTappedCommand { get; set; }

        #endregion

        #region Propiedades
        /// <summary>
        /// Trimmed title from a push notification. An empty value means no item should be opened
        /// automatically.
        /// </summary>
        private string titleNewsPush = "";
        public string Title { get; set; } = "Noticias";
        private int _pocision;
        private Noticia _notiPrincipal;
        private ObservableRangeCollection<Noticia> _newsAppList = new ObservableRangeCollection<Noticia>();


        public NewsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            this._navigationService = navigationService;
            this._dialogService = dialogService;
            _PopUpService = PopUpService;
            this.OnClickNewsItemCommand = new DelegateCommand(this.OnClickNewsItem);
            this.PrincipalTappedCommand = new DelegateCommand(this.OnClickNewsPrincipal);
            this.NewsAppList = new ObservableRangeCollection<Noticia>();
        }

        public DelegateCommand OnClickNewsItemCommand { get; set; }

        public int Posicion
        {
            get => this._pocision;
            set => SetProperty(ref _pocision, value);
        }

        public Noticia NoticiaPrincipal
        {
            get => this._notiPrincipal;
            set => SetProperty(ref _notiPrincipal, value);
        }

        public ObservableRangeCollection<Noticia> NewsAppList
        {
            get => this._newsAppList;
            set => SetProperty(ref _newsAppList, value);
        }

        public Noticia NewsItemSelected { get; set; }

        #endregion

        /// <summary>
        /// Any exception shows the generic error dialog, clears `_procesando`, hides the loading
        /// popup and reports the error to App Center Crashes.
        /// </summary>
        public async void CargarDatos()
        {
            try
            {
                if (!_procesando)
                {
                    bool ios = Device.RuntimePlatform == Device.iOS;
                    App.Instance.ShowPopupLoading(false);

                    _procesando = true;
                    // Replaces the collection with a new one, so items from an earlier load are
                    // cleared before the fetch returns.
                    this.NewsAppList = new ObservableRangeCollection<Noticia>();

                    var list = await DataAccess.DataAccess.NoticiasPost(Helpers.Settings.IdCuenta);
                    if (list != null)
                    {
                        // Newest first. Example: items dated 3, 1 and 2 give a featured item dated
                        // 3 and a list of 2, then 1.
                        List<Noticia> result = list.OrderByDescending(a => a.FechaPublicacion).ToList();
                        if (result.Count() > 0)
                        {
                            NoticiaPrincipal = result.First();
                            // The featured item is removed so it is not repeated in `NewsAppList`.
                            // If `list` is null, `NoticiaPrincipal` keeps its earlier value.
                            result.Remove(NoticiaPrincipal);
                        }

                        NewsAppList.AddRange(result, NotifyCollectionChangedAction.Add);
                    }

                    _procesando = false;
                    App.Instance.HidePopup();
                    if (!string.IsNullOrEmpty(titleNewsPush))
                    {
                        // Both sides are trimmed before comparing, because `llamarparametros`
                        // trims the incoming title too.
                        newspecific = list.FirstOrDefault(t => t.Titulo.Trim() == titleNewsPush);
                        if (newspecific != null)
                        {
                            // Opens the detail after a 300 ms delay.
                            Device.StartTimer(TimeSpan.FromMilliseconds(300), TimerElapsed);
                        }
                        App.Instance.HidePopup();
                        
                    }
                }
            }
            catch (Exception ex)
            {
                var dialogParams = new DialogParameters
                    {
                        { "Message", "Ha ocurrido un error inesperado"},
                        { "Button", "Aceptar"},
                        { "SVGImage", "SVGError.svg"}
                    };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                _procesando = false;
                App.Instance.HidePopup();
                Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// Returning false stops the timer after one run. The navigation itself is dispatched to
        /// the main thread.
        /// </summary>
        private bool TimerElapsed()
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                ChangeNewDetail(newspecific);
                
            });

            return false;
        }

        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }
        void TapGestureRecognizer_TappedImage(System.Object sender, System.EventArgs e)
        {
        }

        private void OnClickNewsItem()
        {
            this.ChangeNewDetail(this.NewsItemSelected);
        }

        /// <summary>
        /// Logs the analytics event, then opens `NewsDetailPage`. The item is passed under
        /// `NewsItemSelected`, the key `NewsDetailPageViewModel.CallNews` reads.
        /// </summary>
        public void ChangeNewDetail(Noticia result)
        {
            var parameters = new NavigationParameters();
            Tagueo(NoticiaPrincipal);
            parameters.Add("NewsItemSelected", result);
            this._navigationService.NavigateAsync("NewsDetailPage", parameters);
        }

        /// <summary>
        /// Sends a `select_content` event carrying the item's title, the item's ID and the current
        /// account ID.
        /// </summary>
        private void Tagueo(Noticia noticia)
        {
            GasCall.Track_Event(
             "select_content",
             new Dictionary<string, string>
             {
                    { "kParameterContentType", Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Noticias) },
                    { "ParameterTarget", "noticias"},
                    { "ParameterLocation", "general"},
                    { "ParameterType", "btn"},
                    { "ParameterText", noticia.Titulo.ToString()},

                    { "kParameterItemID", noticia.IDNoticia.ToString()},
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()},
             }
            );

        }

        /// <summary>
        /// Tap handler for the featured item. It passes `NoticiaPrincipal` as the selected news.
        /// </summary>
        private void OnClickNewsPrincipal()
        {
            var parameters = new NavigationParameters();
            parameters.Add("NewsItemSelected", NoticiaPrincipal);
            Tagueo(NoticiaPrincipal);
            this._navigationService.NavigateAsync("NewsDetailPage", parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            llamarparametros(parameters);
        }

        /// <summary>
        /// Push-notification entry point. It behaves like `OnNavigatedTo` without calling the base
        /// class.
        /// </summary>
        public void GetParameterFromPageWithPushNotification(INavigationParameters parameters)
        {
            llamarparametros(parameters);
        }

        public void llamarparametros(INavigationParameters parameters)
        {

            // A `TitleMenu` parameter replaces the default title "Noticias".
            if ((string)parameters["TitleMenu"] != null)
            {
                this.Title = (string)parameters["TitleMenu"];
            }

            if (parameters.TryGetValue("TitleNews", out titleNewsPush))
            {
                titleNewsPush = titleNewsPush.Trim();
            }

            // Loading always starts here, whether or not either parameter was present.
            this.CargarDatos();
        }
    }
}
