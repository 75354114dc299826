/*
 * Builds one row of a points summary list in code and returns it as a Grid. The description sits
 * on the left, with the registration date above the points value on the right. All text and the
 * points color come from bindings on the property names CausalType, Detail, RegistrationDateDesc,
 * ColorPoints and PointsDesc. These bindings resolve against whatever BindingContext the returned
 * grid inherits.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace NorleTro.Views {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\SummaryPointsPage.xaml")]
    public partial class SummaryPointsPage : global::Xamarin.Forms.ContentPage {

        private sealed partial class fz {

            /// <summary>
            /// Each call builds a fresh Grid with its own labels and spans, so no views are shared
            /// between rows.
            /// </summary>
            internal object LoadDataTemplate() {
                var grid = new Grid {
                    Margin = new Thickness(10, 2, 10, 2),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The two star rows split the content height equally between the date and the
                // points.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // No child is placed in this fixed third row, so it only adds a 2-unit gap at the
                // bottom of the row.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The Auto column takes the width of the wider of the date and points labels, and
                // the Star column gives the description the rest, where it wraps.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // The size is resolved once and reused by all three spans so they match.
                var smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Span));

                var causalTypeSpan = new Span {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = smallSize,
                    TextColor = Color.Gray
                };
                causalTypeSpan.SetBinding(Span.TextProperty, "CausalType");

                // The literal space keeps the bound type and detail texts from running together.
                var separatorSpan = new Span {
                    Text = " ",
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Gray,
                    FontSize = smallSize
                };

                var detailSpan = new Span {
                    TextColor = Color.Gray,
                    FontSize = smallSize
                };
                detailSpan.SetBinding(Span.TextProperty, "Detail");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(causalTypeSpan);
                formattedText.Spans.Add(separatorSpan);
                formattedText.Spans.Add(detailSpan);

                var descriptionLabel = new Label {
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                    FormattedText = formattedText
                };
                Grid.SetRow(descriptionLabel, 0);
                Grid.SetColumn(descriptionLabel, 0);
                // Spanning both rows lets the description take the full height next to the stacked
                // date and points.
                Grid.SetRowSpan(descriptionLabel, 2);
                grid.Children.Add(descriptionLabel);

                // The AvenirLight key must exist in the application resources when this runs, or
                // the lookup throws.
                var dateLabel = new Label {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 13,
                    FontFamily = (string)Application.Current.Resources["AvenirLight"],
                    HorizontalTextAlignment = TextAlignment.End,
                    TextColor = Color.Gray,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(dateLabel, 0);
                Grid.SetColumn(dateLabel, 1);
                dateLabel.SetBinding(Label.TextProperty, "RegistrationDateDesc");
                grid.Children.Add(dateLabel);

                // The -5 top margin pulls the points up toward the date above it.
                var pointsLabel = new Label {
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, -5, 0, 0),
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = 16,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(pointsLabel, 1);
                Grid.SetColumn(pointsLabel, 1);
                // Unlike the fixed gray labels, the points color comes from the bound item.
                pointsLabel.SetBinding(Label.TextColorProperty, "ColorPoints");
                pointsLabel.SetBinding(Label.TextProperty, "PointsDesc");
                grid.Children.Add(pointsLabel);

                return grid;
            }
        }
    }
}
