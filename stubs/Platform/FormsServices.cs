// Stands in for Xamarin.Forms.Platform.Android's services to Forms: Device.PlatformServices (main
// thread, timers, named sizes, hashes, opening a URI, quitting), Device.Info, the animation ticker,
// the system resources, the store of Application.Properties and the isolated storage (files in the
// user's data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorleTro.Platform
{
    /// <summary>The app's isolated storage: a folder in its data folder.</summary>
    sealed class PhoneStorage : IIsolatedStorageFile
    {
        readonly string root;

        public PhoneStorage(string root)
        {
            this.root = root;
        }

        string Full(string path) => Path.Combine(root, path.TrimStart('/'));

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    sealed class PhoneServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly UiThread ui;

        public PhoneServices(UiThread ui)
        {
            this.ui = ui;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, whatever the system setting; on Android this follows the
        /// phone's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker(ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        // Image sources from a URI keep their cache there.
        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneStorage(Path.Combine(Phone.DataFolder, "storage"));

        /// <summary>
        /// Only writes a line to the phone's log; on Android this starts an activity that views the
        /// URI.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Say("[open] " + uri);

        // As a handler posting delayed work to the main looper: the next run is timed from the end
        // of the previous one, and a callback answering false ends it.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // As a phone's delayed callback, never before the interval has passed on the clock (a
            // thread timer can be a millisecond early).
            var due = DateTime.Now + interval;
            timer = new Timer(_ => ui.Post(__ =>
            {
                var left = due - DateTime.Now;
                if (left > TimeSpan.Zero)
                {
                    timer.Change(left, Timeout.InfiniteTimeSpan);
                }
                else if (callback())
                {
                    due = DateTime.Now + interval;
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Phone.Quit();

        /// <summary>
        /// Every view measures as 0 x 0 here, whereas on Android the view's native renderer is
        /// measured against the constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    // A phone 360 x 780 dp at density 3, held upright.
    sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(360, 780);

        public override double ScalingFactor => 3;
    }

    // Animation frames every 16 ms on the UI thread.
    sealed class PhoneTicker : Ticker
    {
        readonly UiThread ui;
        Timer timer;

        public PhoneTicker(UiThread ui)
        {
            this.ui = ui;
        }

        protected override void EnableTimer()
        {
            timer = new Timer(_ => ui.Post(__ => SendSignals(), null), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(14);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        static Style LabelStyle(double size) => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
    }

    // Application.Properties in a file of the head (LocalApplicationData/NorleTro/<head>/).
    // Values a phone can keep (text, numbers, dates, booleans) are written; others are left out.
    sealed class PropertiesStore : IDeserializer
    {
        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public static string FilePath => Path.Combine(Phone.DataFolder, "Properties.xml");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = null;
            if (File.Exists(FilePath))
            {
                using (var stream = File.OpenRead(FilePath))
                {
                    properties = (Dictionary<string, object>)serializer.ReadObject(stream);
                }
            }
            // A file that exists but cannot be read throws here; Forms' Android deserializer
            // catches read errors and returns null, as it does when there is no file.
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var kept = properties.Where(p => p.Value == null || Keepable(p.Value.GetType())).ToDictionary(p => p.Key, p => p.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                serializer.WriteObject(stream, kept);
            }
            return Task.CompletedTask;
        }

        static bool Keepable(Type type) => !type.IsEnum && (Type.GetTypeCode(type) != TypeCode.Object || type == typeof(Guid) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset));
    }
}
