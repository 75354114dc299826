// Stands in for the device-side DependencyService implementations the Android head gave the app
// (analytics, marketing library, store rating prompt, screen capture, saving a picture, toolbar
// badges, closing the app), each a plain one: what a phone would show or do outside the screen is
// written to the phone's log (Screen.Log; printed when run, but for analytics and marketing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.Services;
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
            DependencyService.Register<IGaService, Analytics>();
            DependencyService.Register<IGasCallSalesmanago, Marketing>();
            DependencyService.Register<IFileService, Files>();
            DependencyService.Register<IUtility, Utility>();
            DependencyService.Register<IRatingService, Rating>();
            DependencyService.Register<IScreen, ScreenCapture>();
            DependencyService.Register<IToolbarItemBadgeService, Badges>();
        }
    }

    sealed class Analytics : IGaService
    {
        public void SetUserId(string userId) => Phone.Log("[analytics] user id " + userId);

        public void SetUserName(string userName) => Phone.Log("[analytics] user name " + userName);

        public void LogEvent(string eventId) => LogEvent(eventId, new Dictionary<string, string>());

        public void LogEvent(string eventId, string paramName, string value) => LogEvent(eventId, new Dictionary<string, string> { [paramName] = value });

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            Phone.Log("[analytics] " + eventId + string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }

    sealed class Marketing : IGasCallSalesmanago
    {
        public void Track_InitLibrary(string email, string phone) => Phone.Log("[salesmanago] contact " + email + " " + phone);
    }

    // The picture goes to the user's pictures folder (the head's data folder when there is none).
    sealed class Files : IFileService
    {
        public void SavePicture(string prefix, byte[] data)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify);
            folder = string.IsNullOrEmpty(folder) ? Phone.DataFolder : folder;
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png");
            File.WriteAllBytes(path, data);
            Phone.Say("[file] " + path);
        }
    }

    sealed class Utility : IUtility
    {
        public void CloseApp() => Phone.Quit();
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
