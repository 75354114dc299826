/*
 * Builds the visual pieces for activity rows on the mission activity page: a set of preconfigured
 * layout holder fields and a factory for the list item template. The template lambda runs once per
 * cell the list creates. Each run builds a new AbsoluteLayout with a round icon frame at the left
 * and a description label beside it. Both are bound to properties of the row's BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class MissionActivityPage : ContentPage
    {
        #region Grid_Holders
        /// <summary>
        /// Zero spacing and padding let children placed in this grid sit edge to edge.
        /// </summary>
        Grid _defaultGrid = new Grid()
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = 0
        };

        Image _imageButtonSpeechSMS = new Image()
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        StackLayout _stackActivitiesMy = new StackLayout()
        {
            BackgroundColor = Color.Transparent,
            Padding = new Thickness(15, 20, 15, 0),
            VerticalOptions = LayoutOptions.FillAndExpand,
        };

        /// <summary>
        /// The 10-unit horizontal margin gives the 15x15 arrow image 10 units of space on its left
        /// and right.
        /// </summary>
        Image _imageClickArrow = new Image()
        {
            Source = ImageSource.FromFile("ic_right_arrow.png"),
            Margin = new Thickness(10, 0),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 15,
            HeightRequest = 15,
        };

        StackLayout _stackMission = new StackLayout()
        {
            Padding = 15,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Orientation = StackOrientation.Horizontal,
            BackgroundColor = Color.Transparent,
            Spacing = 20,
            Margin = 0
        };

        StackLayout _stackUserMission = new StackLayout()
        {
            Padding = new Thickness(15, 5),
            IsVisible = true
        };

        /// <summary>
        /// Same as the default grid, plus a 1-unit top and bottom margin.
        /// </summary>
        Grid _defaultGridActivity = new Grid()
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = 0,
            Margin = new Thickness(0, 1)
        };

        Grid _gridOptions = new Grid()
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = 0
        };

        StackLayout _featuredImageContainer = new StackLayout()
        {
            BackgroundColor = Color.White,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = 0,
        };

        StackLayout _stackActivities = new StackLayout
        {
            BackgroundColor = Color.Transparent,
            Padding = new Thickness(15, 10, 15, 5),
            VerticalOptions = LayoutOptions.FillAndExpand,
        };

        StackLayout _stackActivity = new StackLayout()
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Orientation = StackOrientation.Horizontal,
            BackgroundColor = Color.FromHex("#FFF"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 20,
            Margin = 0
        };
        #endregion

        /// <summary>
        /// The returned DataTemplate holds a factory, not a view, so each cell gets its own layout,
        /// icon and label instead of sharing one instance.
        /// </summary>
        DataTemplate CreateActivityItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new AbsoluteLayout
                {
                    Margin = new Thickness(15, 5)
                };

                // Android takes the font as a file path with a "#" suffix, while iOS takes a
                // family name. On any other platform FontFamily is null.
                var iconSource = new FontImageSource
                {
                    FontFamily = Device.RuntimePlatform == Device.iOS
                        ? "Cyrivikicon"
                        : Device.RuntimePlatform == Device.Android ? "Cyrivikicons.ttf#" : null,
                    Glyph = "\uE99B",
                    Size = 20,
                    Color = (Color)FindResource("ColorQRBarCode")
                };

                var iconImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Source = iconSource
                };

                // With a 30x30 size request, a CornerRadius of 15 (half the size) draws the frame
                // as a circle.
                var iconFrame = new Frame
                {
                    Padding = new Thickness(0),
                    BackgroundColor = (Color)FindResource("PrimaryColor"),
                    CornerRadius = 15,
                    HasShadow = false,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Content = iconImage
                };
                // The binding path is a string, so it is resolved only at runtime. If the item has
                // no VisibleMicrofono property, IsVisible keeps its default of true.
                iconFrame.SetBinding(VisualElement.IsVisibleProperty, "VisibleMicrofono");
                // With flags None, all four bound values are device units, so the icon gets a
                // fixed 50x50 box in the top-left corner.
                AbsoluteLayout.SetLayoutBounds(iconFrame, new Rectangle(0, 0, 50, 50));
                AbsoluteLayout.SetLayoutFlags(iconFrame, AbsoluteLayoutFlags.None);
                layout.Children.Add(iconFrame);

                var descriptionLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    MaxLines = 2,
                    Style = (Style)FindResource("SmallBold"),
                    TextColor = (Color)FindResource("TextColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Descripcion");
                // X and Y stay absolute (51 and 1), just past the icon's 50-unit box, while width
                // and height are proportional. For a 300-unit-wide layout the label is 0.89 × 300
                // = 267 units wide and as tall as the layout.
                AbsoluteLayout.SetLayoutBounds(descriptionLabel, new Rectangle(51, 1, 0.89, 1));
                AbsoluteLayout.SetLayoutFlags(descriptionLabel, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.HeightProportional);
                layout.Children.Add(descriptionLabel);

                // The layout is wrapped in a ViewCell, the cell type a ListView template needs to
                // show custom content.
                return new ViewCell
                {
                    View = layout
                };
            });
        }
    }
}
