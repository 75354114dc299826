/*
 * Static helpers that pass analytics calls on to the platform's IGaService, which
 * DependencyService resolves again on every call. The event overloads differ only in how
 * parameters are attached: none, a single name/value pair, or a dictionary of them.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace NorleTro.Services
{
    public static class GasCall
    {
        public static void Track_UserId(string userId)
        {
            DependencyService.Get<IGaService>().SetUserId(userId);
        }

        public static void Track_UserName(string userName)
        {
            DependencyService.Get<IGaService>().SetUserName(userName);
        }

        public static void Track_Event(string eventName)
        {
            DependencyService.Get<IGaService>().LogEvent(eventName);
        }

        public static void Track_Event(string eventName, string parameter, string value)
        {
            DependencyService.Get<IGaService>().LogEvent(eventName, parameter, value);
        }

        public static void Track_Event(string eventName, IDictionary<string, string> parameters)
        {
            DependencyService.Get<IGaService>().LogEvent(eventName, parameters);
        }
    }
}
