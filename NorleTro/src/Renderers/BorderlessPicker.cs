/*
 * Picker subclass with no members of its own, so it behaves exactly as Picker.
 */
using Xamarin.Forms;

namespace NorleTro.Renderers
{
    public class BorderlessPicker : Picker
    {
    }
}
