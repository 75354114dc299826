// Stands in for the Android phone running a head: Forms' init for this platform, the start of the
// activity (OnCreate, OnStart), the text screen on standard input/output (Run) or driven by tests
// (Start), and the end of the app (OnSleep).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace NorleTro.Platform
{
    public static class Phone
    {
        static readonly object output = new object();
        static readonly object stopping = new object();
        static Screen current;
        static string head = "app";
        static bool interactive;

        /// <summary>The head's data folder: LocalApplicationData/NorleTro/&lt;head assembly&gt;.</summary>
        public static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "NorleTro", head);

        /// <summary>
        /// Starts the head's activity on a fresh UI thread and returns its screen once the app is
        /// idle. One app runs at a time: Stop it before starting the next.
        /// </summary>
        public static Screen Start<TActivity>() where TActivity : FormsAppCompatActivity, new()
        {
            if (current != null)
            {
                throw new InvalidOperationException("An app is already running on the phone: Stop it first.");
            }
            head = typeof(TActivity).Assembly.GetName().Name;
            Xamarin.Essentials.AppInfo.Head = typeof(TActivity).Assembly;
            var ui = new UiThread();
            var screen = current = new Screen(ui);
            ui.Crashed = e =>
            {
                Say("[crash] " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            };
            try
            {
                ui.Invoke(() =>
                {
                    Init(ui);
                    new TActivity().Create();
                });
                if (screen.App == null)
                {
                    throw new InvalidOperationException(typeof(TActivity).Name + ".OnCreate did not call LoadApplication.");
                }
            }
            catch
            {
                current = null;
                ui.Stop();
                throw;
            }
            screen.WaitIdle();
            return screen;
        }

        /// <summary>
        /// The head's Main: starts the activity, prints the screen, then reads one command a line
        /// from standard input until "quit" or its end, printing the screen after each.
        /// </summary>
        public static void Run<TActivity>(string[] args) where TActivity : FormsAppCompatActivity, new()
        {
            interactive = true;
            var screen = Start<TActivity>();
            // Ctrl-C leaves the app as a phone's home button would: OnSleep, then the end.
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                Quit();
            };
            Print(screen.Text);
            string line;
            while (!screen.Closed && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (Console.IsInputRedirected)
                {
                    Print("> " + line);
                }
                if (line == "quit")
                {
                    break;
                }
                try
                {
                    screen.Do(line);
                }
                catch (CommandException e)
                {
                    Print("! " + e.Message);
                }
                catch (Exception e)
                {
                    Print("! " + e.GetType().Name + ": " + e.Message);
                }
                Print(screen.Text);
            }
            screen.Stop();
        }

        internal static void Load(Application application)
        {
            current.Attach(application);
            application.SendStart();
        }

        internal static void Stop(Screen screen)
        {
            lock (stopping)
            {
                if (screen.Closed)
                {
                    return;
                }
                var ui = screen.Ui;
                try
                {
                    ui.Invoke(() => screen.App.SendSleepAsync()).Wait(TimeSpan.FromSeconds(5));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
                ui.WaitIdle(TimeSpan.FromSeconds(2));
                ui.Invoke(() =>
                {
                    screen.Pages.Close();
                    foreach (var popup in PopupNavigation.Instance.PopupStack.Reverse().ToList())
                    {
                        PopupNavigation.Instance.RemovePageAsync(popup);
                    }
                    Application.ClearCurrent();
                });
                screen.Closed = true;
                ui.Stop();
                if (current == screen)
                {
                    current = null;
                }
            }
        }

        /// <summary>The app ends (Device quit, the app's CloseApp, back from its first page).</summary>
        internal static void Quit()
        {
            var screen = current;
            if (screen == null)
            {
                return;
            }
            Task.Run(() =>
            {
                screen.Stop();
                if (interactive)
                {
                    Print("(app closed)");
                    Environment.Exit(0);
                }
            });
        }

        /// <summary>A line of what the phone did besides the screen: kept in Screen.Log, printed when run.</summary>
        internal static void Say(string line)
        {
            current?.Say(line);
            if (interactive)
            {
                Print(line);
            }
        }

        /// <summary>A line kept in Screen.Log only (analytics events).</summary>
        internal static void Log(string line) => current?.Say(line);

        static void Print(string text)
        {
            lock (output)
            {
                Console.WriteLine(text.TrimEnd());
                Console.Out.Flush();
            }
        }

        // What Forms.Init does on Android, for this phone.
        static void Init(UiThread ui)
        {
            Device.PlatformServices = new PhoneServices(ui);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(Array.Empty<string>());
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            // Forms' XAML loader (ResourceDictionary Source="...xaml") is found among the assemblies scanned.
            Xamarin.Forms.Internals.Registrar.ExtraAssemblies = new[] { typeof(Xamarin.Forms.Xaml.Extensions).Assembly };
            Devices.Register();
        }
    }
}
