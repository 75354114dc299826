// Stand-in for FFImageLoading's RoundedTransformation: an entry of CachedImage.Transformations;
// nothing is drawn here.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
    }
}
