/*
 * Draws a horizontal row of image dots, one per item in ItemsSource, and marks the dot whose
 * zero-based index equals Position. A change to any bindable property leads to Draw, which clears
 * Children and rebuilds every dot, so no dot state is kept between draws. When ItemsSource is a
 * collection that raises change notifications, the control moves its handler from the old
 * collection to the new one and redraws on each add, remove or reset.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace NorleTro.Helpers
{
    /// <summary>
    /// A row of dots, one per item of ItemsSource: the dot at Position shows SelectedIndicator,
    /// the others UnselectedIndicator (image file names), each IndicatorWidth by IndicatorHeight.
    /// </summary>
    public class CarouselIndicators : StackLayout
    {
        /// <summary>
        /// ItemsSource has its own callback because it must also rewire the collection-change
        /// handler; every other property only redraws.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselIndicators), null, propertyChanged: OnItemsSourceChanged);
        /// <summary>
        /// Position is compared with each dot's index. A value outside 0..count-1 leaves every dot
        /// unselected: with three items, Position 3 draws three UnselectedIndicator dots.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselIndicators), 0, propertyChanged: OnChanged);
        /// <summary>
        /// Height and width default to 6 each until they are set.
        /// </summary>
        public static readonly BindableProperty IndicatorHeightProperty = BindableProperty.Create(nameof(IndicatorHeight), typeof(double), typeof(CarouselIndicators), 6d, propertyChanged: OnChanged);
        public static readonly BindableProperty IndicatorWidthProperty = BindableProperty.Create(nameof(IndicatorWidth), typeof(double), typeof(CarouselIndicators), 6d, propertyChanged: OnChanged);
        public static readonly BindableProperty SelectedIndicatorProperty = BindableProperty.Create(nameof(SelectedIndicator), typeof(string), typeof(CarouselIndicators), null, propertyChanged: OnChanged);
        public static readonly BindableProperty UnselectedIndicatorProperty = BindableProperty.Create(nameof(UnselectedIndicator), typeof(string), typeof(CarouselIndicators), null, propertyChanged: OnChanged);

        public CarouselIndicators()
        {
            // StackLayout stacks vertically by default; horizontal puts the dots side by side.
            Orientation = StackOrientation.Horizontal;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public double IndicatorHeight
        {
            get => (double)GetValue(IndicatorHeightProperty);
            set => SetValue(IndicatorHeightProperty, value);
        }

        public double IndicatorWidth
        {
            get => (double)GetValue(IndicatorWidthProperty);
            set => SetValue(IndicatorWidthProperty, value);
        }

        public string SelectedIndicator
        {
            get => (string)GetValue(SelectedIndicatorProperty);
            set => SetValue(SelectedIndicatorProperty, value);
        }

        public string UnselectedIndicator
        {
            get => (string)GetValue(UnselectedIndicatorProperty);
            set => SetValue(UnselectedIndicatorProperty, value);
        }

        /// <summary>
        /// Follows a collection that raises changes, so items added after binding get their dot.
        /// </summary>
        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var indicators = (CarouselIndicators)bindable;
            // Unhooking the old collection first stops a replaced collection from still triggering
            // redraws of this control.
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= indicators.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += indicators.OnCollectionChanged;
            // Draw also runs when the new value is null, which removes all dots.
            indicators.Draw();
        }

        static void OnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CarouselIndicators)bindable).Draw();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Draw();
        }

        void Draw()
        {
            // Clearing first makes each redraw a full rebuild. With five items and Position 2, dot
            // 2 gets SelectedIndicator and dots 0, 1, 3 and 4 get UnselectedIndicator.
            Children.Clear();
            if (ItemsSource == null)
                return;
            int index = 0;
            // The items themselves are never read; only their count shapes the row.
            foreach (var item in ItemsSource)
            {
                // The post-increment compares the current index with Position and then advances it
                // for the next dot.
                Children.Add(new Image
                {
                    Source = index++ == Position ? SelectedIndicator : UnselectedIndicator,
                    HeightRequest = IndicatorHeight,
                    WidthRequest = IndicatorWidth
                });
            }
        }
    }
}
