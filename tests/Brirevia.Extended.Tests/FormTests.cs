/*
 * Builds a NorrovioForm from a FormDefinition and FormData on a started phone and checks the
 * result. Sections come out in DisplayOrder, and each control definition becomes its view type.
 * Edits flow back into the bound ObservableValue objects, marking the form dirty and firing its
 * change delegate. The two helpers fill in the enabled and visible flags, so only the fields under
 * test vary.
 */
using System.Collections.ObjectModel;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Xam.Extended.Bindables;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Xamarin.Forms;

namespace Brirevia.Extended.Tests;

public class FormTests
{
    private static SectionDefinition Section(string title, int displayOrder, params ControlDefinitionBase[] controls) =>
        new SectionDefinition { Title = title, DisplayOrder = displayOrder, IsEnabled = true, IsVisible = true, ControlDefinitions = new ObservableCollection<ControlDefinitionBase>(controls) };

    /// <summary>
    /// IsLabelVisible follows whether a label was given, which is why the labelled NameEntry is
    /// preceded by a Label in the built section.
    /// </summary>
    private static TextBoxControlDefinition Control(string id, ControlType type, string valueID, string label = null) =>
        new TextBoxControlDefinition { ControlID = id, ControlType = type, ValueID = valueID, Label = label, IsLabelVisible = label != null, IsEnabled = true, IsVisible = true };

    [Fact]
    public void ForgeAsyncBuildsOneSectionPerDefinitionWithItsControlsBoundToTheValues()
    {
        var form = new NorrovioForm();
        using var phone = Phones.Start(new ContentPage { Content = form });
        var name = new ObservableValue { ID = "name", Value = "Ann", OriginalValue = "Ann" };
        var agreed = new ObservableValue { ID = "agreed", Value = false, OriginalValue = false };
        var changes = 0;
        // Consent is listed first but has DisplayOrder 2, so the built order must be Client then
        // Consent. BirthDatePicker points at "birth", which has no value in FormData.
        var definition = new FormDefinition
        {
            SectionDefinitions = new ObservableCollection<SectionDefinition>
            {
                Section("Consent", 2, Control("AgreedBox", ControlType.CheckBox, "agreed")),
                Section("Client", 1, Control("NameEntry", ControlType.TextBox, "name", "Name"), Control("BirthDatePicker", ControlType.DatePicker, "birth"))
            }
        };

        phone.Do(() =>
        {
            // The delegate is set before ForgeAsync so that every change the form reports is
            // counted.
            form.NorrovioFormValueChangedDelegate = () => changes++;
            form.ForgeAsync(definition, new FormData { Values = new ObservableCollection<ObservableValue> { name, agreed } }, null);
        });

        // Form content is read on the main thread. It is a ScrollView holding a StackLayout whose
        // children are the sections.
        var sections = phone.OnMainThread(() => ((StackLayout)((ScrollView)form.Content).Content).Children.Cast<NorrovioSection>().ToList());
        Assert.Equal(new[] { "Client", "Consent" }, sections.Select(s => s.Title));
        Assert.Equal(new[] { typeof(Label), typeof(Entry), typeof(NorrovioDatePicker) }, sections[0].Controls.Select(c => c.GetType()));
        Assert.Contains("Entry NameEntry: \"Ann\"", phone.Show());
        // Both values start with Value equal to OriginalValue, so a freshly built form is not
        // dirty.
        Assert.False(form.IsDirty);

        phone.Type("NameEntry", "Bea");
        phone.Tap("AgreedBox");

        // Typing and tapping write straight into the same ObservableValue instances that were
        // passed in FormData.
        Assert.Equal("Bea", name.Value);
        Assert.Equal(true, agreed.Value);
        Assert.True(form.IsDirty);
        Assert.True(changes > 0);
        Assert.Empty(phone.Crashes);
    }
}
