// Stand-in for the phone and its Android platform code: it sets Xamarin.Forms going with no native renderer, creates
// the app on one main thread, shows the current page or open alert as text, and turns the user's typed commands into
// what a phone sends the app (touches, keys, back button, sleep and resume, network, location and permission changes,
// the fingerprint sensor and the camera).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Plugin.Fingerprint;
using Plugin.Media;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Location = Xamarin.Essentials.Location;
using UIModalPresentationStyle = Xamarin.Forms.PlatformConfiguration.iOSSpecific.UIModalPresentationStyle;

namespace PhoneHost
{
    /// <summary>
    /// The phone the app runs on. Every command runs on the phone's main thread and returns once the app has settled.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private readonly MainThread mainThread;
        private readonly List<object> alerts = new List<object>();
        private readonly List<Exception> crashes = new List<Exception>();
        private List<Page> shownPages = new List<Page>();

        /// <summary>
        /// Switches the phone on. The app's secure storage lives in <paramref name="folder"/> when one is given.
        /// </summary>
        public Phone(string folder = null)
        {
            if (folder != null)
                SecureStorage.Folder = folder;
            mainThread = new MainThread(ShowPages, Crash);
            Device.PlatformServices = new PlatformServices(mainThread);
            Device.Info = new ScreenInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => { lock (alerts) alerts.Add(alert); });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => { lock (alerts) alerts.Add(sheet); });
        }

        /// <summary>
        /// The running app.
        /// </summary>
        public Application App { get; private set; }

        /// <summary>
        /// How long the main thread must stay idle before a command counts as done.
        /// </summary>
        public TimeSpan SettleTime { get; set; } = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Exceptions nobody caught on the main thread (each would end the app on a phone).
        /// </summary>
        public IReadOnlyList<Exception> Crashes
        {
            get { lock (crashes) return crashes.ToList(); }
        }

        /// <summary>
        /// The page on top of the screen: the innermost page of the top modal page, or of the main page.
        /// </summary>
        public Page TopPage => OnMainThread(() => VisiblePages().LastOrDefault());

        /// <summary>
        /// Installs the app: the name, package, version and build its manifest gives on a phone.
        /// </summary>
        public void Install(string name, string packageName, string version, string build)
        {
            AppInfo.Name = name;
            AppInfo.PackageName = packageName;
            AppInfo.VersionString = version;
            AppInfo.BuildString = build;
        }

        /// <summary>
        /// Creates the app on the main thread and starts it.
        /// </summary>
        public void Start(Func<Application> createApp) => Do(() =>
        {
            App = createApp();
            App.SendStart();
        });

        /// <summary>
        /// The screen as text: an open alert, then the top page's shown elements.
        /// </summary>
        public string Show() => OnMainThread(() =>
        {
            var text = "";
            var alert = OpenAlert();
            if (alert is AlertArguments a)
                text += $"[Alert] {a.Title}\n  {a.Message}\n";
            if (alert is ActionSheetArguments s)
                text += $"[Choices] {s.Title}\n";
            if (alert != null)
                text += $"  buttons: {string.Join(" | ", ButtonsOf(alert))}\n";
            var pages = VisiblePages();
            if (pages.Count == 0)
                return text + "(no page)";
            return text + string.Join(" > ", pages.Select(p => p.GetType().Name)) + (string.IsNullOrEmpty(pages.Last().Title) ? "" : $" \"{pages.Last().Title}\"")
                   + "\n" + new Screen(pages.Last());
        });

        /// <summary>
        /// Taps the element named or showing <paramref name="target"/> (or the nearest element around it that takes taps).
        /// </summary>
        public void Tap(string target) => Touch(() => TapOnce(target, 1));

        /// <summary>
        /// Taps the element twice in quick succession.
        /// </summary>
        public void DoubleTap(string target) => Touch(() => TapOnce(target, 2));

        /// <summary>
        /// Types <paramref name="text"/> into the field named <paramref name="target"/> in place of its text, then presses
        /// the keyboard's done key; a picker selects the item that reads <paramref name="text"/>.
        /// </summary>
        public void Type(string target, string text)
        {
            // The field takes focus (the keyboard opens) and the app settles before the first key, as with a user.
            Do(() =>
            {
                if (OpenAlert() == null && Find(target) is InputView field)
                    SetFocus(field, true);
            });
            Touch(() => TypeKeys(target, text));
        }

        private void TypeKeys(string target, string text)
        {
            var element = Find(target);
            // A control built around a text field (a date or time picker) takes the typing in that field.
            if (!(element is InputView) && !(element is Picker) && element.GetType().GetProperty("Text", typeof(string)) == null)
                element = ((IElementController)element).LogicalChildren.OfType<InputView>().FirstOrDefault() ?? element;
            switch (element)
            {
                case InputView input:
                    SetFocus(input, true);
                    if (!string.IsNullOrEmpty(input.Text))
                        input.Text = "";
                    foreach (var c in text.Take(input.MaxLength < 0 ? int.MaxValue : input.MaxLength))
                        input.Text += c;
                    (input as Entry)?.SendCompleted();
                    (input as Editor)?.SendCompleted();
                    SetFocus(input, false);
                    break;
                case Picker picker:
                    var index = picker.Items.ToList().FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                    picker.SelectedIndex = index >= 0 ? index : throw new ArgumentException($"{target} has no item \"{text}\".");
                    break;
                default:
                    var property = element.GetType().GetProperty("Text", typeof(string));
                    if (property?.CanWrite != true)
                        throw new ArgumentException($"{target} takes no typing.");
                    property.SetValue(element, text);
                    break;
            }
        }

        /// <summary>
        /// Presses the back button: it closes an open alert, or goes to the top page; when no page handles it the app goes
        /// to the background, as on Android.
        /// </summary>
        public void Back() => Touch(() =>
        {
            var alert = OpenAlert();
            if (alert != null)
            {
                Close(alert, alert is AlertArguments a ? a.Cancel : ((ActionSheetArguments)alert).Cancel);
                return;
            }
            var modals = App.NavigationProxy.ModalStack;
            var root = modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
            if (root?.SendBackButtonPressed() != true)
            {
                Console.WriteLine("[phone] back: the app goes to the background (type resume)");
                App.SendSleep();
            }
        }, false);

        /// <summary>
        /// Sends the app to the background.
        /// </summary>
        public void Sleep() => Do(() => App.SendSleep());

        /// <summary>
        /// Brings the app back from the background.
        /// </summary>
        public void Resume() => Do(() => App.SendResume());

        /// <summary>
        /// Turns the network on (Wi-Fi with internet) or off.
        /// </summary>
        public void Network(bool on) => Do(() =>
        {
            Connectivity.ConnectionProfiles = on ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];
            Connectivity.NetworkAccess = on ? NetworkAccess.Internet : NetworkAccess.None;
        });

        /// <summary>
        /// Gives the GPS a fix at <paramref name="latitude"/>, <paramref name="longitude"/>.
        /// </summary>
        public void Location(double latitude, double longitude) => Do(() => Geolocation.LastKnownLocation = new Location(latitude, longitude));

        /// <summary>
        /// Grants or denies the app location access, now and when it asks.
        /// </summary>
        public void Permission(bool grant) => Do(() => Permissions.Status = Permissions.Answer = grant ? PermissionStatus.Granted : PermissionStatus.Denied);

        /// <summary>
        /// Draws one stroke with a finger through <paramref name="points"/> on the signature pad named <paramref name="target"/>.
        /// </summary>
        public void Draw(string target, IEnumerable<Point> points) => Touch(() =>
        {
            var pad = Find(target);
            var draw = pad.GetType().GetMethod("DrawStroke", new[] { typeof(IEnumerable<Point>) }) ?? throw new ArgumentException($"{target} is no signature pad.");
            draw.Invoke(pad, new object[] { points.ToList() });
        });

        /// <summary>
        /// Takes the fingerprint sensor out (<paramref name="available"/> false), or puts one in that accepts or rejects the
        /// next scans.
        /// </summary>
        public void Fingerprint(bool available, bool accept) => Do(() =>
        {
            CrossFingerprint.SensorAvailable = available;
            CrossFingerprint.ScanAccepted = accept;
        });

        /// <summary>
        /// Takes the camera out (<paramref name="available"/> false), or puts one in whose user takes the picture in
        /// <paramref name="photoPath"/> next (null: the user cancels).
        /// </summary>
        public void Camera(bool available, string photoPath) => Do(() =>
        {
            CrossMedia.CameraAvailable = available;
            CrossMedia.PhotoPath = photoPath == null ? null : Path.GetFullPath(photoPath);
        });

        /// <summary>
        /// Answers the open alert by pressing the button that reads <paramref name="button"/>.
        /// </summary>
        public void Answer(string button) => Do(() =>
        {
            var alert = OpenAlert() ?? throw new ArgumentException("No alert is open.");
            Close(alert, ButtonsOf(alert).FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
                         ?? throw new ArgumentException($"The alert has no button \"{button}\"."));
        });

        /// <summary>
        /// Runs <paramref name="action"/> on the main thread and waits until the app has settled.
        /// </summary>
        public void Do(Action action)
        {
            mainThread.Invoke(action);
            mainThread.WaitIdle(SettleTime, TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Returns what <paramref name="read"/> reads on the main thread.
        /// </summary>
        public T OnMainThread<T>(Func<T> read)
        {
            var value = default(T);
            mainThread.Invoke(() => value = read());
            return value;
        }

        /// <summary>
        /// Waits until a page of type <typeparamref name="TPage"/> is on top, and returns it.
        /// </summary>
        public TPage WaitFor<TPage>(TimeSpan timeout) where TPage : Page
        {
            TPage page = null;
            Wait(() => (page = TopPage as TPage) != null, timeout, typeof(TPage).Name);
            return page;
        }

        /// <summary>
        /// Waits until the screen shows <paramref name="text"/>.
        /// </summary>
        public void WaitForText(string text, TimeSpan timeout) => Wait(() => Show().Contains(text), timeout, $"\"{text}\"");

        /// <summary>
        /// Runs one typed command and returns the screen after it.
        /// </summary>
        public string Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length > 0 ? words[0].ToLowerInvariant() : "show";
            var rest = words.Length > 1 ? words[1].Trim() : "";
            if (ButtonsOf(OnMainThread(OpenAlert)).Any(b => string.Equals(b, line.Trim(), StringComparison.OrdinalIgnoreCase)))
                Answer(line.Trim());
            else if (command == "show") { }
            else if (command == "tap" && rest != "") Tap(Unquote(rest));
            else if (command == "doubletap" && rest != "") DoubleTap(Unquote(rest));
            else if (command == "type" && rest != "")
            {
                var quoted = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : -1;
                var end = quoted > 0 ? quoted + 1 : (rest + " ").IndexOf(' ');
                Type(Unquote(rest.Substring(0, end)), Unquote(rest.Substring(end).Trim()));
            }
            else if (command == "back") Back();
            else if (command == "sleep") Sleep();
            else if (command == "resume") Resume();
            else if (command == "network" && (rest == "on" || rest == "off")) Network(rest == "on");
            else if (command == "location" && rest == "off") Do(() => Geolocation.LastKnownLocation = null);
            else if (command == "location" && rest.Split(' ').Length == 2 && double.TryParse(rest.Split(' ')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude) && double.TryParse(rest.Split(' ')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                Location(latitude, longitude);
            else if (command == "permission" && (rest == "grant" || rest == "deny")) Permission(rest == "grant");
            else if (command == "answer" && rest != "") Answer(Unquote(rest));
            else if (command == "draw" && rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) is var stroke && stroke.Length > 1 && stroke.Skip(1).All(p => PointOf(p) != null))
                Draw(stroke[0], stroke.Skip(1).Select(p => PointOf(p).Value));
            else if (command == "fingerprint" && (rest == "none" || rest == "accept" || rest == "reject")) Fingerprint(rest != "none", rest == "accept");
            else if (command == "camera" && rest != "") Camera(rest != "none", rest == "none" || rest == "cancel" ? null : Unquote(rest));
            else
                throw new ArgumentException("Commands: show | tap NAME|TEXT | doubletap NAME|TEXT | type NAME TEXT | back | sleep | resume | network on|off | location LAT LON|off | permission grant|deny | answer BUTTON (or just the button's text) | draw NAME X,Y X,Y ... | fingerprint none|accept|reject | camera none|cancel|FILE | quit (a NAME inside a list row: LIST[ROW]/NAME; the N-th of several shown elements NAME: NAME[N], e.g. Card[1]/NAME)");
            return Show();
        }

        /// <summary>
        /// The phone's command loop: shows the screen, then reads and runs commands until "quit" or the input ends.
        /// </summary>
        public void Run(TextReader input, TextWriter output)
        {
            output.WriteLine(Show());
            while (true)
            {
                output.Write("> ");
                output.Flush();
                var line = input.ReadLine();
                if (line == null || line.Trim() == "quit")
                    return;
                try
                {
                    output.WriteLine(Execute(line));
                }
                catch (ArgumentException e)
                {
                    output.WriteLine(e.Message);
                }
                catch (Exception e)
                {
                    output.WriteLine($"[phone] the app failed: {e}");
                }
            }
        }

        /// <summary>
        /// Switches the phone off.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            mainThread.Stop();
        }

        private static Point? PointOf(string text)
        {
            var xy = text.Split(',');
            return xy.Length == 2 && double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x) && double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y)
                ? new Point(x, y) : (Point?)null;
        }

        private static string Unquote(string text) => text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;

        /// <summary>
        /// A touch: the phone's own code tells the app a user interaction occurred, then the touch reaches the screen.
        /// </summary>
        private void Touch(Action action, bool blockedByAlert = true) => Do(() =>
        {
            if (blockedByAlert && OpenAlert() != null)
                throw new ArgumentException("An alert is open: answer it first.");
            if (App != null)
                MessagingCenter.Send<object>(App, "UserInteractionOccurred");
            action();
        });

        private void TapOnce(string target, int taps)
        {
            var path = new List<Element>();
            for (var element = Find(target); element != null; path.Add(element), element = element.Parent)
            {
                if (element is VisualElement visual && !visual.IsEnabled)
                    throw new ArgumentException($"{target} is disabled.");
                var recognizers = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().Where(r => r.NumberOfTapsRequired == taps).ToList();
                var items = Screen.ItemsOf(element);
                var row = items == null ? -1 : items.IndexOf(path.LastOrDefault(p => items.Contains(p.BindingContext))?.BindingContext);
                // A button takes its own taps on a phone; a tap recognizer on it only keeps the tap from its parents.
                var clicked = taps == 1 ? element.GetType().GetMethod("SendClicked", System.Type.EmptyTypes) : null;
                if (element is Button button && taps == 1)
                    button.SendClicked();
                else if (clicked != null)
                    clicked.Invoke(element, null);
                else if (recognizers?.Count > 0)
                    recognizers.ForEach(r => r.SendTapped((View)element));
                else if (taps > 1)
                    continue;
                else if (element is Switch toggle)
                    toggle.IsToggled = !toggle.IsToggled;
                else if (element is CheckBox box)
                    box.IsChecked = !box.IsChecked;
                else if (row >= 0 && element.GetType().GetMethod("SendItemTapped", new[] { typeof(int) }) is var itemTapped && itemTapped != null)
                    itemTapped.Invoke(element, new object[] { row });
                else if (row >= 0 && element is SelectableItemsView list && list.SelectionMode == SelectionMode.Single)
                    list.SelectedItem = items[row];
                else
                    continue;
                return;
            }
            throw new ArgumentException($"{target} takes no {(taps > 1 ? "double " : "")}tap.");
        }

        private Element Find(string target)
        {
            var page = VisiblePages().LastOrDefault() ?? throw new ArgumentException("No page is shown.");
            return new Screen(page).Find(target) ?? throw new ArgumentException($"Nothing named or showing \"{target}\" is on the screen.");
        }

        private static void SetFocus(VisualElement element, bool focused) =>
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);

        private static IEnumerable<string> ButtonsOf(object alert) =>
            (alert is AlertArguments a ? new[] { a.Accept, a.Cancel }
                : alert is ActionSheetArguments s ? s.Buttons.Concat(new[] { s.Destruction, s.Cancel })
                : new string[0]).Where(b => b != null);

        private object OpenAlert()
        {
            lock (alerts)
                return alerts.LastOrDefault();
        }

        private void Close(object alert, string button)
        {
            lock (alerts)
                alerts.Remove(alert);
            if (alert is AlertArguments a)
                a.SetResult(button == a.Accept);
            else
                ((ActionSheetArguments)alert).SetResult(button);
        }

        /// <summary>
        /// The pages on the screen, outermost first: the top modal page's chain (with the pages under it while it is an
        /// overlay that leaves them in view), or the main page's chain.
        /// </summary>
        private List<Page> VisiblePages()
        {
            var pages = new List<Page>();
            if (App == null)
                return pages;
            var roots = new List<Page> { App.MainPage }.Concat(App.NavigationProxy.ModalStack).Where(p => p != null).ToList();
            var first = roots.Count - 1;
            while (first > 0 && Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.GetModalPresentationStyle(roots[first]) == UIModalPresentationStyle.OverFullScreen)
                first--;
            foreach (var root in roots.Skip(Math.Max(first, 0)))
                for (var page = root; page != null; page = (page as IPageContainer<Page>)?.CurrentPage ?? (page as FlyoutPage)?.Detail)
                    pages.Add(page);
            return pages;
        }

        /// <summary>
        /// What the platform's renderers do after each piece of main-thread work: pages that left the screen disappear,
        /// pages that came on it are enabled and appear.
        /// </summary>
        private void ShowPages()
        {
            var pages = VisiblePages();
            foreach (var page in shownPages.Where(p => !pages.Contains(p)).Reverse())
                page.SendDisappearing();
            foreach (var page in pages)
                page.IsPlatformEnabled = true;
            shownPages = pages;
            foreach (var page in pages)
                page.SendAppearing();
        }

        private void Crash(Exception exception)
        {
            lock (crashes)
                crashes.Add(exception);
            Console.Error.WriteLine($"[phone] the app crashed: {exception}");
        }

        private void Wait(Func<bool> condition, TimeSpan timeout, string what)
        {
            var end = DateTime.UtcNow + timeout;
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException($"{what} did not show within {timeout.TotalSeconds} s. The screen:\n{Show()}");
                Thread.Sleep(50);
            }
        }
    }
}
