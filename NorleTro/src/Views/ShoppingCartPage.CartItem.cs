/*
 * Builds the row template for the shopping cart list and stops the hardware back button from
 * leaving the page. Each row is a white rounded card with a three-column grid. The columns hold
 * the product picture, then the name, description and points text, then minus and plus glyph
 * buttons around the bound amount. Every tappable view passes its whole cart item as the tap
 * parameter to a page handler that opens the product, subtracts or adds. Styles and colors come
 * from the page's resources first, then from the application's.
 */
using System;
using Prism;
using Prism.Ioc;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Prism.Common;
using NorleTro.Models;

using FFImageLoading;
using FFImageLoading.Forms;
using LabelHtml.Forms.Plugin.Abstractions;
using System.Threading.Tasks;
using System.Net.Http;
using Acr.UserDialogs;

namespace NorleTro.Views
{
    public partial class ShoppingCartPage : ContentPage
    {
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button never
            // navigates away from this page.
            return true;
        }

        private DataTemplate CreateCartItemTemplate()
        {
            // The factory runs once for each realized row, so every cart item gets its own views
            // and gesture recognizers, and their bindings resolve against that item's binding
            // context.
            return new DataTemplate(() =>
            {
                // The fixed height of 123.8 keeps every card the same size whatever the text
                // length, and the margin of 13 by 5 sets the horizontal gap to the screen edges
                // and the vertical gap between cards.
                var itemFrame = new Frame
                {
                    Margin = new Thickness(13, 5),
                    Padding = new Thickness(10, 20),
                    BackgroundColor = Color.White,
                    CornerRadius = 15f,
                    HasShadow = false,
                    HeightRequest = 123.8,
                    VerticalOptions = LayoutOptions.Center
                };

                var grid = new Grid();
                // The star widths 28, 48 and 24 add up to 100, so they act as percentages: on a
                // card 300 units wide the columns get 84, 144 and 72.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(48, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24, GridUnitType.Star) });

                // Product picture
                var imageFrame = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(5),
                    HasShadow = false
                };
                var openTap = new TapGestureRecognizer();
                // The "." path binds the parameter to the cart item itself, so the open handler
                // receives the tapped entry rather than the image.
                openTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                openTap.Tapped += TapGestureRecognizer_OpenProduct;
                imageFrame.GestureRecognizers.Add(openTap);

                var productImage = new CachedImage();
                // Product fields are reached through SelectedProduct on the cart item, while the
                // amount further down is bound directly on the item.
                productImage.SetBinding(CachedImage.SourceProperty, "SelectedProduct.ImagenRutaAbs");
                productImage.Style = (Style)GetStaticResource("ImageFromUrl");
                imageFrame.Content = productImage;
                // No column is set on the image frame, so it takes column 0 by default.
                grid.Children.Add(imageFrame);

                // Product texts
                var textStack = new StackLayout
                {
                    Margin = new Thickness(5, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(textStack, 1);

                var nameLabel = new Label
                {
                    FontSize = 18,
                    MaxLines = 2,
                    Style = (Style)GetStaticResource("LabelBold"),
                    TextColor = Color.FromHex("#8C1DD2"),
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "SelectedProduct.NombreCorto");
                textStack.Children.Add(nameLabel);

                var descriptionLabel = new HtmlLabel
                {
                    Margin = new Thickness(0),
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineHeight = 1.42,
                    MaxLines = 2,
                    TextColor = (Color)GetStaticResource("TextColorBold"),
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                // Both lower labels use EndAndExpand while the name uses StartAndExpand, which
                // pushes the description and points toward the bottom of the column and keeps the
                // name at the top.
                descriptionLabel.SetBinding(Label.TextProperty, "SelectedProduct.Descripcion");
                textStack.Children.Add(descriptionLabel);

                var pointsLabel = new Label
                {
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = (Style)GetStaticResource("LabelBold"),
                    TextColor = (Color)GetStaticResource("TextColorBold"),
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                pointsLabel.SetBinding(Label.TextProperty, "SelectedProduct.PuntosTexto");
                textStack.Children.Add(pointsLabel);
                grid.Children.Add(textStack);

                // Quantity controls
                var amountStack = new StackLayout
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(amountStack, 2);

                var amountFrame = new Frame
                {
                    Padding = new Thickness(0),
                    HasShadow = false,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    IsVisible = true
                };

                var amountRow = new StackLayout { Orientation = StackOrientation.Horizontal };

                // The subtract button is added before the amount label and the add button after
                // it, which fixes their left-to-right order in the row.
                var minusImage = CreateAmountButton("\uE8DA", TapGestureRecognizer_Restar);
                amountRow.Children.Add(minusImage);

                var amountLabel = new Label
                {
                    FontSize = 15,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)GetStaticResource("SmallBold"),
                    TextColor = Color.Gray,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(amountLabel, 2);
                // The label refreshes only when the cart item raises a property change for Amount.
                amountLabel.SetBinding(Label.TextProperty, "Amount");
                amountRow.Children.Add(amountLabel);

                var plusImage = CreateAmountButton("\uE8D7", TapGestureRecognizer_Agregar);
                amountRow.Children.Add(plusImage);

                amountFrame.Content = amountRow;
                amountStack.Children.Add(amountFrame);
                grid.Children.Add(amountStack);

                itemFrame.Content = grid;
                return itemFrame;
            });
        }

        /// <summary>
        /// Returns a 25 by 25 image drawn from a font glyph in the primary color, whose tap passes
        /// the cart item to the given handler.
        /// </summary>
        private Image CreateAmountButton(string glyph, EventHandler tapped)
        {
            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 25
            };
            Grid.SetColumn(image, 4);

            image.Source = new FontImageSource
            {
                FontFamily = Device.RuntimePlatform == Device.iOS ? "fontello"
                    : Device.RuntimePlatform == Device.Android ? "fontello.ttf#" : null,
                Glyph = glyph,
                Color = (Color)GetStaticResource("PrimaryColor"),
                Size = 15
            };

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            tap.Tapped += tapped;
            image.GestureRecognizers.Add(tap);
            return image;
        }

        /// <summary>
        /// Each lookup checks the page dictionary first. It then uses the application dictionary's
        /// indexer, which throws KeyNotFoundException if neither holds the key, and the callers'
        /// casts throw if the value has another type.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
