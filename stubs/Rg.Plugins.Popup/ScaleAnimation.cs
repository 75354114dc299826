// Stand-in for Rg.Plugins.Popup's animations: ScaleAnimation with the settings the XAML gives it.
// Nothing is animated here; the values are only kept.
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Interfaces.Animations
{
    public interface IPopupAnimation
    {
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public double ScaleIn { get; set; }

        public double ScaleOut { get; set; }

        public uint DurationIn { get; set; }

        public uint DurationOut { get; set; }

        public Easing EasingIn { get; set; }

        public Easing EasingOut { get; set; }

        public bool HasBackgroundAnimation { get; set; }
    }
}
