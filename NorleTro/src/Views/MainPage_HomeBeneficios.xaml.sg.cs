/*
 * Builds, in code, the list cell that shows one program's benefits. The cell has a banner, up to
 * two tappable benefit rows and a "Más beneficios +" footer. LoadDataTemplate creates a fresh
 * ExtendedViewCell with its view tree each time it is called. All data comes from bindings by
 * property name against the cell's BindingContext. Taps are forwarded to handlers on root, and
 * GetNormalTextColor reads the text color from resources, first on root and then on the
 * application.
 */
#pragma warning disable 1591

namespace NorleTro.Views {
    using Xamarin.Forms;

    public partial class MainPage_HomeBeneficios : global::Xamarin.Forms.ContentPage {
        private sealed partial class dn {
            /// <summary>
            /// Each call returns a new cell with its own controls, so no control is shared between
            /// rows; the return type is object, so callers must cast it to a cell.
            /// </summary>
            internal object LoadDataTemplate() {
                var cell = new global::NorleTro.Controls.ExtendedViewCell();
                // The ExtendedViewCell properties are set with SetValue on its bindable
                // properties, so selection leaves the row white like the card behind it.
                cell.SetValue(global::NorleTro.Controls.ExtendedViewCell.BoolAndroidBackgroundColorProperty, true);
                cell.SetValue(global::NorleTro.Controls.ExtendedViewCell.SelectedBackgroundColorProperty, Color.White);

                // The outer card stacks its parts vertically with no spacing, so the gaps come
                // only from margins, the 1-unit separators and the 4-unit bottom bar; the bottom
                // margin of 5 adds a gap below each card.
                var container = new StackLayout {
                    Margin = new Thickness(0, 0, 0, 5),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // Banner with the program background and its names
                var header = new Grid();
                // One star column and one fixed 110-unit row make a single cell in which the
                // background image and the titles overlap.
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(110) });

                var backgroundImage = new Image {
                    Margin = new Thickness(0),
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 110,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The image and the title stack both go in row 0, column 0; the titles are added
                // later, so they are drawn on top of the image.
                Grid.SetRow(backgroundImage, 0);
                Grid.SetColumn(backgroundImage, 0);
                // The path is resolved against the item set as the cell's BindingContext, so a
                // missing or misspelled property leaves the image empty without an exception.
                backgroundImage.SetBinding(Image.SourceProperty, "FondoRutaAbsoluta");
                header.Children.Add(backgroundImage);

                // EndAndExpand pushes the titles to the bottom of the 110-unit banner, and the
                // 8-unit margin keeps them off the edges.
                var titles = new StackLayout {
                    Margin = new Thickness(8, 8, 8, 8),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetRow(titles, 0);
                Grid.SetColumn(titles, 0);

                var categoryRow = new StackLayout {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                // White micro-size text sits over the image, so how readable it is depends on the
                // bound background.
                var categoryLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White
                };
                categoryLabel.SetBinding(Label.TextProperty, "NombreCategoria");
                categoryRow.Children.Add(categoryLabel);
                titles.Children.Add(categoryRow);

                var programLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White
                };
                programLabel.SetBinding(Label.TextProperty, "NombrePrograma");
                titles.Children.Add(programLabel);

                // The titles are added after backgroundImage, and that order puts them above it.
                header.Children.Add(titles);
                container.Children.Add(header);

                // First benefit
                var benefit1Grid = new Grid { HeightRequest = 25 };
                // The whole row, including its tap area, hides when VisibleBeneficio1 is false.
                benefit1Grid.SetBinding(VisualElement.IsVisibleProperty, "VisibleBeneficio1");
                // Star weights of 65 and 35 split the width in proportion; a 300-unit row gives
                // 195 to the text and 105 to the date and arrow side.
                benefit1Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
                benefit1Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
                var benefit1Tap = new TapGestureRecognizer();
                // The tap's CommandParameter is bound to IDComercio, so the handler can read the
                // item's id from the TappedEventArgs it receives.
                benefit1Tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IDComercio");
                // Tapped is declared with plain EventArgs, so the cast to TappedEventArgs throws
                // if anything raises it with another args type.
                benefit1Tap.Tapped += (sender, e) => root.TapGestureRecognizer_TappedBeneficio1(sender, (TappedEventArgs)e);
                benefit1Grid.GestureRecognizers.Add(benefit1Tap);

                var benefit1Label = new Label {
                    Margin = new Thickness(20, 3, 3, 3),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.End,
                    MaxLines = 2
                };
                benefit1Label.SetBinding(Label.TextProperty, "Beneficio1");
                // The color is read once, when the cell is built, and is not bound, so a later
                // change to the resource does not recolor existing cells.
                benefit1Label.TextColor = GetNormalTextColor();
                benefit1Grid.Children.Add(benefit1Label);

                var benefit1Side = new StackLayout {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                // Only the side panel gets column 1; the benefit label has no SetColumn call and
                // stays in column 0.
                Grid.SetColumn(benefit1Side, 1);

                var benefit1Date = new StackLayout {
                    Padding = new Thickness(3),
                    Orientation = StackOrientation.Vertical
                };
                // Only the "Válido hasta:" block hides here, and the arrow beside it stays
                // visible.
                benefit1Date.SetBinding(VisualElement.IsVisibleProperty, "Beneficio1FechaVisible");
                benefit1Date.Children.Add(new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Text = "Válido hasta:",
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.End
                });
                var benefit1DateLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.End
                };
                benefit1DateLabel.SetBinding(Label.TextProperty, "Beneficio1Fecha");
                benefit1Date.Children.Add(benefit1DateLabel);
                benefit1Side.Children.Add(benefit1Date);

