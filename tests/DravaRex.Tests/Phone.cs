/*
 * Sets up one shared phone for all app tests and gives them the gestures a user makes. The
 * constructor runs once for the "app" collection. It points the data folder at a temporary path,
 * starts the API on a free local port and publishes its address in DRAVAREX_API. Then it swaps the
 * console for a Recorder, and only after that initialises AppHost and subscribes to alerts. Tests
 * call Start for each launch, reach every element through Ui on AppHost.Main, and poll with Until
 * for anything the app does later. Toasts and shares are read back from the recorded lines by
 * their prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using DravaRex.Api;
using DravaRex.Host;
using DravaRex.Views.Registration;
using DravaRex.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DravaRex.Tests
{
    /// <summary>
    /// Every test class marked [Collection("app")] gets the same Phone. With parallel runs turned
    /// off for the assembly, their tests run one at a time against it.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<Phone>
    {
    }

    /// <summary>
    /// The phone a test plays the user on: the API replacement on 127.0.0.1, the app started
    /// through host's start code, what the app printed (toasts, notifications, shares) and the
    /// alert waiting for an answer.
    /// </summary>
    public class Phone : IDisposable
    {
        private readonly WebApplication api;
        /// <summary>
        /// Wraps the console writer in place when the fixture is built, so printed lines still
        /// reach the test output while also being kept for Printed.
        /// </summary>
        private readonly Recorder output = new Recorder(Console.Out);
        /// <summary>
        /// Set by the alert subscription and cleared by Answer and Start.
        /// </summary>
        private AlertArguments alert;

        public Phone()
        {
            // .NET on Linux takes the local application data folder from XDG_DATA_HOME, so this
            // points it at DataFolder, which a fresh Start deletes.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            // Port 0 lets the system pick a free port; the real address is read from Urls only
            // after StartAsync has bound it.
            api = ApiServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            api.StartAsync().Wait();
            ApiAddress = api.Urls.First() + "/api";
            Environment.SetEnvironmentVariable("DRAVAREX_API", ApiAddress);
            Console.SetOut(output);
            AppHost.Init();
            // Xamarin.Forms sends this message for DisplayAlert, and keeping its arguments lets
            // Answer complete the alert the app is awaiting.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alert = args);
        }

        private string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "dravarex-tests-" + Guid.NewGuid());
        private string ApiAddress { get; }
        public Store Store => api.Services.GetRequiredService<Store>();

        /// <summary>
        /// Launches the app as a phone does; a fresh start is a new install in a new process.
        /// </summary>
        public App Start(bool fresh = true)
        {
            // A fresh start is a new install, so the stored data, the UserData statics and any
            // popups left open by an earlier test are cleared. The stub's PopAsync removes a popup
            // at once, so the loop ends.
            if (fresh)
            {
                if (Directory.Exists(DataFolder))
                    Directory.Delete(DataFolder, true);
                UserData.Id_User = 0;
                UserData.Name = null;
                UserData.CurrentCulture = null;
                while (PopupNavigation.PopupStack.Count > 0)
                    PopupNavigation.PopAsync();
            }
            // Clearing the recorded lines and the alert keeps an earlier run's toasts or alert
            // from satisfying this run's checks.
            output.Clear();
            alert = null;
            return AppHost.Start();
        }

        /// <summary>
        /// Runs the function on the app's main thread and returns its result; the tests reach
        /// elements through here or the Action overload.
        /// </summary>
        public T Ui<T>(Func<T> f) => AppHost.Main.Invoke(f);

        public void Ui(Action action) => AppHost.Main.Invoke(action);

        /// <summary>
        /// Waits, as a user looks at the screen, until the condition holds on the main thread.
        /// </summary>
        public void Until(Func<bool> condition, string what)
        {
            // Polls every 20 ms. The check before each sleep throws once waited passes 10000, so a
            // condition that never holds fails after 501 sleeps, about 10 s, listing everything
            // the app printed.
            for (var waited = 0; !Ui(condition); waited += 20)
            {
                if (waited > 10000)
                    throw new TimeoutException("Not seen: " + what + "\n" + string.Join("\n", output.Lines));
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The last page of the main page's navigation stack, which is the one pushed most
        /// recently, or the root when nothing is pushed.
        /// </summary>
        public Page Top => Ui(() => Application.Current.MainPage.Navigation.NavigationStack.Last());

        /// <summary>
        /// For kind "[toast] ", a line "[toast] done" yields "done".
        /// </summary>
        public string[] Printed(string kind) => output.Lines.Where(l => l.StartsWith(kind)).Select(l => l.Substring(kind.Length)).ToArray();

        public string[] Toasts => Printed("[toast] ");

        public void SeeToast(string text) => Until(() => Toasts.Contains(text), "toast " + text);

        /// <summary>
        /// Resolves a translation key through the app's TranslateExtension on the main thread, so
        /// the text matches the current culture.
        /// </summary>
        public string T(string key) => Ui(() => (string)new TranslateExtension { Text = key }.ProvideValue(null));

        public void Answer(bool accept)
        {
            Until(() => alert != null, "an alert");
            // The alert is cleared before SetResult, since completing it can run the app's
            // continuation at once and raise the next alert, which must not be wiped.
            var answered = alert;
            alert = null;
            answered.SetResult(accept);
        }

        /// <summary>
        /// Walks the tree depth-first, putting each element before its own children and leaving out
        /// the root itself. Indexes such as entries[2] or the last button therefore follow the
        /// order of the page's tree.
        /// </summary>
        public static IEnumerable<V> All<V>(Element root)
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                if (child is V found)
                    yield return found;
                foreach (var inner in All<V>(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// Fires the first tap recognizer as a tap would; a view without one makes First throw.
        /// </summary>
        public void Tap(View view) => Ui(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view));

        public void Click(Button button) => Ui(() => button.SendClicked());

        public void Type(Entry entry, string text) => Ui(() => entry.Text = text);

        public void Pick(Picker picker, string item)
        {
            // Items may arrive after the page opens, so the picker is awaited until it lists the
            // item, which is then selected by its index.
            Until(() => picker.ItemsSource != null && picker.ItemsSource.Cast<string>().Contains(item), "picker item " + item);
            Ui(() => picker.SelectedIndex = picker.ItemsSource.Cast<string>().ToList().IndexOf(item));
        }

        /// <summary>
        /// Activates the item as a tap on it would.
        /// </summary>
        public void Toolbar(Page page, int index) => Ui(() => ((IMenuItemController)page.ToolbarItems[index]).Activate());

        /// <summary>
        /// The row's cell, built from the list's template as the screen shows it.
        /// </summary>
        public Cell Row(ListView list, int index) => Ui(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems[index]);

        /// <summary>
        /// The tap is raised with the cell built from the list's template, so the list's tap
        /// handling gets the row the screen shows.
        /// </summary>
        public void TapRow(ListView list, int index)
        {
            var cell = Row(list, index);
            Ui(() => list.NotifyRowTapped(index, cell));
        }

        /// <summary>
        /// Opens the side menu of the page on top and taps the entry with this name.
        /// </summary>
        public void Menu(string name)
        {
            // The entry is looked up by its name in the current language. A missing name fails the
            // test before anything is tapped.
            var page = (MasterDetailPage)Top;
            var list = Ui(() => page.Master.FindByName<ListView>("listV"));
            var index = Ui(() => list.ItemsSource.Cast<Models.MenuItem>().ToList().FindIndex(item => item.Name == name));
            Assert.True(index >= 0, "menu entry " + name);
            TapRow(list, index);
        }

        /// <summary>
        /// Registers through the API, as another phone would have, and returns the new user's id.
        /// </summary>
        public int Registered(string email, string password, string name)
        {
            // Coordinates are sent as text formatted under ar-SA, and the reply carries the new
            // UserId.
            var arabic = new CultureInfo("ar-SA");
            var user = new User
            {
                fullname = name, email = email, password = password, phone = "0511111111", address = "حي النخيل",
                place_Id = "1", cityId = "11", map_lat = 24.7.ToString(arabic), map_lng = 46.8.ToString(arabic)
            };
            return JsonConvert.DeserializeObject<User>(Post("user/sinup", JsonConvert.SerializeObject(user))).UserId;
        }

        /// <summary>
        /// From a fresh start, the side menu's sign-up label opens Login.
        /// </summary>
        public Login OpenLogin()
        {
            Start();
            var menu = (MasterDetailPage)Top;
            // While no one is signed in, the login label in the side menu opens Login.
            Tap(Ui(() => menu.Master.FindByName<Label>("login")));
            return Assert.IsType<Login>(Top);
        }

        public Entry[] Entries(Login login) => Ui(() => Phone.All<Entry>(login).ToArray());

        public void SignIn(Login login, string email, string password)
        {
            var entries = Entries(login);
            Type(entries[0], email);
            Type(entries[1], password);
            // The first button on Login is sign-in; registration uses the last.
            Click(Ui(() => Phone.All<Button>(login).First()));
        }

        /// <summary>
        /// A fresh start, then signed in through Login as a new user; returns the user's id.
        /// </summary>
        public int SignedIn(string name)
        {
            var email = Guid.NewGuid() + "@example.com";
            var id = Registered(email, "secret", name);
            SignIn(OpenLogin(), email, "secret");
            Until(() => Top is Views.menu, "menu after signing in");
            return id;
        }

        /// <summary>
        /// Both calls block on their result. GetStringAsync throws on an error status, while Post
        /// returns the body whatever the status.
        /// </summary>
        public string Get(string path) => new HttpClient().GetStringAsync(ApiAddress + "/" + path).Result;

        public string Post(string path, string json) =>
            new HttpClient().PostAsync(ApiAddress + "/" + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

        public void Dispose()
        {
            // Stops the API and removes the data folder once the collection's tests are done.
            api.StopAsync().Wait();
            if (Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
        }

        /// <summary>
        /// Lines arrive from both the main thread and the test thread, so the list is locked on
        /// every access.
        /// </summary>
        private class Recorder : TextWriter
        {
            private readonly TextWriter original;
            private readonly List<string> lines = new List<string>();

            public Recorder(TextWriter original)
            {
                this.original = original;
            }

            public override Encoding Encoding => Encoding.UTF8;

            public string[] Lines
            {
                get { lock (lines) return lines.ToArray(); }
            }

            public void Clear()
            {
                lock (lines) lines.Clear();
            }

            /// <summary>
            /// Single characters pass through without being recorded; only text given to
            /// WriteLine(string) is kept as lines.
            /// </summary>
            public override void Write(char value) => original.Write(value);

            public override void WriteLine(string value)
            {
                lock (lines) lines.Add(value);
                original.WriteLine(value);
            }
        }
    }
}
