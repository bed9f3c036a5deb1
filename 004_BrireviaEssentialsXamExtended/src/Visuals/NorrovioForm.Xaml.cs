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

        private readonly IAnywhereDataService anyDataService;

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

            // Removes the children built by an earlier call so that repeated forging does not
            // stack layouts.
            TheLayoutRoot.Children.Clear();
            if (FormDefinition.SectionDefinitions?.Count > 0)
                foreach (var section in FormDefinition.SectionDefinitions)
                    continue;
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
