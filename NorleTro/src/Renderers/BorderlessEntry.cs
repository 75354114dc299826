/*
 * Entry subclass with no members of its own, so it behaves exactly as Entry.
 */
using Xamarin.Forms;

namespace NorleTro.Renderers
{
    public class BorderlessEntry : Entry
    {

    }
}
