/*
 * Turns the cached App.CurrentNotifications entries into display models, sorted newest first. Each
 * model gets a shortened message, colours based on its read state, and redirect information.
 * Tapping an item logs an analytics event and marks every cached entry with that id as state 9.
 * That state then renders as grey on the next rebuild. The change is sent to the server only when
 * the entry was not already in state 9, and then the app navigates to NotificationDetailPage with
 * the tapped model. The page title comes from the access menu with id 920, unless a "TitleMenu"
 * parameter replaces it.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Services;
using NorleTro.Util;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class NotificationsPageViewModel : ViewModelBase
    {
        public DelegateCommand TapGestureRecognizerOrderMasReciente { get; set; }
        public DelegateCommand TapGestureRecognizerOrderMenosReciente { get; set; }
        /// <summary>
        /// The initial colours highlight the "most recent" option in the primary colour and grey
        /// out "least recent", which matches the descending sort in GetNotificaciones.
        /// </summary>
        private Color _ColorMasReciente = (Color)Application.Current.Resources["PrimaryColor"];
        public Color ColorMasReciente
        {
            get { return _ColorMasReciente; }
            set { SetProperty(ref _ColorMasReciente, value); }
        }
        private Color _ColorMenosReciente = (Color)Application.Current.Resources["TextColorGray79"];
        public Color ColorMenosReciente
        {
            get { return _ColorMenosReciente; }
            set { SetProperty(ref _ColorMenosReciente, value); }
        }

        public DelegateCommand OnTappedNotificationDetails { get; set; }

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private Notification _lastTappedItem;
        private List<Notification> _notifications;
        private bool _procesando;
        private readonly IDialogService _PopUpService;

        public NotificationsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            ItemTappedCommand = new DelegateCommand(OnItemTapped);

            ItemNotificationTappedCommand = new DelegateCommand(NotificationItemTapped);
            OnTappedNotificationDetails = new DelegateCommand(SelectedNotificationDetailEvent);
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Opens the detail page with the notifications menu title.
        /// </summary>
        public async void SelectedNotificationDetailEvent()
        {
            try
            {
                var notification = LastTappedItem;
                // Yields null when the program has no menu with id 920, and the null is passed on
                // as the title.
                string TitleMenu = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu.Equals(920)).FirstOrDefault()?.MenuTexto;
                string navegacion = "NotificationDetailPage";
                var parameters = new NavigationParameters {
                                    { "TitleMenu", TitleMenu }
                                };
                await _navigationService.NavigateAsync(navegacion, parameters);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The loading popup is shown and hidden around a synchronous rebuild of the list;
        /// GetNotificaciones also assigns Notifications itself.
        /// </summary>
        public async void Inicializar()
        {
            App.Instance.ShowPopupLoading();
            Notifications = GetNotificaciones();
            App.Instance.HidePopup();
        }

        public List<Notification> GetNotificaciones()
        {
            List<Notification> notificacion = new List<Notification>();
            if (App.CurrentNotifications != null && App.CurrentNotifications.Data != null)
            {
                // The shared array is reassigned in sorted order, so any other code that reads
                // App.CurrentNotifications.Data afterwards also sees the newest entries first.
                App.CurrentNotifications.Data = App.CurrentNotifications.Data.OrderByDescending(item => item.registerDate.DateTime).ToArray();
                foreach (var item in App.CurrentNotifications.Data)
                {
                    Notification mensajeNotificacion = new Notification();
                    mensajeNotificacion.IdNotificacion = item.notificationId;
                    // Messages longer than 50 characters are cut to their first 50 followed by
                    // "..."; a 60-character message becomes 53 characters, while a message of
                    // exactly 50 is kept whole.
                    mensajeNotificacion.MensajeCorto = (item.message.Length > 50) ? item.message.Substring(0, 50) + "..." : item.message;
                    mensajeNotificacion.MensajeLargo = item.message;
                    mensajeNotificacion.Titulo = item.title;
                    mensajeNotificacion.FechaInicioVigencia = item.registerDate.DateTime;
                    // State 9 is the value NotificationItemTapped assigns on tap, and it turns
                    // both the background and the title light grey; any other state gives a white
                    // background and the EnValidacionColor title.
                    mensajeNotificacion.ColorEstadoVisto = item.stateId.Equals(9) ? Color.LightGray : Color.White;
                    mensajeNotificacion.ColorEstadoTitulo = item.stateId.Equals(9) ? Color.LightGray : (Color)Application.Current.Resources["EnValidacionColor"];
                    mensajeNotificacion.UrlRedireccion = item.urlRedirection == null ? "" : item.urlRedirection.ToString() ;
                    mensajeNotificacion.ImagenNotificacion = item.urlImage == null ? "" : item.urlImage.AbsoluteUri;
                    // An item counts as redirecting when it has either a redirection URL or a
                    // Redirection value in its data.
                    mensajeNotificacion.TieneRedireccion = ((item.urlRedirection != null) ||(item.data != null && item.data.Redirection!=null) ? true : false) ;
                    mensajeNotificacion.data = item.data;
                    notificacion.Add(mensajeNotificacion);
                }
            }
            else if (App.CurrentNotifications != null && !App.CurrentNotifications.code.Equals(0))
            {
                CallAlert.CallAlertDefault("Intenta cargar las notificaciones más tarde", CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
            }

            // The property is set as well as returned, so callers that ignore the return value
            // still update the bound list.
            Notifications = notificacion;
            return notificacion;
        }

        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        /// <summary>
        /// The initialiser runs at construction, so App.CurrentProgram must already be set when the
        /// view model is created.
        /// </summary>
        private string _title = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu.Equals(920)).FirstOrDefault()?.MenuTexto;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public List<Notification> Notifications
        {
            get { return _notifications; }
            set { SetProperty(ref _notifications, value); }
        }

        public Notification LastTappedItem
        {
            get { return _lastTappedItem; }
            set { SetProperty(ref _lastTappedItem, value); }
        }

        public DelegateCommand ItemTappedCommand { get; set; }

        public DelegateCommand ItemNotificationTappedCommand { get; set; }

        private async void NotificationItemTapped()
        {
            try
            {
                App.Instance.ShowPopupLoading();
                string program = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu.Equals(920)).FirstOrDefault()?.MenuTexto;

                GasCall.Track_Event("select_content", new Dictionary<string, string> {
                    { "ParameterTarget", "notificaciones"},
                    { "ParameterLocation", "general"},
                    { "ParameterType", "btn"},
                    { "ParameterText", LastTappedItem.Titulo}, // Nombre Notificacion
                    {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}});

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("Notification", LastTappedItem);
                parameters.Add("TitleMenu", program);

                // The cached entry is looked up by the tapped model's id, because the display
                // model itself holds no read state.
                NotificationsEntity item = App.CurrentNotifications.Data.Where(items => items.notificationId == LastTappedItem.IdNotificacion).FirstOrDefault();
                // Entries already in state 9 skip the server call; otherwise every cached entry
                // with this id is marked before the update is sent.
                if (item.stateId != 9)
                {
                    foreach (var items in App.CurrentNotifications.Data.Where(items => items.notificationId == LastTappedItem.IdNotificacion))
                    {
                        items.stateId = 9;
                    }
                    item.stateId = 9;

                    // The entity returned by the server replaces only the local variable; the
                    // cached array keeps the entries that were marked above.
                    item = await DataAccess.DataAccess.UpdateNotificaciones(App.CurrentAccount.IDCuenta, item);
                }

                string navegacion = "NotificationDetailPage";
                // The "Notification" parameter is the key NotificationDetailPageViewModel reads to
                // show this item.
                await _navigationService.NavigateAsync(navegacion, parameters);
                App.Instance.HidePopup();
            }
            catch (Exception ex)
            {
                // On any failure the loading popup is still hidden, and no navigation takes place.
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Sends the tapped notification's cached entry to the server without changing its state,
        /// then opens MissionsPage using the text of the access menu with id 918 as its title.
        /// </summary>
        private async void OnItemTapped()
        {
            string[] customDatas = LastTappedItem.CustomData.Split(':');
            string navegacion = "";
            NotificationsEntity item = App.CurrentNotifications.Data.Where(items => items.notificationId == LastTappedItem.IdNotificacion).FirstOrDefault();
            item = await DataAccess.DataAccess.UpdateNotificaciones(App.CurrentAccount.IDCuenta, item);
            string TitleMenu = App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu.Equals(918)).FirstOrDefault()?.MenuTexto;
            navegacion = "MissionsPage";
            var parameters = new NavigationParameters {
                                {
                                    "TitleMenu",TitleMenu
                                }
                            };
            await _navigationService.NavigateAsync(navegacion, parameters);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // A "TitleMenu" parameter overrides the title taken from menu 920 at construction.
            if (parameters["TitleMenu"] != null)
            {
                Title = (string)parameters["TitleMenu"];
            }
        }

        /// <summary>
        /// The title is read both while navigating to the page and after arriving, so either path
        /// sets it; the page rebuilds the list each time it appears.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters["TitleMenu"] != null)
            {
                Title = (string)parameters["TitleMenu"];
            }
        }
    }
}
