/*
 * A routing effect that resolves to the platform effect registered under the given ID and carries
 * the shadow radius, color and X/Y offset for it to read.
 */
using Xamarin.Forms;

namespace NorleTro.Behaviors
{
    public class ShadowEffect:RoutingEffect
    {

        public float Radius { get; set; }
        public Color Color { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }
        public ShadowEffect() : base("Zenreza.LabelShadowEffect")
        {
        }
    }
}
