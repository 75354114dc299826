using Xamarin.Forms;

namespace NorleTro.Controls
{
    /// <summary>
    /// ViewCell with the colour a selected row takes, and whether Android applies it; painting
    /// the selection is left to the platform.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        public static readonly BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Default);
        public static readonly BindableProperty BoolAndroidBackgroundColorProperty = BindableProperty.Create(nameof(BoolAndroidBackgroundColor), typeof(bool), typeof(ExtendedViewCell), false);

        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        public bool BoolAndroidBackgroundColor
        {
            get => (bool)GetValue(BoolAndroidBackgroundColorProperty);
            set => SetValue(BoolAndroidBackgroundColorProperty, value);
        }
    }
}
