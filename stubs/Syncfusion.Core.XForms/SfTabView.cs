// Stand-in for Syncfusion's SfTabView (Syncfusion.SfTabView.XForms; here in Syncfusion.Core.XForms): holds tab items
// and shows only the selected one; every item stays in the element tree.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// A set of tabs showing the item at <see cref="SelectedIndex"/>.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0,
            propertyChanged: (bindable, oldValue, newValue) => ((SfTabView)bindable).ShowSelected());

        private readonly StackLayout itemsLayout = new StackLayout { Spacing = 0 };

        /// <summary>
        /// Creates an empty tab view.
        /// </summary>
        public SfTabView()
        {
            Content = itemsLayout;
            Items.CollectionChanged += (sender, e) =>
            {
                itemsLayout.Children.Clear();
                foreach (var item in Items)
                {
                    itemsLayout.Children.Add(item);
                }

                ShowSelected();
            };
        }

        /// <summary>
        /// The tabs, in order.
        /// </summary>
        public ObservableCollection<SfTabItem> Items { get; } = new ObservableCollection<SfTabItem>();

        /// <summary>
        /// The position of the tab shown.
        /// </summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        private void ShowSelected()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].IsVisible = i == SelectedIndex;
            }
        }
    }
}
