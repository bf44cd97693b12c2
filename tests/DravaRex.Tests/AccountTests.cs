/*
 * Drives the app through the shared Phone fixture as a user would, by tapping side-menu entries,
 * labels and buttons, typing into entries and choosing from pickers. It then checks the page on
 * top, the printed toasts, the user row in SQLite, the UserData statics and the record the test
 * API holds. Every test begins with a fresh start through Start, OpenLogin or OpenRegistration,
 * which wipes the app's data folder and statics. The API server lives for the whole fixture, so
 * each test makes a new random email to keep its account apart from earlier ones. Start(fresh:
 * false) plays a restart that keeps what was stored.
 */
using System;
using System.Linq;
using System.Threading;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views;
using DravaRex.Views.Order;
using DravaRex.Views.Registration;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace DravaRex.Tests
{
    /// <summary>
    /// The menu, sign in, register, guest entry, log out, the language switch and share.
    /// </summary>
    [Collection("app")]
    public class AccountTests
    {
        /// <summary>
        /// One instance serves every test class in the "app" collection, handed in by xUnit; the
        /// API's data carries over between tests, and app state does too except where Start wipes
        /// it.
        /// </summary>
        private readonly Phone phone;

        public AccountTests(Phone phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// Registration lives on the same Login page as sign-in, so the page is returned as is
        /// after the tap. The label is found by the translated text of its key, so the lookup
        /// follows the current culture.
        /// </summary>
        private Login OpenRegistration()
        {
            var login = phone.OpenLogin();
            phone.Tap(phone.Ui(() => Phone.All<Label>(login).First(l => l.Text == phone.T("Registration"))));
            return login;
        }

        /// <summary>
        /// Entry indexes follow the order of the page's logical tree. 0 and 1 are the sign-in email
        /// and password, then 2 is the name, 3 the password, 4 the phone the server later reports,
        /// 5 a second number, 6 the email and 7 the address.
        /// </summary>
        private void FillRegistration(Login login, string name, string password, string email)
        {
            var entries = phone.Entries(login);
            phone.Type(entries[2], name);
            phone.Type(entries[3], password);
            phone.Type(entries[4], "0500000001");
            phone.Type(entries[5], "0500000002");
            phone.Type(entries[6], email);
            phone.Type(entries[7], "شارع الملك فهد");
        }

        [Fact]
        public void MenuTogglesTheSideMenuOpensProductsAndTheLogoReturns()
        {
            phone.Start();
            var menu = Assert.IsType<menu>(phone.Top);

            // The first toolbar item toggles the side menu: one activation opens it and a second
            // closes it.
            phone.Toolbar(menu, 0);
            Assert.True(phone.Ui(() => menu.IsPresented));
            phone.Toolbar(menu, 0);
            Assert.False(phone.Ui(() => menu.IsPresented));

            // The detail holds a single button; the page it opens is awaited, since navigation may
            // finish after the click returns.
            phone.Click(phone.Ui(() => Phone.All<Button>(menu.Detail).Single()));
            phone.Until(() => phone.Top is ItemsPage, "products");

            // ItemsPage is itself a master-detail page. The first image with a tap recognizer in
            // its side menu leads back to the menu, leaving a navigation stack of just one page
            // rather than a page pushed on top.
            phone.Tap(phone.Ui(() => Phone.All<Image>(((MasterDetailPage)phone.Top).Master).First(i => i.GestureRecognizers.Count > 0)));
            Assert.IsType<menu>(phone.Top);
            Assert.Single(phone.Ui(() => Application.Current.MainPage.Navigation.NavigationStack));

            phone.Menu("إنشاء طلبية");
            Assert.IsType<ItemsPage>(phone.Top);
        }

        [Fact]
        public void GuardedEntriesAskAGuestToSignIn()
        {
            // Each of the three guarded entries is tried from a fresh start, so the user is a
            // guest: refusing the alert stays on the menu, and accepting it opens Login.
            foreach (var entry in new[] { "الطلبات", "أكواد الخصم", "البيانات الشخصية" })
            {
                phone.Start();
                phone.Menu(entry);
                phone.Answer(false);
                Assert.IsType<menu>(phone.Top);

                phone.Menu(entry);
                phone.Answer(true);
                phone.Until(() => phone.Top is Login, "Login after Go on " + entry);
            }
        }

        [Fact]
        public void RegisterWithRegionCityAndLongPressedPointStoresTheUserAndOpensTheMenu()
        {
            var login = OpenRegistration();
            // With DRAVAREX_GPS unset the geolocator stub has no fix, so the map shows one default
            // pin at 24.739143, 46.8842807 and a GPS toast is printed.
            var map = phone.Ui(() => Phone.All<Map>(login).Single());
            var defaultPin = phone.Ui(() => map.Pins.Single());
            Assert.Equal(new Position(24.739143, 46.8842807), defaultPin.Position);
            phone.SeeToast("تاكد من وجود اتصال GPS");

            var pickers = phone.Ui(() => Phone.All<Picker>(login).ToArray());
            // The first picker is the region and the second the city; Pick waits until each one
            // lists the item before selecting it.
            phone.Pick(pickers[0], "منطقة القصيم");
            phone.Pick(pickers[1], "عنيزة");
            // A long press at 26.1, 43.9 replaces the default pin, leaving a single pin there, and
            // centres the map on it.
            phone.Ui(() => map.SendMapLongClicked(new Position(26.1, 43.9)));
            Assert.Equal(new Position(26.1, 43.9), phone.Ui(() => map.Pins.Single().Position));
            Assert.Equal(new Position(26.1, 43.9), phone.Ui(() => map.VisibleRegion.Center));
            var email = Guid.NewGuid() + "@example.com";
            FillRegistration(login, "سارة", "secret", email);
            // The last button on the page is the register button.
            phone.Click(phone.Ui(() => Phone.All<Button>(login).Last()));

            phone.Until(() => phone.Top is menu, "menu after registering");
            phone.SeeToast("تم التسجيل بنجاح");
            // The user is stored locally under the same id the UserData statics hold. The server's
            // copy, fetched through user/data, keeps the chosen region and city as ids 2 and 22.
            var stored = phone.Ui(() => SqliteService.GetOneObject<User>());
            Assert.Equal("سارة", stored.fullname);
            Assert.Equal(UserData.Id_User, stored.UserId);
            var server = Newtonsoft.Json.JsonConvert.DeserializeObject<User>(phone.Post("user/data", "{\"UserId\":" + stored.UserId + "}"));
            Assert.Equal(email, server.email);
            Assert.Equal("2", server.place_Id);
            Assert.Equal("22", server.cityId);
            // The expected text is formatted on the main thread, under the culture set there, so
            // it matches the app's own formatting of the point.
            Assert.Equal(phone.Ui(() => 26.1 + ""), server.map_lat);
            Assert.Equal(phone.Ui(() => 43.9 + ""), server.map_lng);
            Assert.Equal("0500000001", server.phone);
            Assert.Equal("شارع الملك فهد", server.address);
            // Once signed in, the side menu shows the name, and its login label turns into the
            // log-out text.
            var side = ((MasterDetailPage)phone.Top).Master;
            Assert.Equal("سارة", phone.Ui(() => side.FindByName<Label>("userName").Text));
            Assert.Equal("تسجيل الخروج", phone.Ui(() => side.FindByName<Label>("login").Text));
        }

        [Fact]
        public void RegisterTakesTheGpsPositionWhenThereIsOne()
        {
            // The stub geolocator reads this variable on every call, so setting it gives the app a
            // fix at 21.5, 39.2. The finally block clears it so later tests in the same process
            // see no GPS.
            Environment.SetEnvironmentVariable("DRAVAREX_GPS", "21.5,39.2");
            try
            {
                var login = OpenRegistration();
                var map = phone.Ui(() => Phone.All<Map>(login).Single());
                // The GPS lookup is awaited by polling for the pin labelled Current, and the map
                // is then expected to be centred on the fix.
                phone.Until(() => map.Pins.Any(p => p.Label == "Current"), "the GPS pin");
                Assert.Equal(new Position(21.5, 39.2), phone.Ui(() => map.VisibleRegion.Center));
                var pickers = phone.Ui(() => Phone.All<Picker>(login).ToArray());
                phone.Pick(pickers[0], "منطقة الرياض");
                phone.Pick(pickers[1], "الرياض");
                FillRegistration(login, "خالد", "secret", Guid.NewGuid() + "@example.com");
                phone.Click(phone.Ui(() => Phone.All<Button>(login).Last()));
                phone.Until(() => phone.Top is menu, "menu after registering");
                // No long press was made, so the server keeps the GPS coordinates.
                var server = Newtonsoft.Json.JsonConvert.DeserializeObject<User>(phone.Post("user/data", "{\"UserId\":" + UserData.Id_User + "}"));
                Assert.Equal(phone.Ui(() => 21.5 + ""), server.map_lat);
                Assert.Equal(phone.Ui(() => 39.2 + ""), server.map_lng);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DRAVAREX_GPS", null);
            }
        }

        [Fact]
        public void RegisterRefusesAUsedEmailAndAMissingNameOrPassword()
        {
            var email = Guid.NewGuid() + "@example.com";
            // The email is registered through the API first, so the form's attempt with it must be
            // refused.
            phone.Registered(email, "secret", "ريم");
            var login = OpenRegistration();
            FillRegistration(login, "ريم", "secret", email);
            phone.Click(phone.Ui(() => Phone.All<Button>(login).Last()));
            phone.SeeToast("هذا البريد الإلكتروني مستخدم من قبل");

            var entries = phone.Entries(login);
            // With the name cleared, the form is refused as incomplete and Login stays on top.
            phone.Type(entries[2], "");
            phone.Click(phone.Ui(() => Phone.All<Button>(login).Last()));
            phone.SeeToast("تاكد من إكمال البيانات");
            Assert.IsType<Login>(phone.Top);
        }

        [Fact]
        public void SignInOpensTheMenuAsTheUserAndARestartKeepsIt()
        {
            var email = Guid.NewGuid() + "@example.com";
            // From a fresh start the user is a guest, so a guarded entry asks to sign in, and
            // accepting leads to Login.
            var id = phone.Registered(email, "secret", "نورة");
            phone.Start();
            phone.Menu("الطلبات");
            phone.Answer(true);
            phone.Until(() => phone.Top is Login, "Login after Go");

            phone.SignIn((Login)phone.Top, email, "secret");

            phone.Until(() => phone.Top is menu, "menu after signing in");
            Assert.Equal(id, UserData.Id_User);
            var side = ((MasterDetailPage)phone.Top).Master;
            Assert.Equal("نورة", phone.Ui(() => side.FindByName<Label>("userName").Text));
            Assert.Equal("تسجيل الخروج", phone.Ui(() => side.FindByName<Label>("login").Text));
            // A restart without wiping keeps the data folder and the UserData statics; the user is
            // still signed in with the same id and name.
            phone.Start(fresh: false);
            Assert.Equal(id, UserData.Id_User);
            Assert.Equal("نورة", UserData.Name);
        }

        [Fact]
        public void SignInRefusesAWrongPasswordAndAnEmptyField()
        {
            var email = Guid.NewGuid() + "@example.com";
            phone.Registered(email, "secret", "هند");
            var login = phone.OpenLogin();

            // A wrong password and an empty one give different toasts. Neither signs in, so
            // Id_User stays 0.
            phone.SignIn(login, email, "wrong");
            phone.SeeToast("البريد الإلكتروني أو كلمة السر غير صحيحة");
            phone.SignIn(login, email, "");
            phone.SeeToast("تاكد من إكمال البيانات");
            Assert.IsType<Login>(phone.Top);
            Assert.Equal(0, UserData.Id_User);
        }

        [Fact]
        public void GuestEntryOpensTheMenuAndLogOutDropsTheUserAndTheCart()
        {
            var login = phone.OpenLogin();
            // The skip label is found by its translated key. Skipping enters the menu as a guest
            // with Id_User 0, and the login label shows the sign-up text.
            phone.Tap(phone.Ui(() => Phone.All<Label>(login).First(l => l.Text == phone.T("LoginSkip"))));
            phone.Until(() => phone.Top is menu, "menu after skipping");
            Assert.Equal(0, UserData.Id_User);
            Assert.Equal("التسجيل", phone.Ui(() => ((MasterDetailPage)phone.Top).Master.FindByName<Label>("login").Text));

            var email = Guid.NewGuid() + "@example.com";
            phone.Registered(email, "secret", "فهد");
            login = phone.OpenLogin();
            phone.SignIn(login, email, "secret");
            phone.Until(() => phone.Top is menu, "menu after signing in");
            // A cart line of 2 x 20 is written straight into SQLite so that log out has a cart to
            // drop.
            phone.Ui(() => { var item = new OrderItem { product_id = 1, Price = 20, Quantity = 2 }; SqliteService.InsertOrReplace(ref item); });

            // While signed in, the same login label logs out: Login comes on top, and both the
            // User and OrderItem tables are gone.
            phone.Tap(phone.Ui(() => ((MasterDetailPage)phone.Top).Master.FindByName<Label>("login")));

            Assert.IsType<Login>(phone.Top);
            Assert.False(phone.Ui(() => SqliteService.IsExists("User")));
            Assert.False(phone.Ui(() => SqliteService.IsExists("OrderItem")));

            // After a restart the user is still a guest, so the guarded entry asks again.
            phone.Start(fresh: false);
            phone.Menu("الطلبات");
            phone.Answer(false);
            Assert.IsType<menu>(phone.Top);
        }

        [Fact]
        public void LanguageSwitchRebuildsTheMenuInEnglishKeepsItOnTheStoredUserAndAcrossRestarts()
        {
            var email = Guid.NewGuid() + "@example.com";
            var id = phone.Registered(email, "secret", "ليلى");
            phone.SignIn(phone.OpenLogin(), email, "secret");
            phone.Until(() => phone.Top is menu, "menu after signing in");

            // The English entry sets en-US on the main thread and on the stored user. It also
            // rebuilds the menu in English, with the Arabic entry last for switching back, and
            // relabels the detail's button.
            phone.Menu("English");

            Assert.Equal("en-US", phone.Ui(() => Thread.CurrentThread.CurrentCulture.Name));
            Assert.Equal("en-US", phone.Ui(() => SqliteService.GetOneObject<User>().CurrentCulture));
            var entries = phone.Ui(() => ((MasterDetailPage)phone.Top).Master.FindByName<ListView>("listV").ItemsSource.Cast<Models.MenuItem>().Select(i => i.Name).ToArray());
            Assert.Equal(new[] { "New Order", "Orders", "My Cart", "Discount Code", "Personal Information", "About Zafira", "Water Benefits", "Contact us", "Share App", "العربية" }, entries);
            Assert.Equal("New order", phone.Ui(() => Phone.All<Button>(((MasterDetailPage)phone.Top).Detail).Single().Text));

            // The culture survives a restart, and switching back to Arabic stores ar-SA on the
            // same user.
            phone.Start(fresh: false);
            Assert.Equal("en-US", phone.Ui(() => Thread.CurrentThread.CurrentCulture.Name));
            Assert.Equal(id, UserData.Id_User);
            phone.Menu("العربية");
            Assert.Equal("ar-SA", phone.Ui(() => SqliteService.GetOneObject<User>().CurrentCulture));
            Assert.Equal(id, UserData.Id_User);
        }

        [Fact]
        public void ShareSendsTheAppsMessageForTheCulture()
        {
            // The share stub prints the title, text and link after a "[share] " prefix. Printed
            // strips that prefix, so the line is matched whole.
            phone.Start();
            phone.Menu("مشاركة التطبيق");
            Assert.Contains("تطبيق مياه زافيرا: أهلا بك في مصنع مياه زافيرا https://play.google.com/store/apps/details?id=com.example.zafirawater", phone.Printed("[share] "));
        }
    }
}
