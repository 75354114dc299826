// Stand-in for FFImageLoading's Forms image (FFImageLoading.Forms.CachedImage) with the cache
// settings and transformations list the app gives it (FFImageLoading.Cache.CacheType,
// FFImageLoading.Work.ITransformation). It is a Xamarin.Forms Image; nothing is cached here.
using System.Collections.Generic;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        All,
        Memory,
        None
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public CacheType CacheType { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }

        public List<ITransformation> Transformations { get; } = new List<ITransformation>();
    }
}
