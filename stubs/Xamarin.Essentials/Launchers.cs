// Stand-in for Xamarin.Essentials' Browser, Launcher, PhoneDialer and Share: nothing opens here, so
// each prints what would be opened on standard output, one line each.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// launchMode is ignored: both modes print the same line.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine($"[browser] {uri}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[launcher] {uri}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            Console.WriteLine($"[dialer] {number}");
        }
    }

    /// <summary>
    /// Only Text here; Xamarin.Essentials' request also has Title, Subject and Uri.
    /// </summary>
    public class ShareTextRequest
    {
        public string Text { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[share] {request.Text}");
            return Task.CompletedTask;
        }
    }
}
