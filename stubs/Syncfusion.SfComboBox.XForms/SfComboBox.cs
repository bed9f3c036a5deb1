// Stand-in for Syncfusion's SfComboBox (Syncfusion.SfComboBox.XForms): shows the selected item's text above one
// button per item of DataSource (its list always open); tapping an item's button selects it. SelectedItem and
// SelectedValue follow each other through SelectedValuePath, and every change of SelectedItem raises
// SelectionChanged.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    /// <summary>
    /// A choice of one item of <see cref="DataSource"/>.
    /// </summary>
    public class SfComboBox : ContentView
    {
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox),
            propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).OnItemsChanged());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox),
            propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).OnSelectedItemChanged());
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(SfComboBox),
            propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).SelectItemOfValue());
        public static readonly BindableProperty SelectedValuePathProperty = BindableProperty.Create(nameof(SelectedValuePath), typeof(string), typeof(SfComboBox),
            propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).SelectItemOfValue());
        public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfComboBox),
            propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).OnItemsChanged());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfComboBox));
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(double), typeof(SfComboBox), 14d);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfComboBox));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty ShowBorderProperty = BindableProperty.Create(nameof(ShowBorder), typeof(bool), typeof(SfComboBox), true);

        private readonly Label selectedLabel = new Label();
        private readonly StackLayout itemButtons = new StackLayout();

        /// <summary>
        /// Creates an empty combo box.
        /// </summary>
        public SfComboBox()
        {
            Content = new StackLayout { Children = { selectedLabel, itemButtons } };
        }

        /// <summary>
        /// Raised whenever <see cref="SelectedItem"/> changes, by a tap or from code.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// The items to choose from.
        /// </summary>
        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// The chosen item.
        /// </summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// The chosen item's value: its <see cref="SelectedValuePath"/> property, or the item itself.
        /// </summary>
        public object SelectedValue
        {
            get => GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        /// <summary>
        /// The name of the item property that is its value.
        /// </summary>
        public string SelectedValuePath
        {
            get => (string)GetValue(SelectedValuePathProperty);
            set => SetValue(SelectedValuePathProperty, value);
        }

        /// <summary>
        /// The name of the item property that is shown.
        /// </summary>
        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        /// <summary>
        /// The template of an item in the list.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// The text size.
        /// </summary>
        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        /// <summary>
        /// The text font.
        /// </summary>
        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// The text colour.
        /// </summary>
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// Whether a border is drawn.
        /// </summary>
        public bool ShowBorder
        {
            get => (bool)GetValue(ShowBorderProperty);
            set => SetValue(ShowBorderProperty, value);
        }

        private static object PathValue(object item, string path) =>
            item == null || string.IsNullOrEmpty(path) ? item : item.GetType().GetProperty(path)?.GetValue(item);

        private void OnItemsChanged()
        {
            itemButtons.Children.Clear();
            foreach (var item in DataSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var button = new Button { Text = PathValue(item, DisplayMemberPath)?.ToString() };
                button.Clicked += (sender, e) => SelectedItem = item;
                itemButtons.Children.Add(button);
            }

            selectedLabel.Text = PathValue(SelectedItem, DisplayMemberPath)?.ToString();
            SelectItemOfValue();
        }

        private void OnSelectedItemChanged()
        {
            SelectedValue = PathValue(SelectedItem, SelectedValuePath);
            selectedLabel.Text = PathValue(SelectedItem, DisplayMemberPath)?.ToString();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }

        private void SelectItemOfValue()
        {
            // A value with no matching item (or whose items have not arrived yet) leaves the selection as it is.
            if (SelectedValue == null || Equals(PathValue(SelectedItem, SelectedValuePath), SelectedValue))
            {
                return;
            }

            var item = DataSource?.Cast<object>().FirstOrDefault(i => Equals(PathValue(i, SelectedValuePath), SelectedValue));
            if (item != null)
            {
                SelectedItem = item;
            }
        }
    }
}
