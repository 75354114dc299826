// Stand-in for Com.OneSignal.OneSignal (push notifications). No push service is reachable here:
// OneSignal.Current keeps what the app passes (init settings, handlers, external user id), answers
// IdsAvailable with a player id and push token made on first use and kept in the user's data
// folder (NorleTro/onesignal-ids); OpenNotification lets the phone's stand-in deliver a push that
// the user opens, and ClickInAppMessage an in-app message the user clicks, through the app's handlers.
using System;
using System.Collections.Generic;
using System.IO;
using Com.OneSignal.Abstractions;
using Newtonsoft.Json;

namespace Com.OneSignal
{
    public class OneSignal
    {
        private static readonly object Lock = new object();

        public static OneSignal Current { get; } = new OneSignal();

        public string AppId { get; private set; }

        public Dictionary<string, bool> InitSettings { get; private set; }

        public OSInFocusDisplayOption InFocusDisplayOption { get; private set; }

        public NotificationOpened NotificationOpenedHandler { get; private set; }

        public NotificationReceived NotificationReceivedHandler { get; private set; }

        public InAppMessageClicked InAppMessageClickedHandler { get; private set; }

        public LOG_LEVEL LogLevel { get; private set; }

        public LOG_LEVEL VisualLogLevel { get; private set; }

        public bool Initialized { get; private set; }

        public bool Registered { get; private set; }

        public string ExternalUserId { get; private set; }

        public void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
        {
            LogLevel = logLevel;
            VisualLogLevel = visualLevel;
        }

        /// <summary>
        /// Starts the fluent init; each builder call below keeps its value on Current.
        /// </summary>
        public OneSignal StartInit(string appId)
        {
            AppId = appId;
            return this;
        }

        public OneSignal Settings(Dictionary<string, bool> settings)
        {
            InitSettings = settings;
            return this;
        }

        public OneSignal InFocusDisplaying(OSInFocusDisplayOption display)
        {
            InFocusDisplayOption = display;
            return this;
        }

        public OneSignal HandleNotificationOpened(NotificationOpened handler)
        {
            NotificationOpenedHandler = handler;
            return this;
        }

        public OneSignal HandleNotificationReceived(NotificationReceived handler)
        {
            NotificationReceivedHandler = handler;
            return this;
        }

        public OneSignal HandleInAppMessageClicked(InAppMessageClicked handler)
        {
            InAppMessageClickedHandler = handler;
            return this;
        }

        public void EndInit()
        {
            Initialized = true;
        }

        public void RegisterForPushNotifications()
        {
            Registered = true;
        }

        public void SetExternalUserId(string externalId)
        {
            ExternalUserId = externalId;
        }

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "NorleTro");
            var file = Path.Combine(folder, "onesignal-ids");
            string[] ids;
            lock (Lock)
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(folder);
                    File.WriteAllLines(file, new[] { Guid.NewGuid().ToString(), Guid.NewGuid().ToString("N") });
                }
                ids = File.ReadAllLines(file);
            }
            callback(ids[0], ids[1]);
        }

        /// <summary>
        /// A push arrives and the user opens it: the JSON object's keys and values become the
        /// payload's additionalData; the received handler (if any) runs, then the opened handler.
        /// </summary>
        public void OpenNotification(string json)
        {
            var notification = new OSNotification
            {
                payload = new OSNotificationPayload
                {
                    additionalData = JsonConvert.DeserializeObject<Dictionary<string, object>>(json)
                }
            };
            NotificationReceivedHandler?.Invoke(notification);
            NotificationOpenedHandler?.Invoke(new OSNotificationOpenedResult { notification = notification });
        }

        /// <summary>
        /// The user clicks an in-app message whose click action is the URL: the app's handler gets it.
        /// </summary>
        public void ClickInAppMessage(string url)
        {
            InAppMessageClickedHandler?.Invoke(new OSInAppMessageAction { clickName = url });
        }
    }
}
