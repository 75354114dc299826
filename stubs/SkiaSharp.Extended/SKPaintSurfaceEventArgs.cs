// Stand-in for the namespace SkiaSharp.Views.Forms, which one file imports and does not use; a
// namespace exists only with a type, so it holds SKPaintSurfaceEventArgs, plain.
using System;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
    }
}
