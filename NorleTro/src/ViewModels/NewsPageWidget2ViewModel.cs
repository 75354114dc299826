/*
 * Loads the current account's widgets into a bindable list, picks one of them as the main widget,
 * and opens a tapped widget's web address in the system browser with account, person, program and
 * session values appended. llamarparametros is the single entry point for both normal navigation
 * and push notifications: it sets the page title and the pushed widget title, then starts
 * CargarDatos. The _procesando flag keeps loads from overlapping. When a pushed title matches a
 * loaded widget, the match is stored in widgetpecific, and a one-shot timer opens it on the main
 * thread.
 */
using FFImageLoading.Svg.Forms;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Services;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace NorleTro.ViewModels
{
    public class NewsPageWidget2ViewModel : ViewModelBase
    {
        //widget propiedades
        readonly INavigationService _navigationService;
        readonly IPageDialogService _dialogService;
        public string Title { get; set; } = "Nuevos servicios";
        /// <summary>
        /// Set while a load is awaiting the service and cleared on both success and failure, so a
        /// second CargarDatos call in the meantime does nothing.
        /// </summary>
        private bool _procesando;
        /// <summary>
        /// Widget matched by the pushed title in CargarDatos, kept here because TimerElapsed reads
        /// it later on the main thread.
        /// </summary>
        Widget widgetpecific;
        private readonly IDialogService _PopUpService;
        private int _pocision;
        /// <summary>
        /// Trimmed widget title from the "TitleWidgets" navigation parameter; when it is null or
        /// empty, no widget is opened automatically.
        /// </summary>
        private string titleWidgetPush = "";

        public NewsPageWidget2ViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            // The command carries no argument and acts on NewsItemSelected, so the view must set
            // the selection before it executes.
            OnClickNewsItemCommand = new DelegateCommand(OnClickNewsWigetItem);
            SliderImages = new ObservableCollection<LstImagene>();
            NewsAppList = new ObservableRangeCollection<Widget>();
        }
        public DelegateCommand OnClickNewsItemCommand { get; set; }
        public int Posicion
        {
            get { return _pocision; }
            set { SetProperty(ref _pocision, value); }
        }
        private ObservableCollection<LstImagene> _sliderImages = new ObservableCollection<LstImagene>();
        public ObservableCollection<LstImagene> SliderImages
        {
            get { return _sliderImages; }
            set { SetProperty(ref _sliderImages, value); }
        }

        Widget _widgPrincipal = null;
        public Widget WidgetPrincipal
        {
            get { return _widgPrincipal; }
            set { SetProperty(ref _widgPrincipal, value); }
        }

        public ObservableRangeCollection<Widget> _newsAppList = new ObservableRangeCollection<Widget>();
        public ObservableRangeCollection<Widget> NewsAppList
        {
            get { return _newsAppList; }
            set { SetProperty(ref _newsAppList, value); }
        }

        public Widget NewsItemSelected { get; set; }

        public async void CargarDatos()
        {
            try
            {
                if (!_procesando)
                {
                    bool isiOS = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS;
                    App.Instance.ShowPopupLoading();
                    _procesando = true;
                    //Cargar noticias
                    NewsAppList = new ObservableRangeCollection<Widget>();
                    var widgets = await DataAccess.DataAccess.WidgetsPost(Settings.IdCuenta);
                    if (widgets != null)
                    {
                        // Booleans sort false before true, so descending order puts active widgets
                        // first, and the stable sort keeps their original order; for [A inactive,
                        // B active, C active] the result is B, C, A and WidgetPrincipal becomes B.
                        var widgetsOrdenados = widgets.OrderByDescending(a => a.Activo).ToList();

                        if (widgetsOrdenados.Count() > 0)
                        {
                            WidgetPrincipal = widgetsOrdenados.First();
                            widgetsOrdenados.Remove(WidgetPrincipal);

                        }

                        // The list receives the widgets in the order the service returned them;
                        // the sort and removal above only affect the separate copy used to pick
                        // WidgetPrincipal.
                        NewsAppList.AddRange(widgets);
                    }
                    // The guard and the loading popup are released before the push handling, so
                    // the automatic open below happens with the list already visible.
                    _procesando = false;
                    App.Instance.HidePopup();

                    #region notificacion


                    if (!String.IsNullOrEmpty(titleWidgetPush))
                    {
                        // Both sides are trimmed, since titleWidgetPush was trimmed in
                        // llamarparametros, and the comparison is exact and case-sensitive.
                        widgetpecific = widgets.FirstOrDefault(t => t.Titulo.Trim() == titleWidgetPush);
                        if (widgetpecific != null)
                        {
                            // The timer waits 300 ms and fires once, because TimerElapsed returns
                            // false.
                            Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(300), TimerElapsed);

                        }
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // On any failure, a generic error popup is shown, the guard and loading popup are
                // reset so a later call can load again, and the exception is reported to App
                // Center Crashes.
                DialogParameters dialogp = new DialogParameters();
                dialogp.Add("Message", App.AppErrorMessage);
                dialogp.Add("Button", "Aceptar");
                dialogp.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogp, CloseDialogCallback);
                _procesando = false;
                App.Instance.HidePopup();
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private bool TimerElapsed()
        {
            // Timer callbacks are not guaranteed to run on the UI thread, so opening the widget is
            // marshalled there; returning false stops the timer after this single run.
            Device.BeginInvokeOnMainThread(() =>
            {
                ChangeWidgetDetail(widgetpecific);
            });

            return false;
        }

        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        private void TapGestureRecognizer_TappedImage(object sender, EventArgs e)
        {
        }



        private void OnClickNewsWigetItem()
        {
            ChangeWidgetDetail(NewsItemSelected);
        }

        public void ChangeWidgetDetail(Widget result)
        {
            // The query string is appended directly to the widget URL, so for a widget URL U the
            // result is U followed by
            // "?IDCuenta=…&IDPersona=…&IDPrograma=…&id_despliegue=home_principal&Latitud=0&Longitud=0&idSession=…",
            // with both coordinates fixed at 0.
            string itemseletedURL = result.URL + $"?IDCuenta={App.CurrentAccount.IDCuenta}&IDPersona={App.CurrentAccount.IDPersona}&IDPrograma={App.CurrentProgram.IdPrograma}&" +
                $"id_despliegue=home_principal&Latitud={0}&Longitud={0}&idSession={Helpers.Settings.SessionId}";


            GasCall.Track_Event("select_content", new Dictionary<string, string> {
                { "kParameterContentType", Enum.GetName(typeof(enumsAnalytics.ContentType),enumsAnalytics.ContentType.Widgets)},
                { "ParameterTarget", "widgets"},
                { "ParameterLocation", "general"},
                { "ParameterType", "btn"},
                { "ParameterText", result.TextoWidget.ToString()}, // Texto del widget
                { "kParameterItemID", result.IdMensaje.ToString()},// Su objectID
                {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}});

            // The returned task is not awaited, so ChangeWidgetDetail returns while the browser
            // launch is still under way.
            OpenBrowserAsync(itemseletedURL);
        }

        async Task OpenBrowserAsync(string itemseletedURL)
        {
            await Browser.OpenAsync(itemseletedURL, BrowserLaunchMode.SystemPreferred);
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            llamarparametros(parameters);
        }
        /// <summary>
        /// Clears the guard first, so a load requested by a push notification still runs when an
        /// earlier load left the flag set.
        /// </summary>
        public void GetParameterFromPageWithPushNotification(INavigationParameters parameters)
        {
            _procesando = false;
            llamarparametros(parameters);
        }

        /// <summary>
        /// The out argument always overwrites titleWidgetPush, so a call without "TitleWidgets"
        /// clears any earlier pushed title before the reload.
        /// </summary>
        public void llamarparametros(INavigationParameters parameters)
        {
            if (parameters["TitleMenu"] != null)
            {
                Title = (string)parameters["TitleMenu"];
            }
            if (parameters.TryGetValue("TitleWidgets", out titleWidgetPush))
            {
                titleWidgetPush = titleWidgetPush.Trim();
            }

            CargarDatos();
        }
    }
}
