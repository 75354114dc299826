/*
 * Builds each media item as a rounded, clipped frame wrapping an absolute layout that holds a
 * placeholder cached image. Styles and colours come from resource lookups that check the page's
 * dictionary before the application's, so page entries win.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
	public partial class MissionActivityPage : ContentPage
	{
		/// <summary>
		/// Each read creates a new template instance.
		/// </summary>
		private DataTemplate MediaItemTemplate => new DataTemplate(CreateMediaItem);

		private object CreateMediaItem()
		{
			var image = new CachedImage
			{
				Aspect = Aspect.Fill,
				HeightRequest = 150d,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Source = "NotFoundMedia.png"
			};
			Grid.SetRow(image, 0);
			// With proportional size flags, width and height 1 make the image fill the whole
			// layout from its top-left corner.
			AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0d, 0d, 1d, 1d));
			AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.SizeProportional);
			image.Style = (Style)FindResource("ImageFromUrl");

			var layout = new AbsoluteLayout();
			layout.Children.Add(image);

			var frame = new Frame
			{
				Margin = new Thickness(12d, 12d, 12d, 12d),
				Padding = new Thickness(0d),
				BorderColor = (Color)FindResource("BordercolorFrameGray"),
				CornerRadius = 10f,
				IsClippedToBounds = true,
				Content = layout
			};
			return frame;
		}

		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			// Null means the key exists in neither dictionary.
			return null;
		}
	}
}
