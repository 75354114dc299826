// Stand-in for ZXing.Net.Mobile.Forms.ZXingScannerView, the camera scanner. The camera here is the
// image file named by the setting NORLETRO_SCAN: once per start of scanning (IsScanning turned on),
// while IsAnalyzing is on, the file is decoded with ZXing.Net on a background task and OnScanResult
// is raised with the result, as the real view does from its camera thread. No setting, no file or
// no barcode in it: nothing is raised.
using System;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(nameof(Options), typeof(MobileBarcodeScanningOptions), typeof(ZXingScannerView));
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false, propertyChanged: (b, o, n) => ((ZXingScannerView)b).Started((bool)n));
        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true, propertyChanged: (b, o, n) => ((ZXingScannerView)b).Scan());
        /// <summary>
        /// Setting it lights nothing here; in ZXing.Net.Mobile it turns the camera torch on or off.
        /// </summary>
        public static readonly BindableProperty IsTorchOnProperty = BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(ZXingScannerView));

        private readonly object _lock = new object();
        private bool _pending;

        public event Action<Result> OnScanResult;

        public MobileBarcodeScanningOptions Options
        {
            get => (MobileBarcodeScanningOptions)GetValue(OptionsProperty);
            set => SetValue(OptionsProperty, value);
        }

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public bool IsAnalyzing
        {
            get => (bool)GetValue(IsAnalyzingProperty);
            set => SetValue(IsAnalyzingProperty, value);
        }

        public bool IsTorchOn
        {
            get => (bool)GetValue(IsTorchOnProperty);
            set => SetValue(IsTorchOnProperty, value);
        }

        /// <summary>
        /// Fixed false here; in ZXing.Net.Mobile it reports whether the device camera has a torch.
        /// </summary>
        public bool HasTorch => false;

        private void Started(bool scanning)
        {
            lock (_lock)
            {
                _pending = scanning;
            }
            Scan();
        }

        private void Scan()
        {
            if (!_pending || !IsScanning || !IsAnalyzing)
            {
                return;
            }
            var options = Options ?? new MobileBarcodeScanningOptions();
            Task.Run(() =>
            {
                var result = Decode(Environment.GetEnvironmentVariable("NORLETRO_SCAN"), options);
                lock (_lock)
                {
                    if (!_pending || !IsScanning || !IsAnalyzing)
                    {
                        return;
                    }
                    _pending = false;
                }
                if (result != null)
                {
                    OnScanResult?.Invoke(result);
                }
            });
        }

        private static Result Decode(string path, MobileBarcodeScanningOptions options)
        {
            using var codec = string.IsNullOrEmpty(path) ? null : SKCodec.Create(path);
            if (codec == null)
            {
                return null;
            }
            using var bitmap = SKBitmap.Decode(codec, codec.Info.WithColorType(SKColorType.Bgra8888));
            var source = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
            var reader = new BarcodeReaderGeneric();
            reader.Options.PossibleFormats = options.PossibleFormats;
            reader.Options.TryHarder = options.TryHarder;
            return reader.Decode(source);
        }
    }
}
