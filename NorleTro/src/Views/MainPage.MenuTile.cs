/*
 * Builds in code the view for one menu tile. The tile is a horizontal stack holding a rounded icon
 * frame (an SVG image above a white caption strip) and a counter badge laid over the frame's
 * corner. The visible values and the tap parameter all come from bindings to properties of the
 * item set as binding context, so the same tree serves any item. Taps go to the owning page's
 * TapGestureRecognizer_Menu, so root must be assigned before LoadDataTemplate runs. Fonts, colors
 * and styles are resolved by FindResource, first from the page's resources and then from the
 * application's.
 */
using Plugin.Geolocator;
using Plugin.Settings;
using Plugin.Connectivity;
using System;
using System.Runtime.CompilerServices;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

namespace NorleTro.Views
{
    public partial class MainPage : ContentPage
    {
        private sealed partial class db
        {
            /// <summary>
            /// Page that supplies both the tap handler and the first resource dictionary; if it is
            /// null, LoadDataTemplate throws when subscribing to Tapped.
            /// </summary>
            internal MainPage root;

            /// <summary>
            /// Creates a fresh element tree on each call, so every item gets its own controls and
            /// bindings; no binding context is set here, so bound values appear only once a host
            /// assigns one.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var menuItem = new StackLayout
                {
                    Padding = new Thickness(0),
                    Orientation = StackOrientation.Horizontal
                };

                var tapMenu = new TapGestureRecognizer();
                // The tapped item's IDMenu becomes the recognizer's CommandParameter, which the
                // handler can read from the sender to tell items apart.
                tapMenu.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IDMenu");
                tapMenu.Tapped += root.TapGestureRecognizer_Menu;
                menuItem.GestureRecognizers.Add(tapMenu);

                var iconFrame = new Frame
                {
                    Padding = new Thickness(0),
                    CornerRadius = 12f,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 10, 0, 10)
                };
                iconFrame.SetBinding(VisualElement.BackgroundColorProperty, "BgIcon");

                var iconContent = new StackLayout
                {
                    Margin = new Thickness(0, 15, 0, 0),
                    Padding = new Thickness(0)
                };

                var iconHolder = new StackLayout
                {
                    Padding = new Thickness(10)
                };

                // Width 90 and height 60 fit inside the 10-unit padding of iconHolder, keeping the
                // image clear of the frame's rounded edges.
                var icon = new SvgCachedImage
                {
                    HeightRequest = 60,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 90
                };
                icon.SetBinding(CachedImage.SourceProperty, "SVGIcon");
                iconHolder.Children.Add(icon);
                iconContent.Children.Add(iconHolder);

                var captionHolder = new StackLayout
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 115
                };

                var captionContent = new StackLayout
                {
                    Margin = new Thickness(2, 0, 2, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var caption = new Label
                {
                    FontFamily = (string)FindResource("AvenirLight"),
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = (Color)FindResource("TextColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                caption.SetBinding(Label.TextProperty, "MenuTexto");

                captionContent.Children.Add(caption);
                captionHolder.Children.Add(captionContent);
                iconContent.Children.Add(captionHolder);
                iconFrame.Content = iconContent;
                menuItem.Children.Add(iconFrame);

                // The -60 left margin pulls the badge back over the right side of the icon frame,
                // and the 110 bottom margin lifts it toward the top. The corner radius is 18 on
                // iOS and 25 on Android, and 0 elsewhere, which gives a square badge.
                var counterFrame = new Frame
                {
                    Padding = new Thickness(2),
                    BackgroundColor = (Color)FindResource("PrimaryColor"),
                    HasShadow = false,
                    HeightRequest = 30,
                    MinimumHeightRequest = 30,
                    Margin = new Thickness(-60, 0, 0, 110),
                    CornerRadius = Device.RuntimePlatform == Device.iOS ? 18f
                        : Device.RuntimePlatform == Device.Android ? 25f
                        : 0f
                };
                // Badge visibility and size are set per item; binding both WidthRequest and
                // MinimumWidthRequest to the same value keeps layout from shrinking the badge
                // below that width.
                counterFrame.SetBinding(VisualElement.IsVisibleProperty, "esVisibleConteoTestigo");
                counterFrame.SetBinding(VisualElement.WidthRequestProperty, "LongitudCirculoTestigo");
                counterFrame.SetBinding(VisualElement.MinimumWidthRequestProperty, "LongitudCirculoTestigo");

                var counterContent = new StackLayout
                {
                    Padding = new Thickness(5, 5, 5, 5),
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(6, -5, 0, 0)
                };

                var counter = new Label
                {
                    Style = (Style)FindResource("LabelBold"),
                    TextColor = (Color)FindResource("TextColorWhite"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                counter.SetBinding(Label.TextProperty, "ConteoTestigo");
                counterContent.Children.Add(counter);

                var missions = new Label
                {
                    FontSize = 8,
                    TextColor = (Color)FindResource("TextColorWhite")
                };
                missions.SetBinding(Label.TextProperty, "Misiones");
                counterContent.Children.Add(missions);

                counterFrame.Content = counterContent;
                menuItem.Children.Add(counterFrame);

                return menuItem;
            }

            private object FindResource(string key)
            {
                object value;
                // A page with no resource dictionary, or without the key, falls through to the
                // application's dictionary.
                if (root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return value;
                // Unlike the page lookup, this indexer has no TryGetValue guard, so a key absent
                // from both dictionaries is not handled here.
                return Application.Current.Resources[key];
            }
        }
    }
}
