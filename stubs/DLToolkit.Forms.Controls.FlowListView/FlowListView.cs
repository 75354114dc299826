// Stand-in for DLToolkit's FlowListView (DLToolkit.Forms.Controls): a ListView whose rows hold
// FlowColumnCount items of FlowItemsSource side by side, each shown through FlowColumnTemplate with
// the item as its BindingContext. The platform stand-in taps an item through FlowPerformTap.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null, propertyChanged: OnFlowItemsSourceChanged);

        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1, propertyChanged: OnRowsChanged);

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null, propertyChanged: OnRowsChanged);

        public static readonly BindableProperty FlowItemTappedCommandProperty =
            BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView), null);

        public static readonly BindableProperty FlowLastTappedItemProperty =
            BindableProperty.Create(nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView), null, BindingMode.TwoWay);

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() => new RowCell(this));
        }

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public IList FlowItemsSource
        {
            get { return (IList)GetValue(FlowItemsSourceProperty); }
            set { SetValue(FlowItemsSourceProperty, value); }
        }

        public int FlowColumnCount
        {
            get { return (int)GetValue(FlowColumnCountProperty); }
            set { SetValue(FlowColumnCountProperty, value); }
        }

        public DataTemplate FlowColumnTemplate
        {
            get { return (DataTemplate)GetValue(FlowColumnTemplateProperty); }
            set { SetValue(FlowColumnTemplateProperty, value); }
        }

        public ICommand FlowItemTappedCommand
        {
            get { return (ICommand)GetValue(FlowItemTappedCommandProperty); }
            set { SetValue(FlowItemTappedCommandProperty, value); }
        }

        public object FlowLastTappedItem
        {
            get { return GetValue(FlowLastTappedItemProperty); }
            set { SetValue(FlowLastTappedItemProperty, value); }
        }

        /// <summary>
        /// A tap on an item: it becomes FlowLastTappedItem, then FlowItemTapped is raised and
        /// FlowItemTappedCommand runs with the item.
        /// </summary>
        public void FlowPerformTap(object sender, object item)
        {
            FlowLastTappedItem = item;
            FlowItemTapped?.Invoke(sender, new ItemTappedEventArgs(null, item, FlowItemsSource?.IndexOf(item) ?? -1));
            var command = FlowItemTappedCommand;
            if (command != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }

        static void OnFlowItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= list.OnFlowItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += list.OnFlowItemsChanged;
            }
            list.BuildRows();
        }

        static void OnRowsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((FlowListView)bindable).BuildRows();
        }

        void OnFlowItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            BuildRows();
        }

        void BuildRows()
        {
            var rows = new List<List<object>>();
            var items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            int columns = Math.Max(1, FlowColumnCount);
            for (int i = 0; i < items.Count; i += columns)
            {
                rows.Add(items.Skip(i).Take(columns).ToList());
            }
            ItemsSource = rows;
        }

        /// <summary>
        /// A row: a Grid of FlowColumnCount columns, one view per item of the row.
        /// </summary>
        class RowCell : ViewCell
        {
            readonly FlowListView _list;

            public RowCell(FlowListView list)
            {
                _list = list;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var grid = new Grid { ColumnSpacing = 0 };
                for (int i = 0; i < Math.Max(1, _list.FlowColumnCount); i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                }
                var row = BindingContext as List<object>;
                for (int i = 0; row != null && _list.FlowColumnTemplate != null && i < row.Count; i++)
                {
                    var template = _list.FlowColumnTemplate;
                    if (template is DataTemplateSelector selector)
                    {
                        template = selector.SelectTemplate(row[i], _list);
                    }
                    var content = template.CreateContent();
                    var view = content as View ?? ((ViewCell)content).View;
                    view.BindingContext = row[i];
                    grid.Children.Add(view, i, 0);
                }
                View = grid;
            }
        }
    }

    /// <summary>
    /// This stub's subclass is empty, while the library's FlowObservableCollection adds batch
    /// changes such as AddRange.
    /// </summary>
    public class FlowObservableCollection<T> : ObservableCollection<T>
    {
    }
}
