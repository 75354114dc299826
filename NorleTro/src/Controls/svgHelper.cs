using Xamarin.Forms;

namespace NorleTro.Controls
{
    /// <summary>
    /// A frame showing an SVG picture embedded in the app, named by its resource id.
    /// </summary>
    public class svgHelper : Frame
    {
        public static readonly BindableProperty ResourceIdProperty = BindableProperty.Create(nameof(ResourceId), typeof(string), typeof(svgHelper));

        public string ResourceId
        {
            get => (string)GetValue(ResourceIdProperty);
            set => SetValue(ResourceIdProperty, value);
        }
    }
}
