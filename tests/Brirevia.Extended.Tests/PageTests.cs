/*
 * Pushes the system details, full-text and third-party licence pages onto a NavigationPage on a
 * started phone and checks the rendered labels. System details come from
 * GenerateSystemDetailsData, where the device model shows as PhoneHost, plus any groups the test
 * adds. Licences are read from resources embedded in the test assembly under the given name
 * prefix.
 */
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Extended.Pages;
using Brirevia.Essentials.Xam.Extended.Rigging;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace Brirevia.Extended.Tests;

public class PageTests
{
    [Fact]
    public void SystemDetailsPageShowsTheGroupsItIsGiven()
    {
        using var phone = Phones.Start(new NavigationPage(new ContentPage()));
        var details = ExtendedUtils.GenerateSystemDetailsData();
        details.Add("Environment", new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("SDK Scope", "Brirevia:DEMO") });
        // A group with an empty list must be left off the page entirely, title included.
        details.Add("Local Data Counts", new List<KeyValuePair<string, string>>());

        phone.Do(() => phone.App.MainPage.Navigation.PushAsync(new SystemDetailsPage(details, null, null)));

        var screen = phone.Show();
        Assert.Contains("SystemDetailsPage", screen);
        Assert.Contains("Label: \"Device\"", screen);
        // The trailing newline makes sure the label text is exactly Model and not a longer text
        // that starts with it.
        Assert.Contains("Label: \"Model\"\n", screen);
        Assert.Contains("Label: \"PhoneHost\"", screen);
        Assert.Contains("Label: \"Environment\"", screen);
        Assert.Contains("Label: \"Brirevia:DEMO\"", screen);
        Assert.DoesNotContain("Local Data Counts", screen);
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public void SystemDetailsPageTakesAGroupWithoutAList()
    {
        using var phone = Phones.Start(new NavigationPage(new ContentPage()));
        var details = ExtendedUtils.GenerateSystemDetailsData();
        // A group whose list is null must not crash the page, and the generated device group still
        // renders.
        details.Add("Environment", null);

        phone.Do(() => phone.App.MainPage.Navigation.PushAsync(new SystemDetailsPage(details, null, null)));

        Assert.Contains("Label: \"PhoneHost\"", phone.Show());
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public async Task TwoQuickBackTapsCloseTheModalFullTextPageOnce()
    {
        using var phone = Phones.Start(new NavigationPage(new ContentPage()));
        Task<bool> closed = null;
        // DisplayModalAsync returns a task that the test expects to complete with true once the
        // page closes.
        phone.Do(() => closed = FullTextPage.DisplayModalAsync(phone.App.MainPage.Navigation, "Notes", "Some text"));
        // The back button is taken as the first SfButton among the page Grid's children.
        var back = ((Grid)phone.WaitFor<FullTextPage>(TimeSpan.FromSeconds(5)).Content).Children.OfType<SfButton>().First();

        // Both clicks run in one main-thread step to mimic a quick double tap. The awaited task
        // must still complete with true, and nothing may crash.
        phone.Do(() => { back.SendClicked(); back.SendClicked(); });

        Assert.True(await closed.WaitAsync(TimeSpan.FromSeconds(5)));
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public void ThirdPartyLicensePageListsTheLicencesAndOpensTheTappedOne()
    {
        using var phone = Phones.Start(new NavigationPage(new ContentPage()));
        // Licences are looked up among this test assembly's resources whose names start with the
        // Data.Licenses prefix.
        var manager = new ThirdPartyLicenseManager(typeof(PageTests).Assembly, "Brirevia.Extended.Tests.Data.Licenses");

        phone.Do(() => phone.App.MainPage.Navigation.PushAsync(new ThirdPartyLicensePage(manager, null, null)));

        Assert.Contains("Label: \"Newtonsoft.Json\"", phone.Show());
        // Tapping a licence name opens its text in a FullTextPage, which is waited for before the
        // screen is read.
        phone.Tap("Xamarin.Forms");
        phone.WaitFor<FullTextPage>(TimeSpan.FromSeconds(5));
        Assert.Contains("Label TextLabel: \"The MIT License (MIT)\nCopyright (c) .NET Foundation and Contributors\n\"", phone.Show());
        Assert.Empty(phone.Crashes);
    }
}
