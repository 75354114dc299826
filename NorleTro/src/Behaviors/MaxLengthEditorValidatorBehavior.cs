using Xamarin.Forms;

namespace NorleTro.Behaviors
{
    /// <summary>
    /// MaxLengthValidatorBehavior for an Editor: text longer than MaxLength is cut to it. (A
    /// subclass of that Entry behaviour cannot attach to an Editor.)
    /// </summary>
    public class MaxLengthEditorValidatorBehavior : Behavior<Editor>
    {
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(MaxLengthEditorValidatorBehavior), int.MaxValue);

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        protected override void OnAttachedTo(Editor bindable)
        {
            bindable.TextChanged += OnTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Editor bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
                ((Editor)sender).Text = e.NewTextValue.Substring(0, MaxLength);
        }
    }
}
