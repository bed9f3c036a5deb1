/*
 * Drives GreetingPage end to end on a phone: typing into the entry, tapping Greet, reading the
 * alert text and answering it. Touches are counted through the UserInteractionOccurred message.
 * The subscription is removed at the end because MessagingCenter is global.
 */
using Xamarin.Forms;

// Xamarin.Forms' platform services are process-wide, so one phone runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brirevia.Phone.Tests
{
    public class PhoneTests
    {
        [Fact]
        public void TypingTappingAndAnsweringAnAlertReachThePage()
        {
            using var phone = new PhoneHost.Phone(Directory.CreateTempSubdirectory().FullName);
            var touches = 0;
            MessagingCenter.Subscribe<object>(this, "UserInteractionOccurred", _ => touches++);
            phone.Start(() => new Application { MainPage = new GreetingPage() });

            phone.Type("NameEntry", "Ada");
            phone.Tap("Greet");
            Assert.Contains("[Alert] Greeting\n  Hello Ada\n  buttons: Again | Close", phone.Show());

            phone.Answer("again");
            Assert.Contains("Label ResultLabel: \"again\"", phone.Show());
            Assert.Equal(2, touches);
            Assert.Empty(phone.Crashes);
            MessagingCenter.Unsubscribe<object>(this, "UserInteractionOccurred");
        }
    }
}