                // The arrow is loaded by file name from the platform's resources, at a fixed 25 by
                // 25.
                benefit1Side.Children.Add(new Image {
                    HeightRequest = 25,
                    HorizontalOptions = LayoutOptions.End,
                    Source = ImageSource.FromFile("arrowRigth"),
                    WidthRequest = 25
                });
                benefit1Grid.Children.Add(benefit1Side);
                container.Children.Add(benefit1Grid);

                // A 1-unit light gray line separates the first benefit from the second.
                container.Children.Add(new BoxView {
                    BackgroundColor = Color.LightGray,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                });

                // Second benefit
                var benefit2Grid = new Grid { HeightRequest = 25 };
                // Same layout as the first row, with its own visibility flag; a hidden row takes
                // up no height in the vertical stack.
                benefit2Grid.SetBinding(VisualElement.IsVisibleProperty, "VisibleBeneficio2");
                benefit2Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
                benefit2Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
                var benefit2Tap = new TapGestureRecognizer();
                benefit2Tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IDComercio");
                // This row calls the second handler, so both rows pass the same IDComercio but
                // reach different code on root.
                benefit2Tap.Tapped += (sender, e) => root.TapGestureRecognizer_TappedBeneficio2(sender, (TappedEventArgs)e);
                benefit2Grid.GestureRecognizers.Add(benefit2Tap);

                // Unlike the first row, this label starts and expands and has margins of 5, so its
                // text aligns to the left.
                var benefit2Label = new Label {
                    Margin = new Thickness(20, 5, 5, 5),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    MaxLines = 2
                };
                benefit2Label.SetBinding(Label.TextProperty, "Beneficio2");
                benefit2Label.TextColor = GetNormalTextColor();
                benefit2Grid.Children.Add(benefit2Label);

                // The 5-unit left margin adds a gap between the label column and the date block.
                var benefit2Side = new StackLayout {
                    Margin = new Thickness(5, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(benefit2Side, 1);

                var benefit2Date = new StackLayout {
                    Padding = new Thickness(3),
                    Orientation = StackOrientation.Vertical
                };
                // The date labels here use VerticalOptions.Start, while the first row uses End, so
                // the two rows align their dates differently.
                benefit2Date.SetBinding(VisualElement.IsVisibleProperty, "Beneficio2FechaVisible");
                benefit2Date.Children.Add(new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Text = "Válido hasta:",
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.Start
                });
                var benefit2DateLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.Start
                };
                benefit2DateLabel.SetBinding(Label.TextProperty, "Beneficio2Fecha");
                benefit2Date.Children.Add(benefit2DateLabel);
                benefit2Side.Children.Add(benefit2Date);

                benefit2Side.Children.Add(new Image {
                    HeightRequest = 25,
                    HorizontalOptions = LayoutOptions.End,
                    Source = ImageSource.FromFile("arrowRigth"),
                    WidthRequest = 25
                });
                benefit2Grid.Children.Add(benefit2Side);
                container.Children.Add(benefit2Grid);

                container.Children.Add(new BoxView {
                    BackgroundColor = Color.LightGray,
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                });

                // The footer label has no gesture recognizer, so tapping it only triggers whatever
                // the enclosing list does for the cell; its color is a fixed RGB value and not a
                // resource.
                container.Children.Add(new Label {
                    Margin = new Thickness(6),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HeightRequest = 25,
                    HorizontalOptions = LayoutOptions.End,
                    Text = "Más beneficios +",
                    TextColor = new Color(0.3607843220233917, 0.3607843220233917, 0.3607843220233917, 1)
                });

                // A 4-unit bar ends the card and sets it apart from the next item.
                container.Children.Add(new BoxView {
                    BackgroundColor = Color.LightGray,
                    HeightRequest = 4,
                    HorizontalOptions = LayoutOptions.Fill
                });

                // The cell is returned only after its whole view tree is built and attached.
                cell.View = container;
                return cell;
            }

            /// <summary>
            /// Looks up the "NormalTextColor" resource, first on root and then on the application,
            /// for the benefit labels.
            /// </summary>
            private Color GetNormalTextColor() {
                object value;
                // The null check lets a root without resources fall through to the application;
                // TryGetValue avoids an exception when the key is missing on root.
                if (root.Resources != null && root.Resources.TryGetValue("NormalTextColor", out value)) {
                    return (Color)value;
                }
                // The ResourceDictionary indexer throws KeyNotFoundException if the application
                // does not define the key either, and both casts throw if the value is not a
                // Color.
                return (Color)Application.Current.Resources["NormalTextColor"];
            }
        }
    }
}
