// Stand-in for Syncfusion's SfDataGrid (Syncfusion.SfDataGrid.XForms): shows one row per item of its rows' source, the
// item's public properties as "Name: value" cells, as the real grid does with the columns it makes for them.
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// A grid of the items of <see cref="ItemsSource"/>.
    /// </summary>
    public class SfDataGrid : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid),
            propertyChanged: (bindable, oldValue, newValue) => ((SfDataGrid)bindable).ShowRows());

        /// <summary>
        /// The rows' items.
        /// </summary>
        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        private void ShowRows()
        {
            var rows = new StackLayout();
            foreach (var item in (ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                rows.Children.Add(new Label { BindingContext = item, Text = string.Join(" | ", item.GetType().GetProperties().Select(p => $"{p.Name}: {p.GetValue(item)}")) });
            }

            Content = rows;
        }
    }
}
