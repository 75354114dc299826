// Stand-in for Lottie's Forms view (Lottie.Forms.AnimationView): a View that keeps the animation
// file name and how it plays; nothing is drawn here.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public string Animation { get; set; }

        public bool AutoPlay { get; set; }

        public bool Loop { get; set; }
    }
}
