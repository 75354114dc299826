/*
 * Caps an Entry's text at MaxLength characters. Attaching subscribes to TextChanged, and any
 * change whose new text reaches MaxLength is cut back to its first MaxLength characters. Detaching
 * removes the handler.
 */
using Xamarin.Forms;

namespace NorleTro.Behaviors
{
    public class MaxLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        /// <summary>
        /// No change callback is registered, so a new MaxLength only takes effect on the next text
        /// change.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create("MaxLength", typeof(int),
                typeof(MaxLengthValidatorBehavior), 0,
                BindingMode.TwoWay, propertyChanged: null);

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }

        void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Because the test is >=, text exactly MaxLength long is also reassigned, unchanged.
            // With the default MaxLength of 0, any non-null text, even "abc", is cut to "".
            if (e.NewTextValue != null && e.NewTextValue.Length >= MaxLength)
            {
                 ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
                
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
