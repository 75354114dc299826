// Stand-in for FFImageLoading's SVG image (FFImageLoading.Svg.Forms): SvgCachedImage is a
// CachedImage whose Source names an .svg; SvgImageSourceConverter is only kept in resources.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }

    public class SvgImageSourceConverter
    {
    }
}
