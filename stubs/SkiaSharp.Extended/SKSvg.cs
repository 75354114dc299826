// Stand-in for the namespace SkiaSharp.Extended.Svg (SkiaSharp.Svg), which two files import and
// none uses; a namespace exists only with a type, so it holds SKSvg, plain.
namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
    }
}
