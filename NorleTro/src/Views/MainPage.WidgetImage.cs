/*
 * Builds a reusable list-item template: a small rounded white frame holding a memory-cached image
 * bound to the item's Imagen, with a tap handler attached. The border colour comes from the page's
 * own resources, falling back to application-wide resources.
 */
using System;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Plugin.DeviceInfo;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class MainPage : ContentPage
    {
        private DataTemplate CreateWidgetImageTemplate()
        {
            // The factory runs once per created item, so each item gets its own frame, gesture and
            // image.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Padding = new Thickness(0),
                    BorderColor = FindColorResource("BordercolorFrameGray"),
                    CornerRadius = 10f,
                    HasShadow = false,
                    BackgroundColor = Color.White,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 30,
                    IsClippedToBounds = true
                };

                var tapGesture = new TapGestureRecognizer();
                // The item's Widget2Command value becomes the gesture's CommandParameter; no
                // Command is set here, so the tap is handled through the Tapped event.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Widget2Command");
                tapGesture.Tapped += TapGestureRecognizer_Tapped_4;
                frame.GestureRecognizers.Add(tapGesture);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    CacheType = CacheType.Memory,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.SizeProportional);
                image.SetBinding(CachedImage.SourceProperty, "Imagen");

                frame.Content = image;
                return frame;
            });
        }

        /// <summary>
        /// Page resources take priority over application ones; a missing key, or a value that is
        /// not a Color, throws.
        /// </summary>
        private Color FindColorResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Color)value;
            return (Color)Application.Current.Resources[key];
        }
    }
}
