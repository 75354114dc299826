using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace NorleTro.Controls
{
    /// <summary>
    /// Map that also keeps its pins with their extra data; the page adds each pin to both lists.
    /// </summary>
    public class CustomMap : Map
    {
        public List<CustomPin> CustomPins { get; set; }
    }
}
