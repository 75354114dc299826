/*
 * Button subclass whose only member is an empty constructor, so it acts as a plain Button.
 */
using Xamarin.Forms;

namespace NorleTro.Renderers
{
    public class ButtonRendererC : Button
    {
        public ButtonRendererC()
        {
        }
    }
}
