// Stand-in for Syncfusion's SfListView (Syncfusion.SfListView.XForms): builds one row view per item of ItemsSource
// from ItemTemplate, rebuilds when the source or its collection changes, and raises ItemTapped. The phone taps a row
// through SendItemTapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// A list of rows, one per item, each built from <see cref="ItemTemplate"/> with the item as binding context.
    /// </summary>
    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfListView),
            propertyChanged: (bindable, oldValue, newValue) => ((SfListView)bindable).OnItemsSourceChanged(oldValue, newValue));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView),
            propertyChanged: (bindable, oldValue, newValue) => ((SfListView)bindable).BuildRows());
        public static readonly BindableProperty AutoFitModeProperty = BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), default(AutoFitMode));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), default(SelectionMode));
        public static readonly BindableProperty SelectionBackgroundColorProperty = BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfListView), Color.Default);

        private readonly StackLayout rows = new StackLayout { Spacing = 0 };
        private List<object> items = new List<object>();

        /// <summary>
        /// Creates an empty list.
        /// </summary>
        public SfListView()
        {
            Content = rows;
        }

        /// <summary>
        /// Raised when a row is tapped, with that row's item.
        /// </summary>
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>
        /// The items shown, an <see cref="IEnumerable"/>; a collection that raises change notices is followed.
        /// </summary>
        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// The template of a row; a <see cref="DataTemplateSelector"/> picks one per item.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// How row heights are found.
        /// </summary>
        public AutoFitMode AutoFitMode
        {
            get => (AutoFitMode)GetValue(AutoFitModeProperty);
            set => SetValue(AutoFitModeProperty, value);
        }

        /// <summary>
        /// How many rows may be selected.
        /// </summary>
        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        /// <summary>
        /// The background of a selected row.
        /// </summary>
        public Color SelectionBackgroundColor
        {
            get => (Color)GetValue(SelectionBackgroundColorProperty);
            set => SetValue(SelectionBackgroundColorProperty, value);
        }

        /// <summary>
        /// Taps row <paramref name="index"/>: raises ItemTapped with its item, unless the list is disabled or hidden.
        /// </summary>
        public void SendItemTapped(int index)
        {
            if (IsEnabled && IsVisible)
            {
                ItemTapped?.Invoke(this, new ItemTappedEventArgs(items[index]));
            }
        }

        private void OnItemsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnCollectionChanged;
            }

            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnCollectionChanged;
            }

            BuildRows();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildRows();

        private void BuildRows()
        {
            // A lazy sequence is read once here, so rows and taps see the same item objects.
            items = (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            rows.Children.Clear();
            foreach (var item in items)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template?.CreateContent();
                var row = content as View ?? (content as ViewCell)?.View;
                if (row != null)
                {
                    row.BindingContext = item;
                    rows.Children.Add(row);
                }
            }
        }
    }
}
