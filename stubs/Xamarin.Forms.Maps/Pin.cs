// Stand-in for Xamarin.Forms.Maps.Pin, a marker on the map: its kind, place and label.
namespace Xamarin.Forms.Maps
{
    public enum PinType
    {
        Place
    }

    public class Pin
    {
        public PinType Type { get; set; }

        public Position Position { get; set; }

        public string Label { get; set; }
    }
}
