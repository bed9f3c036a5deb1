#region

using System.Collections.Generic;
using System.Linq;
using Brirevia.Essentials.Xam.Extended.Rigging;
using Syncfusion.XForms.Expander;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>Represents an NORROVIO Section.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty(nameof(Controls))]
    public partial class NorrovioSection : ContentView
    {
        /// <summary>The is collapsable property</summary>
        public static readonly BindableProperty IsCollapsableProperty = BindableProperty.Create("IsCollapsable",
            typeof (bool), typeof (NorrovioSection), true, BindingMode.OneWay);

        /// <summary>The is expanded property</summary>
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create("IsExpanded",
            typeof (bool), typeof (NorrovioSection), true, BindingMode.OneWay);

        /// <summary>The is header visible property</summary>
        public static readonly BindableProperty IsHeaderVisibleProperty = BindableProperty.Create("IsHeaderVisible",
            typeof (bool), typeof (NorrovioSection), true, BindingMode.OneWay);

        /// <summary>The layout configuration property</summary>
        public static readonly BindableProperty LayoutConfigurationProperty =
            BindableProperty.Create(nameof(LayoutConfiguration), typeof (NorrovioLayoutConfiguration), typeof (NorrovioSection),
                new NorrovioLayoutConfiguration(),
                propertyChanged:
                (bindable, oldvalue, newvalue) => { ((NorrovioSection) bindable).InvalidateLayout(); });


        #region Fields

        /// <summary>The section definition property</summary>
        public static readonly BindableProperty SectionDefinitionProperty = BindableProperty.Create(
            nameof(SectionDefinition), typeof (Brirevia.Essentials.Xam.Extended.Bindables.SectionDefinition),
            typeof (NorrovioSection),
            defaultBindingMode:
            BindingMode.OneWay);


        /// <summary>Bindable Title</summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof (string),
            typeof (NorrovioSection), defaultBindingMode:
            BindingMode.OneWay);

        /// <summary>
        /// Guards the one-time move of Controls into the section layout.
        /// </summary>
        private bool hasAddedExpander;

        #endregion

        #region CONSTRUCTOR

        /// <summary>Initializes a new instance of the <see cref="NorrovioSection" /> class.</summary>
        public NorrovioSection()
        {
            InitializeComponent();
        }

        #endregion

        #region PROPERTIES

        /// <summary>A collection of all View items to be added to the section.</summary>
        public List<View> Controls { get; } = new List<View>();

        /// <summary>Gets or sets a value indicating whether this instance is collapsable.</summary>
        /// <value><c>true</c> if this instance is collapsable; otherwise, <c>false</c>.</value>
        public bool IsCollapsable
        {
            get => (bool) GetValue(IsCollapsableProperty);
            set => SetValue(IsCollapsableProperty, value);
        }

        /// <summary>Gets or sets a value indicating whether this instance is expanded.</summary>
        /// <value><c>true</c> if this instance is expanded; otherwise, <c>false</c>.</value>
        public bool IsExpanded
        {
            get => (bool) GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>Gets or sets a value indicating whether this instance is header visible.</summary>
        /// <value><c>true</c> if this instance is header visible; otherwise, <c>false</c>.</value>
        public bool IsHeaderVisible
        {
            get => (bool) GetValue(IsHeaderVisibleProperty);
            set => SetValue(IsHeaderVisibleProperty, value);
        }

        /// <summary>
        ///     Gets or sets the layout configuration.
        ///     Pass along to all child NORROVIOSection controls added.
        /// </summary>
        /// <value>The layout configuration.</value>
        public NorrovioLayoutConfiguration LayoutConfiguration
        {
            get => (NorrovioLayoutConfiguration) GetValue(LayoutConfigurationProperty);
            set => SetValue(LayoutConfigurationProperty, value);
        }

        /// <summary>Gets or sets the section definition.</summary>
        /// <value>The section definition.</value>
        public Brirevia.Essentials.Xam.Extended.Bindables.SectionDefinition SectionDefinition
        {
            get => (Brirevia.Essentials.Xam.Extended.Bindables.SectionDefinition) GetValue(SectionDefinitionProperty);
            set => SetValue(SectionDefinitionProperty, value);
        }

        /// <summary>Bindable Title</summary>
        /// <value>
        ///     The title.
        /// </value>
        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        #endregion

        #region FUNCTIONS

        #region PUBLIC FUNCTIONS

        /// <inheritdoc />
        protected override void OnParentSet()
        {
            // Only add expander if its parent has been set
            if (!hasAddedExpander)
            {
                // Set before adding so that a later parent change, including removal with a null
                // parent, never adds the same children twice. Views put into Controls after the
                // first parent set are never shown.
                hasAddedExpander = true;
                AddExpander();
            }

            // The base call comes after the children are in place, so they are present when the
            // parent change is handled.
            base.OnParentSet();
        }

        #endregion

        #region PRIVATE FUNCTIONS

        private void AddExpander()
        {
            // An empty Controls list leaves the section layout empty.
            if (Controls?.Count() > 0)
            {
                // Relies on the XAML shape: the ContentView's own Content is the SfExpander, whose
                // Content is the NorrovioSectionLayout. Reordering the XAML makes these casts throw.
                var layout = (NorrovioSectionLayout) ((SfExpander) Content).Content;
                foreach (View control in Controls)
                {
                    if (control is NorrovioSection section)
                    {
                        // Set before the Add below so that a nested section already holds this
                        // configuration when its own OnParentSet adds its children.
                        section.LayoutConfiguration = LayoutConfiguration;
                    }

                    // Adding sets the control's parent, so a nested NorrovioSection fills its own
                    // layout here, depth-first.
                    layout.Children.Add(control);
                }
            }
        }

        #endregion

        #endregion
    }
}
