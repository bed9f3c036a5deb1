using Xamarin.Forms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brirevia.Extended.Tests;

/// <summary>
/// Starts the phone stand-in with an app whose main page is <paramref name="page"/>; Xamarin.Forms is global, so
/// tests run one at a time.
/// </summary>
public static class Phones
{
    public static PhoneHost.Phone Start(Page page)
    {
        var phone = new PhoneHost.Phone(Directory.CreateTempSubdirectory().FullName);
        phone.Start(() => new Application { MainPage = page });
        return phone;
    }
}
