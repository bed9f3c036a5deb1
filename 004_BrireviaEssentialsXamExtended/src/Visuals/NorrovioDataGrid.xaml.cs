/*
 * A data grid control whose only added state is a DataSource value of any type, held in the
 * Xamarin.Forms bindable property system with a null default and one-way binding.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioDataGrid : NorrovioControl
    {
        public NorrovioDataGrid()
        {
            // Builds the control's visual tree from its compiled XAML.
            InitializeComponent();
        } 

        /// <summary>
        /// Reads and writes go through DataSourceProperty, so bindings, styles and XAML setters all
        /// see the same value.
        /// </summary>
        public Object DataSource
        {
            get
            {
                return GetValue(DataSourceProperty);
            }
            set
            {
                SetValue(DataSourceProperty, value);
            }
        }

        /// <summary>
        /// Identifies the DataSource dependency property.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create("DataSource",
            typeof(Object),
            typeof(NorrovioDataGrid),
            default(Object),
            BindingMode.OneWay);     
    }
}
