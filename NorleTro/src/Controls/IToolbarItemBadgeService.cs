/*
 * Contract for setting a badge with given text and colors on a page's toolbar item.
 */
using Xamarin.Forms;

namespace NorleTro.Controls
{
    public interface IToolbarItemBadgeService { 
        void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor);
    }
}
