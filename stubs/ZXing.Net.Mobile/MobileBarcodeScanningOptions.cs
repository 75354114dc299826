// Stand-in for ZXing.Net.Mobile's scanning options (ZXing.Mobile, assembly ZXing.Net.Mobile.Core):
// the formats and the effort the scanner view decodes with.
using System.Collections.Generic;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }

        public bool TryHarder { get; set; }
    }

    public class CameraResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}
