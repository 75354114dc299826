using Xamarin.Forms;

namespace NorleTro.Helpers
{
    /// <summary>
    /// Editor carrying the page's failed check in IsBorderErrorVisible; drawing the error border
    /// is left to the platform.
    /// </summary>
    public class EditorExtender : Editor
    {
        public static readonly BindableProperty IsBorderErrorVisibleProperty = BindableProperty.Create(nameof(IsBorderErrorVisible), typeof(bool), typeof(EditorExtender), false);

        public bool IsBorderErrorVisible
        {
            get => (bool)GetValue(IsBorderErrorVisibleProperty);
            set => SetValue(IsBorderErrorVisibleProperty, value);
        }
    }
}
