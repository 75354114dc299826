/*
 * Builds in code the view for one list item, as a Grid whose labels bind by property name to the
 * item's BindingContext. The grid has three rows and two columns: a wrapped description on the
 * left spanning the two upper rows, a date and a points value stacked on the right, and a thin
 * divider along the bottom row.
 */
using NorleTro.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class SummaryPointsPage : ContentPage
    {
        /// <summary>
        /// Each read of this property creates a new DataTemplate, which calls CreatePointItemView
        /// to build a separate grid for every view it produces.
        /// </summary>
        internal static DataTemplate PointItemTemplate => new DataTemplate(CreatePointItemView);

        private static View CreatePointItemView()
        {
            var grid = new Grid
            {
                Margin = new Thickness(10, 2, 10, 2),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Rows 0 and 1 share the remaining height equally, and row 2 is fixed at 2 units for
            // the divider; column 0 takes the leftover width and column 1 sizes to fit the date
            // and points labels.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // One small named size is shared by all three spans so they render at the same size.
            var smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            var typeSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Gray,
                FontSize = smallSize
            };
            typeSpan.SetBinding(Span.TextProperty, "CausalType");

            // A fixed single space keeps the bound type and detail texts apart.
            var separatorSpan = new Span
            {
                Text = " ",
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Gray,
                FontSize = smallSize
            };

            var detailSpan = new Span
            {
                TextColor = Color.Gray,
                FontSize = smallSize
            };
            detailSpan.SetBinding(Span.TextProperty, "Detail");

            var formatted = new FormattedString();
            formatted.Spans.Add(typeSpan);
            formatted.Spans.Add(separatorSpan);
            formatted.Spans.Add(detailSpan);

            var descriptionLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = formatted
            };
            Grid.SetRow(descriptionLabel, 0);
            Grid.SetColumn(descriptionLabel, 0);
            // Spanning both rows lets long description text wrap beside both right-column labels.
            Grid.SetRowSpan(descriptionLabel, 2);
            grid.Children.Add(descriptionLabel);

            // The font family is read from the application's resources by key, so that resource
            // must exist before an item is built.
            var dateLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 13,
                FontFamily = (string)Application.Current.Resources["AvenirLight"],
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.Gray,
                VerticalTextAlignment = TextAlignment.Center
            };
            dateLabel.SetBinding(Label.TextProperty, "RegistrationDateDesc");
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 1);
            grid.Children.Add(dateLabel);

            // The negative top margin pulls the points label up toward the date label above it.
            var pointsLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, -5, 0, 0),
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Start
            };
            // Text color comes from the bound ColorPoints value, so each item can set its own
            // color.
            pointsLabel.SetBinding(Label.TextColorProperty, "ColorPoints");
            pointsLabel.SetBinding(Label.TextProperty, "PointsDesc");
            Grid.SetRow(pointsLabel, 1);
            Grid.SetColumn(pointsLabel, 1);
            grid.Children.Add(pointsLabel);

            var line = new BoxView
            {
                Margin = new Thickness(0, 5, 0, 0),
                BackgroundColor = new Color(0.8, 0.8, 0.8, 1)
            };
            // Row 2 spanning both columns gives a full-width divider under each item.
            Grid.SetRow(line, 2);
            Grid.SetColumn(line, 0);
            Grid.SetColumnSpan(line, 2);
            grid.Children.Add(line);

            return grid;
        }
    }
}
