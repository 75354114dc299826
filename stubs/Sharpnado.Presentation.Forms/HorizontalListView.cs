// Stand-in for Sharpnado's HorizontalListView (Sharpnado.Presentation.Forms.RenderedViews): a
// Xamarin.Forms CollectionView (ItemsSource, ItemTemplate) keeping the layout settings the app gives
// it; DraggableViewCell is the ViewCell its item template makes.
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.RenderedViews
{
    public enum HorizontalListViewLayout
    {
        Linear,
        Grid
    }

    /// <summary>
    /// Only Start is defined here, while Sharpnado's SnapStyle has more values.
    /// </summary>
    public enum SnapStyle
    {
        Start
    }

    public class HorizontalListView : CollectionView
    {
        /// <summary>
        /// These values are only stored; CollectionView lays the items out its own way and reads
        /// none of them, unlike Sharpnado, whose renderer uses them to size, space and arrange the
        /// cells in a row or grid.
        /// </summary>
        public static readonly BindableProperty ColumnCountProperty =
            BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(HorizontalListView), 0);

        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(HorizontalListView), 0d);

        public static readonly BindableProperty ItemWidthProperty =
            BindableProperty.Create(nameof(ItemWidth), typeof(double), typeof(HorizontalListView), 0d);

        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(HorizontalListView), 0d);

        public static readonly BindableProperty CollectionPaddingProperty =
            BindableProperty.Create(nameof(CollectionPadding), typeof(Thickness), typeof(HorizontalListView), default(Thickness));

        public static readonly BindableProperty ListLayoutProperty =
            BindableProperty.Create(nameof(ListLayout), typeof(HorizontalListViewLayout), typeof(HorizontalListView), HorizontalListViewLayout.Linear);

        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemSpacing
        {
            get { return (double)GetValue(ItemSpacingProperty); }
            set { SetValue(ItemSpacingProperty, value); }
        }

        public Thickness CollectionPadding
        {
            get { return (Thickness)GetValue(CollectionPaddingProperty); }
            set { SetValue(CollectionPaddingProperty, value); }
        }

        public HorizontalListViewLayout ListLayout
        {
            get { return (HorizontalListViewLayout)GetValue(ListLayoutProperty); }
            set { SetValue(ListLayoutProperty, value); }
        }

        public SnapStyle SnapStyle { get; set; }

        public bool EnableDragAndDrop { get; set; }
    }

    public class DraggableViewCell : ViewCell
    {
    }
}
