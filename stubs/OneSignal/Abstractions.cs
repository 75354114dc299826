// Stand-in for Com.OneSignal.Abstractions: the types the app's push handlers receive, the
// delegates and option values it passes to OneSignal.Current, and Json.Serialize.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Com.OneSignal.Abstractions
{
    public enum LOG_LEVEL
    {
        NONE,
        VERBOSE
    }

    public enum OSInFocusDisplayOption
    {
        Notification
    }

    public static class IOSSettings
    {
        public const string kOSSettingsKeyAutoPrompt = "kOSSettingsKeyAutoPrompt";
        public const string kOSSettingsKeyInAppLaunchURL = "kOSSettingsKeyInAppLaunchURL";
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void InAppMessageClicked(OSInAppMessageAction action);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationPayload
    {
        public Dictionary<string, object> additionalData;
    }

    public class OSInAppMessageAction
    {
        public string clickName;
    }

    public static class Json
    {
        /// <summary>
        /// The JSON text of the object (its public fields and properties).
        /// </summary>
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
