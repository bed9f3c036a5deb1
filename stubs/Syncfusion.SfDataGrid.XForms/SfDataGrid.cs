// Stand-in for Syncfusion's SfDataGrid (Syncfusion.SfDataGrid.XForms): holds its rows' source. Nothing in the
// program shows a data grid, so it draws no rows.
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// A grid of the items of <see cref="ItemsSource"/>.
    /// </summary>
    public class SfDataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid));

        /// <summary>
        /// The rows' items.
        /// </summary>
        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
    }
}
