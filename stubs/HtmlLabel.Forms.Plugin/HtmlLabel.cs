// Stand-in for the HtmlLabel plugin (LabelHtml.Forms.Plugin.Abstractions.HtmlLabel): a Label; its
// Text keeps the HTML as given.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
    }
}
