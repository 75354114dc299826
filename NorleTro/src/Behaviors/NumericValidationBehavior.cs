/*
 * Limits an Entry to integers below 11. On each change the text turns red if the new text doesn't
 * parse as an int, and the entry is cleared unless the text parses and is under 11. Then, if the
 * text is longer than MaxLength, its last character is dropped.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.Behaviors
{
    public class NumericValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// A plain property, not bindable, with a default of 0.
        /// </summary>
        public int MaxLength { get;  set; }
        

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
            var entry = ((Entry)sender);
            bool IsValid = int.TryParse(args.NewTextValue, out int value);
            entry.TextColor = IsValid ? Color.Default : Color.Red;
            entry.Text = IsValid && int.Parse(entry.Text) < 11 ? entry.Text : "";
            // Only one trailing character is removed per change. With MaxLength left at 0, a valid
            // "7" has length 1 > 0 and becomes "".
            if (entry.Text.Length > MaxLength && IsValid)
            {
                String s = entry.Text;
                s = s.Remove(s.Length - 1);
                entry.Text = s;
            }
        }
    }
}
