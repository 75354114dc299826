/*
 * Builds the item templates for image lists: each item is drawn as a rounded, borderless-shadow
 * frame holding a memory-cached image and a tap recognizer. Both templates share CreateImageFrame
 * and differ only in the item property the image source binds to and the handler that receives
 * taps.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace NorleTro.Views
{
    public partial class MainPage : ContentPage
    {
        private DataTemplate CreateImagenUrlTemplate()
        {
            // The factory lambda runs once per realized item, so each item gets its own frame and
            // recognizer.
            return new DataTemplate(() => CreateImageFrame("ImagenURL", TapGestureRecognizer_Tapped_1));
        }

        private DataTemplate CreateImagenTemplate()
        {
            return new DataTemplate(() => CreateImageFrame("Imagen", TapGestureRecognizer_Tapped_2));
        }

        private Frame CreateImageFrame(string imagePath, EventHandler tapped)
        {
            Frame frame = new Frame
            {
                Padding = new Thickness(0),
                BorderColor = GetBorderColorFrameGray(),
                CornerRadius = 10,
                HasShadow = false,
                IsClippedToBounds = true
            };

            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            // Binding to "." passes the item's whole binding context, so the tap handler can read
            // the tapped item from CommandParameter.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            tapGestureRecognizer.Tapped += tapped;
            frame.GestureRecognizers.Add(tapGestureRecognizer);

            // Memory cache type keeps decoded images only in memory, not on disk.
            CachedImage cachedImage = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                CacheType = FFImageLoading.Cache.CacheType.Memory,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(cachedImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(cachedImage, AbsoluteLayoutFlags.SizeProportional);
            cachedImage.SetBinding(CachedImage.SourceProperty, imagePath);

            frame.Content = cachedImage;

            return frame;
        }

        private Color GetBorderColorFrameGray()
        {
            // Page-level resources take precedence; otherwise the application dictionary is used,
            // whose indexer throws if the key is absent.
            if (Resources != null && Resources.TryGetValue("BordercolorFrameGray", out object value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources["BordercolorFrameGray"];
        }
    }
}
