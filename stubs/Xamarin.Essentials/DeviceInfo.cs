// Stand-in for Xamarin.Essentials' AppInfo, DeviceInfo, DeviceDisplay and MainThread: the running
// head's assembly name and version, this machine's OS version, a phone-sized display, and the main
// thread of Xamarin.Forms' platform services.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Platform")]

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        /// <summary>The head the phone runs (the package installed: its name and version); set by the phone stand-in.</summary>
        internal static Assembly Head;

        // The running app: its head, else the assembly of its Application (a test host is not the app).
        static AssemblyName App => (Head ?? Xamarin.Forms.Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly()).GetName();

        public static string PackageName => App.Name;

        public static Version Version => App.Version;

        public static void ShowSettingsUI()
        {
            Console.WriteLine($"[settings] {PackageName}");
        }
    }

    public static class DeviceInfo
    {
        public static Version Version => Environment.OSVersion.Version;

        public static string VersionString => Version.ToString();
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        // A phone's display in pixels: 360 x 780 units at density 3.
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 3);
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }
}
