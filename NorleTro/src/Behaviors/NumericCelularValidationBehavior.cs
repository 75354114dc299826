using System.Linq;
using Xamarin.Forms;

namespace NorleTro.Behaviors
{
    /// <summary>
    /// Checks a mobile number as it is typed: the text turns red unless it is all digits and at
    /// least MinLength long. The text itself is left as typed.
    /// </summary>
    public class NumericCelularValidationBehavior : Behavior<Entry>
    {
        public int MinLength { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            string text = args.NewTextValue ?? "";
            bool isValid = text.Length >= MinLength && text.All(char.IsDigit);
            ((Entry)sender).TextColor = isValid ? Color.Default : Color.Red;
        }
    }
}
