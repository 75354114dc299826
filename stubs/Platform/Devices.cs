// Stands in for the device-side DependencyService implementations the Android head gave the app
// (analytics, store rating prompt, screen capture, toolbar badges), each a plain one: what a phone
// would show or do outside the screen is written to the phone's log (Screen.Log, printed when run).
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using NorleTro.Controls;
using Plugin.Badge.Abstractions;
using SkiaSharp;
using Xamarin.Forms;

namespace NorleTro.Platform
{
    static class Devices
    {
        public static void Register()
        {
            DependencyService.Register<IAnalyticsService, Analytics>();
            DependencyService.Register<IRatingService, Rating>();
            DependencyService.Register<IScreen, ScreenCapture>();
            DependencyService.Register<IToolbarItemBadgeService, Badges>();
        }
    }

    sealed class Analytics : IAnalyticsService
    {
        public void LogEvent(string eventId) => LogEvent(eventId, new Dictionary<string, string>());

        public void LogEvent(string eventId, string paramName, string value) => LogEvent(eventId, new Dictionary<string, string> { [paramName] = value });

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            Phone.Log("[analytics] " + eventId + string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }

    sealed class Rating : IRatingService
    {
        public void ShowRatingPrompt() => Phone.Say("[rating] the store asks to rate the app");
    }

    // A capture of a blank screen, 360 x 780, as PNG.
    sealed class ScreenCapture : IScreen
    {
        public byte[] CaptureScreen()
        {
            using (var bitmap = new SKBitmap(360, 780))
            {
                bitmap.Erase(SKColors.White);
                using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }
    }

    /// <summary>Badge texts shown beside toolbar items (set here) and tabs (Plugin.Badge's TabBadge).</summary>
    sealed class Badges : IToolbarItemBadgeService
    {
        static readonly ConditionalWeakTable<BindableObject, string> texts = new ConditionalWeakTable<BindableObject, string>();

        public static string Of(BindableObject element) => texts.TryGetValue(element, out var text) ? text : element.GetValue(TabBadge.BadgeTextProperty) as string;

        public void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor)
        {
            texts.AddOrUpdate(item, value);
        }
    }
}
