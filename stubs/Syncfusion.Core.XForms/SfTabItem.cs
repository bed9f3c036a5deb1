// Stand-in for Syncfusion's SfTabItem (Syncfusion.SfTabView.XForms; here in Syncfusion.Core.XForms): one tab, its
// header text and its content.
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// One tab of an <see cref="SfTabView"/>; its Content is the tab's body.
    /// </summary>
    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(SfTabItem));

        /// <summary>
        /// The tab's title.
        /// </summary>
        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }
    }
}
