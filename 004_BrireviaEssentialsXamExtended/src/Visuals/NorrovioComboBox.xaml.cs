/*
 * Exposes a combo box's items, two member-path strings and a selected value as Xamarin.Forms
 * bindable properties, so XAML bindings and styles can set them. The constructor loads the
 * control's compiled XAML layout. No change or validation callbacks are registered, so setting any
 * of these properties only stores the value.
 */
using System.Collections.Generic;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioComboBox : NorrovioControl
    {
        public NorrovioComboBox()
        {
            // Builds the XAML-defined child elements, which must exist before anything refers to
            // them.
            InitializeComponent();
        }

        /// <summary>
        /// Because the property is typed IEnumerable&lt;object&gt;, a List&lt;string&gt; fits
        /// through covariance but a List&lt;int&gt; does not, since covariance excludes value
        /// types.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty DataSourceProperty
            = Xamarin.Forms.BindableProperty.Create(nameof(DataSource), typeof(IEnumerable<object>), typeof(NorrovioComboBox),
                                                    default(IEnumerable<object>));
        public IEnumerable<object> DataSource
        {
            get { return (IEnumerable<object>) GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
        /// <summary>
        /// Defaults to null, like the other three properties here.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty DisplayMemberPathProperty
            = Xamarin.Forms.BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(NorrovioComboBox),
                                                    default(string));
        public string DisplayMemberPath
        {
            get { return (string) GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }
        public static readonly Xamarin.Forms.BindableProperty SelectedValuePathProperty
            = Xamarin.Forms.BindableProperty.Create(nameof(SelectedValuePath), typeof(string), typeof(NorrovioComboBox),
                                                    default(string));
        public string SelectedValuePath
        {
            get { return (string) GetValue(SelectedValuePathProperty); }
            set { SetValue(SelectedValuePathProperty, value); }
        }
        public static readonly Xamarin.Forms.BindableProperty SelectedValueProperty
            = Xamarin.Forms.BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(NorrovioComboBox),
                                                    default(object));
        public object SelectedValue
        {
            // The getter returns the stored object uncast, so callers must check its runtime type
            // themselves.
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }
    }
}
