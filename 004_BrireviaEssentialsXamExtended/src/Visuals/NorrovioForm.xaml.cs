using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Xam.Extended.Bindables;
using Brirevia.Essentials.Xam.Extended.Interfaces;
using Brirevia.Essentials.Xam.Extended.Rigging;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorrovioForm : ContentView
    {
        /// <summary>
        /// Bindable property indicating the FormDataID for this form.
        /// </summary>
        public static readonly BindableProperty FormDataIDProperty = BindableProperty.Create(nameof(FormDataID),
            typeof(string), typeof(NorrovioForm), null, BindingMode.TwoWay, null, FormDataIDChanged);

        /// <summary>
        /// Bindable property indicating the FormDefinitionID for this form.
        /// </summary>
        public static readonly BindableProperty FormDefinitionIDProperty = BindableProperty.Create(
            nameof(FormDefinitionID), typeof(string), typeof(NorrovioForm), null, BindingMode.TwoWay, null,
            FormDefinitionIDChanged);

        public NorrovioForm()
        {
            InitializeComponent();
        }

        public FormData FormData { get; private set; }

        public string FormDataID
        {
            get => (string) GetValue(FormDataIDProperty);
            set => SetValue(FormDataIDProperty, value);
        }

        public FormDefinition FormDefinition { get; private set; }

        public string FormDefinitionID
        {
            get => (string) GetValue(FormDefinitionIDProperty);
            set => SetValue(FormDefinitionIDProperty, value);
        }

        /// <summary>
        /// True once any wrapped form value reports unsaved changes. False before ForgeAsync has
        /// run or when there are no values. Variables never count toward this.
        /// </summary>
        public bool IsDirty => Values?.Any(a => a.IsDirty) ?? false;

        /// <summary>
        /// True while <see cref="ForgeAsync"/> builds the form.
        /// </summary>
        public bool IsForging { get; private set; }

        /// <summary>
        /// The data set of lookups for this form.
        /// </summary>
        public DataSet LookupDataSet { get; set; }

        /// <summary>
        /// Delegate that will get called when any member of the FormData values collection changes. It is meant to be used to mark that some values are in need of saving.
        /// </summary>
        public CommandDelegate NorrovioFormValueChangedDelegate { get; set; }

        /// <summary>
        /// This is a direct reference to the parent form. This should be null if the form is not a child form.
        /// </summary>
        public NorrovioForm ParentForm { get; private set; }

        /// <summary>
        /// Reference to the Values of the FormData. These are NORROVIOValues that wrap the
        /// FormData's Values.
        /// </summary>
        public ObservableCollection<NorrovioValue> Values { get; private set; }

        /// <summary>
        /// Reference to the Variables of the FormData. These are NORROVIOValues that wrap the
        /// FormData's Variables.
        /// </summary>
        public ObservableCollection<NorrovioValue> Variables { get; private set; }

        /// <summary>
        /// Set up this form with the FormDefinition, the FormData and a DataSet filled with the necessary lookup DataTables.
        /// </summary>
        /// <remarks>Should only ever be called on the UI thread.</remarks>
        public async Task ForgeAsync(FormDefinition formDefinition, FormData formData, DataSet lookupDataSet,
            NorrovioForm parentNorrovioForm = null)
        {
            // Each call replaces every field and rebuilds both collections, so wrappers and dirty
            // state from an earlier call are dropped. A null formData leaves Values and Variables
            // empty but not null. formDefinition must not be null, because its sections are read
            // below.
            FormData = formData;
            FormDefinition = formDefinition;
            LookupDataSet = lookupDataSet;
            ParentForm = parentNorrovioForm;
            Values = new ObservableCollection<NorrovioValue>();
            if (FormData?.Values != null)
                foreach (var value in FormData.Values)
                    Values.Add(new NorrovioValue(value) {NorrovioFormValueChanged = OnNorrovioFormValueChanged});

            Variables = new ObservableCollection<NorrovioValue>();
            if (FormData?.Variables != null)
                foreach (var value in FormData.Variables)
                    Variables.Add(new NorrovioValue(value));

            IsForging = true;
            // Removes the children built by an earlier call so that repeated forging does not
            // stack layouts.
            TheLayoutRoot.Children.Clear();
            if (FormDefinition.SectionDefinitions?.Count > 0)
                foreach (var section in FormDefinition.SectionDefinitions.OrderBy(o => o.DisplayOrder))
                    TheLayoutRoot.Children.Add(ForgeSection(section));
            IsForging = false;
        }

        /// <summary>
        /// Builds the control a definition names, bound two-way to the form value or variable its ValueID names.
        /// Types without a control of their own show their value as text.
        /// </summary>
        private View ForgeControl(ControlDefinitionBase controlDefinition)
        {
            (View View, BindableProperty ValueProperty) control = controlDefinition.ControlType switch
            {
                ControlType.CheckBox => (new CheckBox(), CheckBox.IsCheckedProperty),
                ControlType.ComboBox => (new NorrovioComboBox(), NorrovioComboBox.SelectedValueProperty),
                ControlType.DatePicker => (new NorrovioDatePicker(), NorrovioDatePicker.DateProperty),
                ControlType.Grid => (new NorrovioDataGrid(), NorrovioDataGrid.DataSourceProperty),
                ControlType.Image => (new NorrovioImage(), NorrovioImage.ImageSourceProperty),
                ControlType.ImageCapture => (new NorrovioPhotoCapture(), NorrovioPhotoCapture.ImageSourceProperty),
                ControlType.MultilineTextBox => (new Editor(), Editor.TextProperty),
                ControlType.TextBox => (new Entry { IsPassword = (controlDefinition as TextBoxControlDefinition)?.IsProtected == true }, Entry.TextProperty),
                ControlType.TimePicker => (new NorrovioTimePicker(), NorrovioTimePicker.TimeProperty),
                _ => (new Label(), Label.TextProperty)
            };
            control.View.AutomationId = controlDefinition.ControlID;
            control.View.IsEnabled = controlDefinition.IsEnabled;
            control.View.IsVisible = controlDefinition.IsVisible;
            var value = Values.Concat(Variables).FirstOrDefault(f => f.ObservableValue.ID == controlDefinition.ValueID);
            if (value != null)
                control.View.SetBinding(control.ValueProperty, new Binding(nameof(ObservableValue.Value), BindingMode.TwoWay, source: value.ObservableValue));
            return control.View;
        }

        /// <summary>
        /// Builds a section holding the controls of its definition, in display order, each after its label when
        /// the label is visible.
        /// </summary>
        private NorrovioSection ForgeSection(SectionDefinition sectionDefinition)
        {
            var norrovioSection = new NorrovioSection
            {
                IsCollapsable = sectionDefinition.IsCollapsible,
                IsEnabled = sectionDefinition.IsEnabled,
                IsExpanded = !sectionDefinition.IsInitiallyCollapsed,
                IsVisible = sectionDefinition.IsVisible,
                Margin = new Thickness(sectionDefinition.LeftMargin, sectionDefinition.TopMargin, sectionDefinition.RightMargin, sectionDefinition.BottomMargin),
                SectionDefinition = sectionDefinition,
                Title = sectionDefinition.Title
            };
            if (sectionDefinition.ControlDefinitions != null)
                foreach (var controlDefinition in sectionDefinition.ControlDefinitions.OrderBy(o => o.DisplayOrder))
                {
                    if (controlDefinition.IsLabelVisible)
                        norrovioSection.Controls.Add(new Label { Text = controlDefinition.Label, IsVisible = controlDefinition.IsVisible });
                    norrovioSection.Controls.Add(ForgeControl(controlDefinition));
                }

            return norrovioSection;
        }

        public Task<DataTable> GetLookupDataTable(string dataTableName)
        {
            // Yields null when no lookup set has been supplied or it holds no table by that name.
            return Task.FromResult(LookupDataSet?.Tables[dataTableName]);
        }

        private static void FormDataIDChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is NorrovioForm norrovioForm && newValue is string formDataID)
            {
            }
        }

        private static void FormDefinitionIDChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is NorrovioForm norrovioForm && newValue is string formDefinitionID)
            {
            }
        }

        /// <summary>
        /// Bindings on IsDirty are told to re-read it before the external delegate runs. The
        /// delegate is skipped when unset.
        /// </summary>
        private void OnNorrovioFormValueChanged(NorrovioValue norrovioValue)
        {
            OnPropertyChanged(nameof(IsDirty));
            NorrovioFormValueChangedDelegate?.Invoke();
        }
    }
}
