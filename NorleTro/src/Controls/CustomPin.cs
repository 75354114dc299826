using Xamarin.Forms.Maps;

namespace NorleTro.Controls
{
    /// <summary>
    /// Map pin with a link and the id of the place it marks.
    /// </summary>
    public class CustomPin : Pin
    {
        public string Url { get; set; }
        public int IdParqueadero { get; set; }
    }
}
