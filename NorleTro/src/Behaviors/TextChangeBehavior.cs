/*
 * Marks non-numeric input in a BorderlessEntry. On each change the text turns red when the new
 * value doesn't parse as a double and returns to the default color when it does. The text itself
 * is never altered.
 */
using NorleTro.Renderers;
using Xamarin.Forms;

namespace NorleTro.Behaviors
{
    public class TextChangeBehavior : Behavior<BorderlessEntry>
    {


        protected override void OnAttachedTo(BorderlessEntry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(BorderlessEntry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Empty text fails to parse, so a cleared entry also shows red. The parse follows the
            // current culture's number format.
            bool IsValid = double.TryParse(args.NewTextValue, out double value);
            ((Entry)sender).TextColor = IsValid ? Color.Default : Color.Red;

        }
    }
}
