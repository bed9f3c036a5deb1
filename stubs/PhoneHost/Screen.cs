// Stand-in for what a phone's screen shows: it reads the shown elements of a page as text lines, with each element's
// x:Name (Xamarin.Forms' XAML loader and XamlC copy it into StyleId) or AutomationId; a list's rows are named
// List[index], and List[index]/Name names an element inside a row; Name[n] names the n-th of several shown elements.
// It makes the rows of item lists as the platform's renderer would.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace PhoneHost
{
    /// <summary>
    /// The shown elements of a page.
    /// </summary>
    internal sealed class Screen
    {
        /// <summary>
        /// Reads <paramref name="page"/> and everything shown on it.
        /// </summary>
        public Screen(Page page) => Walk(page, 0);

        /// <summary>
        /// The shown elements, top to bottom.
        /// </summary>
        public List<Item> Items { get; } = new List<Item>();

        /// <summary>
        /// Returns the first shown element named <paramref name="target"/>, or else the first whose text it is; a target
        /// NAME[N] that names no shown element is the N-th (from 0) shown element named or showing NAME; a target
        /// ROW/NAME looks for NAME among what is shown inside the element ROW (such as List[1] or Card[1]).
        /// </summary>
        public Element Find(string target) => Find(Items, target);

        private static Element Find(List<Item> items, string target)
        {
            var found = (items.FirstOrDefault(i => i.Name == target)
                         ?? items.FirstOrDefault(i => string.Equals(i.Name, target, System.StringComparison.OrdinalIgnoreCase))
                         ?? items.FirstOrDefault(i => string.Equals(i.Text, target, System.StringComparison.OrdinalIgnoreCase))
                         ?? (Nth(items, target) is var nth && nth >= 0 ? items[nth] : null))?.Element;
            var slash = target.IndexOf('/');
            var row = slash > 0 && found == null ? items.FindIndex(i => string.Equals(i.Name, target.Substring(0, slash), System.StringComparison.OrdinalIgnoreCase)) : -1;
            if (row < 0 && slash > 0 && found == null)
                row = Nth(items, target.Substring(0, slash));
            return row < 0 ? found : Find(items.Skip(row + 1).TakeWhile(i => i.Depth > items[row].Depth).ToList(), target.Substring(slash + 1));
        }

        /// <summary>
        /// Returns the index of the N-th (from 0) element named or showing NAME, for a target NAME[N], or else -1.
        /// </summary>
        private static int Nth(List<Item> items, string target)
        {
            var match = Regex.Match(target, @"^(.+)\[(\d+)\]$");
            return match.Success
                ? items.Select((item, index) => (item, index))
                    .Where(x => string.Equals(x.item.Name, match.Groups[1].Value, System.StringComparison.OrdinalIgnoreCase)
                                || string.Equals(x.item.Text, match.Groups[1].Value, System.StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.index).Skip(int.Parse(match.Groups[2].Value)).DefaultIfEmpty(-1).First()
                : -1;
        }

        /// <inheritdoc />
        public override string ToString() => string.Join("\n", Items.Select(i => i.ToString()));

        /// <summary>
        /// Returns the items of <paramref name="element"/> when it is a list (it has an ItemsSource), or else null.
        /// </summary>
        public static List<object> ItemsOf(Element element) =>
            (element.GetType().GetProperty("ItemsSource")?.GetValue(element) as IEnumerable)?.Cast<object>().ToList();

        private void Walk(Element element, int depth, List<object> listItems = null, string listName = null)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is ItemsView list)
                MakeRows(list);

            var row = listItems?.IndexOf(element.BindingContext) ?? -1;
            var item = new Item(element, row >= 0 ? $"{listName ?? "Row"}[{row}]" : element.StyleId ?? element.AutomationId, TextOf(element), depth);
            var shown = item.Name != null || item.Text != null || IsTappable(element);
            if (shown)
                Items.Add(item);

            var items = ItemsOf(element);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, shown ? depth + 1 : depth, items ?? (row >= 0 ? null : listItems), items != null ? item.Name : listName);
        }

        /// <summary>
        /// Makes one view per item from the list's template, as the platform's renderer does for a CollectionView.
        /// </summary>
        private static void MakeRows(ItemsView list)
        {
            var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var rows = ((IElementController)list).LogicalChildren.ToList();
            if (rows.Count == items.Count && rows.Select(r => r.BindingContext).SequenceEqual(items))
                return;
            foreach (var row in rows)
                list.RemoveLogicalChild(row);
            foreach (var data in items)
            {
                var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(data, list) : list.ItemTemplate;
                var row = template?.CreateContent() as View ?? new Label { Text = data?.ToString() };
                row.BindingContext = data;
                list.AddLogicalChild(row);
            }
        }

        private static bool IsTappable(Element element) =>
            element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.Text ?? label.FormattedText?.ToString() ?? "";
                case Entry entry when entry.IsPassword:
                    return new string('*', entry.Text?.Length ?? 0);
                case InputView input:
                    return string.IsNullOrEmpty(input.Text) && input.Placeholder != null ? $"({input.Placeholder})" : input.Text ?? "";
                case Switch toggle:
                    return toggle.IsToggled ? "on" : "off";
                case CheckBox box:
                    return box.IsChecked ? "[x]" : "[ ]";
                case Picker picker:
                    return picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : $"({picker.Title})";
            }
            var type = element.GetType();
            if (type.GetProperty("IsChecked")?.GetValue(element) is bool isChecked)
                return isChecked ? "[x]" : "[ ]";
            return type.GetProperty("Text", typeof(string))?.GetValue(element) as string;
        }

        /// <summary>
        /// One shown element.
        /// </summary>
        internal sealed class Item
        {
            public Item(Element element, string name, string text, int depth)
            {
                Element = element;
                Name = name;
                Text = text;
                Depth = depth;
            }

            public Element Element { get; }

            public string Name { get; }

            public string Text { get; }

            public int Depth { get; }

            public override string ToString() =>
                new string(' ', 2 * Depth + 2) + Element.GetType().Name
                + (Name != null ? " " + Name : "")
                + (Text != null ? ": \"" + Text + "\"" : "")
                + (IsTappable(Element) ? " (tap)" : "")
                + (Element is VisualElement visual && !visual.IsEnabled ? " (disabled)" : "");
        }
    }
}
