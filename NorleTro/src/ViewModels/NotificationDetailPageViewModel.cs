/*
 * Shows one notification that is received through navigation, and handles its redirect button. The
 * button logs an analytics event and then finds the matching entry in App.CurrentNotifications by
 * notification id. If that entry carries no redirection data, the page switches to showing web
 * content. Otherwise the entry's Redirection and FirstValue are packed into a OneSignal
 * notification-opened result and passed to NotificationRedirection, which is the same handler path
 * a tapped push notification takes. The static Instance always refers to the most recently
 * constructed view model.
 */
using Com.OneSignal.Abstractions;
using MvvmHelpers;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Services;
using NorleTro.Util;
namespace NorleTro.ViewModels
{
    public class NotificationDetailPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        /// <summary>
        /// Reassigned in every constructor call, so it refers to the last instance created, not
        /// necessarily the one currently on screen.
        /// </summary>
        public static NotificationDetailPageViewModel Instance;

        public string Title { get; set; } = "Detalle de la Notifcación";
        private List<MissionActivity> _Misiones = new List<MissionActivity>();
        readonly IPageDialogService _dialogService;
        private readonly IDialogService _PopUpService;
        readonly INavigationService _navigationService;
        private IEventAggregator _ea = null;
        private int _heightList = 0;
        /// <summary>
        /// Starts false and becomes true only in NavToRedirectioningPage, when the notification has
        /// nothing to redirect to.
        /// </summary>
        private bool _tieneContenidoWeb = false;
        public bool TieneContenidoWeb
        {
            get { return _tieneContenidoWeb; }
            set { SetProperty(ref _tieneContenidoWeb, value); }
        }

        private bool _tieneImagen = false;
        public bool TieneImagen
        {
            get { return _tieneImagen; }
            set { SetProperty(ref _tieneImagen, value); }
        }

        public DelegateCommand NavToRedirectioningCommand { get; }

        public NotificationDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService)
        {
            try
            {
                // The constructor swallows any exception, so a failure here leaves the instance
                // only partly initialised.
                Instance = this;
                _navigationService = navigationService;
                _dialogService = dialogService;
                _PopUpService = PopUpService;
                TieneContenidoWeb = false;
                NavToRedirectioningCommand = new DelegateCommand(NavToRedirectioningPage);
            }
            catch (Exception ex)
            {
            }
        }
        private NorleTro.Models.Notification _currentNotification;
        public NorleTro.Models.Notification CurrentNotification
        {
            get { return _currentNotification; }
            set { SetProperty(ref _currentNotification, value); }
        }
        private NorleTro.Models.NotificacionActivity _lastTappedItem = null;
        public NorleTro.Models.NotificacionActivity LastTappedItem
        {
            get { return _lastTappedItem; }
            set { SetProperty(ref _lastTappedItem, value); }
        }

        public int HeightList
        {
            get { return _heightList; }
            set { SetProperty(ref _heightList, value); }
        }

        public DelegateCommand ItemTappedCommand { get; set; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public List<MissionActivity> Misiones
        {
            get { return _Misiones; }
            set { SetProperty(ref _Misiones, value); }
        }

        /// <summary>
        /// Expects a NorleTro.Models.Notification under "Notification". A missing key leaves the
        /// previous notification in place, and a wrong type is caught and only logged.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                if (parameters["Notification"] != null)
                {
                    CurrentNotification = (NorleTro.Models.Notification)parameters["Notification"];
                    // An image is shown only when the notification's image URL is neither null nor
                    // empty.
                    TieneImagen = !String.IsNullOrEmpty(CurrentNotification.ImagenNotificacion) ? true : false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }

      
        private async void NavToRedirectioningPage()
        {
            // The analytics event records the notification title together with the current account
            // id.
            GasCall.Track_Event("select_content", new Dictionary<string, string> {
                { "ParameterTarget", "notificaciones_detalle"},
                { "ParameterLocation", "general"},
                { "ParameterType", "btn"},
                { "ParameterText", CurrentNotification.Titulo}, // Nombre Notificacion
                {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}});
            //Notificaciones
            NotificationsEntity newData = App.CurrentNotifications.Data.Where(item => item.notificationId == CurrentNotification.IdNotificacion).FirstOrDefault();
            // Without redirection data the page shows web content instead, and the image is hidden
            // so the two views do not appear together.
            if (newData.data == null || newData.data.Redirection == null)
            {
                TieneContenidoWeb = true;
                TieneImagen = false;
            }
            else
            {
                #region conexionPush
                // The keys "Redirection" and "FirstValue" are those this code places in the
                // additional data, so NotificationRedirection receives the same shape it gets from
                // a real push payload.
                var additionalData = new Dictionary<string, object>();
                additionalData.Add("Redirection", newData.data.Redirection);
                additionalData.Add("FirstValue", newData.data.FirstValue);
                // Only the notification, the payload and the additional data are filled in; the
                // other members of the result keep their defaults.
                var result = new Com.OneSignal.Abstractions.OSNotificationOpenedResult();
                result.notification = new Com.OneSignal.Abstractions.OSNotification();
                result.notification.payload = new Com.OneSignal.Abstractions.OSNotificationPayload();
                result.notification.payload.additionalData = additionalData;
                #endregion
                NotificationRedirection android = new NotificationRedirection();
                // The hand-off is synchronous and its outcome is not observed here.
                android.HandleNotificationOpened(result);             
            }
        }

        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
    }
}
