using System;
using System.Collections.ObjectModel;
using System.Linq;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Xam.Extended.Bindables;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Essentials.Xam.Rigging;
using PhoneHost;
using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Extended.Example
{
    /// <summary>
    /// An example of the library's form, controls and dialogs: it starts the phone stand-in with one page holding a form
    /// forged with a control of each type, a label that shows whether the form is dirty and a button that asks for a
    /// signature, then hands the phone to the user's keyboard.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using (var phone = new Phone())
            {
                phone.Start(() => new Application { MainPage = CreatePage() });
                phone.Run(Console.In, Console.Out);
            }
        }

        private static ContentPage CreatePage()
        {
            var form = new NorrovioForm();
            var dirtyLabel = new Label { AutomationId = "DirtyLabel", Text = "IsDirty: False" };
            var signatureButton = new Button { AutomationId = "SignatureButton", Text = "Sign" };
            var signatureLabel = new Label { AutomationId = "SignatureLabel", Text = "Signature: none yet" };

            // The host gives the combo box its items as soon as the form has forged it.
            form.DescendantAdded += (sender, e) =>
            {
                if (e.Element is NorrovioComboBox comboBox)
                {
                    comboBox.DataSource = new[] { new { Code = "BATH", Name = "Bathing" }, new { Code = "MEAL", Name = "Meals" }, new { Code = "WALK", Name = "Walking" } };
                    comboBox.DisplayMemberPath = "Name";
                    comboBox.SelectedValuePath = "Code";
                }
            };
            form.NorrovioFormValueChangedDelegate = () =>
                dirtyLabel.Text = $"IsDirty: {form.IsDirty} (changed: {string.Join(", ", form.Values.Where(v => v.IsDirty).Select(v => $"{v.ObservableValue.ID} = {v.ObservableValue.Value}"))})";
            form.ForgeAsync(Definition(), Data(), null);

            signatureButton.Clicked += async (sender, e) =>
            {
                var response = await NorrovioSignatureDialogBox.ShowAsync();
                signatureLabel.Text = $"Signature: {response.Status}, " +
                                      (response.Value == null ? "no image" : $"an image of {Convert.FromBase64String(XamarinUtils.ToBase64String(response.Value)).Length} bytes");
            };
            return new ContentPage { Title = "Library 004 example", Content = new StackLayout { Children = { form, dirtyLabel, signatureButton, signatureLabel } } };
        }

        /// <summary>
        /// A visit section with the text, multiline text, date, time, combo box and check box controls, a tasks section
        /// with the grid, and a photo section whose photo capture and image show the same value.
        /// </summary>
        private static FormDefinition Definition() => new FormDefinition
        {
            SectionDefinitions = new ObservableCollection<SectionDefinition>
            {
                Section("Visit", 1, Control("NameEntry", ControlType.TextBox, "name", "Client"), Control("NotesEditor", ControlType.MultilineTextBox, "notes", "Notes"),
                    Control("VisitDatePicker", ControlType.DatePicker, "date", "Date"), Control("VisitTimePicker", ControlType.TimePicker, "time", "Time"),
                    Control("ServiceComboBox", ControlType.ComboBox, "service", "Service"), Control("AgreedBox", ControlType.CheckBox, "agreed", "Client agrees")),
                Section("Tasks", 2, Control("TasksGrid", ControlType.Grid, "tasks", "Tasks")),
                Section("Photo", 3, Control("PhotoCapture", ControlType.ImageCapture, "photo", "Take a photo"), Control("PhotoImage", ControlType.Image, "photo", "The photo"))
            }
        };

        private static FormData Data() => new FormData
        {
            Values = new ObservableCollection<ObservableValue>
            {
                Value("name", "Ann"), Value("notes", ""), Value("agreed", false), Value("service", "BATH"), Value("photo", null),
                Value("date", new DateTimeOffset(new DateTime(2024, 5, 6))), Value("time", new DateTimeOffset(new DateTime(2024, 5, 6, 9, 0, 0))),
                Value("tasks", new[] { new { Task = "Bathing", Done = true }, new { Task = "Meals", Done = false }, new { Task = "Walking", Done = false } })
            }
        };

        private static SectionDefinition Section(string title, int displayOrder, params ControlDefinitionBase[] controls) =>
            new SectionDefinition { Title = title, DisplayOrder = displayOrder, IsEnabled = true, IsVisible = true, ControlDefinitions = new ObservableCollection<ControlDefinitionBase>(controls) };

        private static TextBoxControlDefinition Control(string id, ControlType type, string valueID, string label) =>
            new TextBoxControlDefinition { ControlID = id, ControlType = type, ValueID = valueID, Label = label, IsLabelVisible = true, IsEnabled = true, IsVisible = true };

        private static ObservableValue Value(string id, object value) => new ObservableValue { ID = id, Value = value, OriginalValue = value };
    }
}
