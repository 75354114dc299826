// Stand-in for Plugin.Badge's TabBadge: attached properties holding a tab's badge text and colours,
// for the platform stand-in to show.
using Xamarin.Forms;

namespace Plugin.Badge.Abstractions
{
    public static class TabBadge
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(TabBadge), null);

        public static readonly BindableProperty BadgeTextColorProperty =
            BindableProperty.CreateAttached("BadgeTextColor", typeof(Color), typeof(TabBadge), Color.Default);

        public static readonly BindableProperty BadgeColorProperty =
            BindableProperty.CreateAttached("BadgeColor", typeof(Color), typeof(TabBadge), Color.Default);

        /// <summary>
        /// Only setters exist here; the library's TabBadge also has the matching getters and
        /// further badge properties.
        /// </summary>
        public static void SetBadgeText(BindableObject view, string value)
        {
            view.SetValue(BadgeTextProperty, value);
        }

        public static void SetBadgeTextColor(BindableObject view, Color value)
        {
            view.SetValue(BadgeTextColorProperty, value);
        }

        public static void SetBadgeColor(BindableObject view, Color value)
        {
            view.SetValue(BadgeColorProperty, value);
        }
    }
}
