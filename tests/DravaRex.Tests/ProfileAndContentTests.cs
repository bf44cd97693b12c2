/*
 * Drives the app through the shared Phone fixture to check three menu pages: profile editing, the
 * about and water-benefit slide carousels, and the contact form. Each test opens its page from the
 * menu and finds controls by name, or by position where a page has no names. The edit and contact
 * tests first press the button on an incomplete form and expect the incomplete-data toast. They
 * then complete the form and check the result on the server through Post, in the local SQLite
 * user, or in the fixture's message store. The class is in the "app" collection, so xUnit runs it
 * one test at a time with the other app tests.
 */
using System.Linq;
using CarouselView.FormsPlugin.Abstractions;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views;
using DravaRex.Views.Registration;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace DravaRex.Tests
{
    /// <summary>
    /// Profile edit, about, water benefits and contact us.
    /// </summary>
    [Collection("app")]
    public class ProfileAndContentTests
    {
        /// <summary>
        /// The fixture is injected by xUnit for the "app" collection, and each test in this class
        /// drives this one instance.
        /// </summary>
        private readonly Phone phone;

        public ProfileAndContentTests(Phone phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void ProfileEditShowsTheStoredProfileAndSavesTheChange_AnEmptyPasswordIsIncomplete()
        {
            var id = phone.SignedIn("عبدالله");
            phone.Menu("البيانات الشخصية");
            var edit = Assert.IsType<EditUserInfo>(phone.Top);
            var regions = phone.Ui(() => edit.FindByName<Picker>("p_list"));
            var cities = phone.Ui(() => edit.FindByName<Picker>("c_list"));
            // The city picker gets its selection after the page appears, so wait for it before
            // reading either picker.
            phone.Until(() => cities.SelectedIndex >= 0, "the user's city");
            Assert.Equal("منطقة الرياض", phone.Ui(() => regions.SelectedItem));
            Assert.Equal("الرياض", phone.Ui(() => cities.SelectedItem));
            Assert.Equal("عبدالله", phone.Ui(() => edit.FindByName<Entry>("fullname").Text));
            Assert.Equal("حي النخيل", phone.Ui(() => edit.FindByName<Entry>("address").Text));
            var map = phone.Ui(() => edit.FindByName<Map>("MyMap"));
            // The map should be centred on the stored location and carry a pin labelled Current at
            // the same point, 24.7, 46.8.
            Assert.Equal(new Position(24.7, 46.8), phone.Ui(() => map.VisibleRegion.Center));
            Assert.Contains(phone.Ui(() => map.Pins.ToList()), pin => pin.Label == "Current" && pin.Position.Equals(new Position(24.7, 46.8)));

            // Single fails the test if the page ever has more than one button.
            var button = phone.Ui(() => Phone.All<Button>(edit).Single());
            phone.Click(button);
            // Saving with only the prefilled fields is refused with the incomplete-data toast, and
            // the page stays open.
            phone.SeeToast("تاكد من إكمال البيانات");

            phone.Type(phone.Ui(() => edit.FindByName<Entry>("phone")), "0599999999");
            // The second Entry is taken by position, not by name; the server check below reads it
            // back as the password.
            phone.Type(phone.Ui(() => Phone.All<Entry>(edit).ElementAt(1)), "newsecret");
            phone.Click(button);

            phone.Until(() => phone.Top is menu, "menu after editing");
            phone.SeeToast("تم تعديل البيانات بنجاح");
            // Reads the user back from the server by id and checks the edited fields and the kept
            // ones; the city is stored as the id "11", not as its name.
            var server = JsonConvert.DeserializeObject<User>(phone.Post("user/data", "{\"UserId\":" + id + "}"));
            Assert.Equal("0599999999", server.phone);
            Assert.Equal("newsecret", server.password);
            Assert.Equal("عبدالله", server.fullname);
            Assert.Equal("11", server.cityId);
            // The local SQLite user must carry the new phone as well, so the edit is not only on
            // the server.
            Assert.Equal("0599999999", phone.Ui(() => SqliteService.GetOneObject<User>().phone));
        }

        [Fact]
        public void AboutAndWaterBenefitsShowTheSlidesAndTitlesInTheCurrentLanguage()
        {
            phone.Start();
            phone.Menu("عن زافيرا");
            var about = Assert.IsType<AboutUs>(phone.Top);
            Assert.Equal("عن نوفا", phone.Ui(() => about.Title));
            var carousel = phone.Ui(() => about.FindByName<CarouselViewControl>("carousel"));
            // The slides load after the page opens, so wait for all three before reading the first
            // title.
            phone.Until(() => carousel.ItemsSource.Cast<object>().Count() == 3, "the about slides");
            Assert.Equal("من نحن", phone.Ui(() => carousel.ItemsSource.Cast<SlideShow>().First().Title));

            // Goes back to the menu and switches language with the English entry, so the next page
            // opens in English.
            phone.Ui(() => Application.Current.MainPage.Navigation.PopAsync());
            phone.Menu("English");
            phone.Menu("Water Benefits");
            var water = Assert.IsType<WaterBenefit>(phone.Top);
            Assert.Equal("Water Benefits", phone.Ui(() => water.Title));
            carousel = phone.Ui(() => water.FindByName<CarouselViewControl>("carousel"));
            phone.Until(() => carousel.ItemsSource.Cast<object>().Count() == 3, "the water slides");
            // Joins the first slide's title and text so both are checked in one compare.
            var first = phone.Ui(() => carousel.ItemsSource.Cast<SlideShow>().Select(s => s.Title + ": " + s.Text).First());
            Assert.Equal("Mood: Drinking enough water helps you think clearly and keeps your mood up.", first);
        }

        [Fact]
        public void ContactUsSendsTheMessageAndCloses_AMissingFieldIsIncomplete()
        {
            phone.Start();
            phone.Menu("اتصل بنا");
            var contact = Assert.IsType<ContactUs>(phone.Top);
            var entries = phone.Ui(() => Phone.All<Entry>(contact).ToArray());
            // Count the messages before sending, to show that the refused attempt adds none.
            var messages = phone.Store.Messages.Count;
            // Entries are filled by position: name, phone, email and subject; the fifth, the
            // comment, stays empty for the first try.
            phone.Type(entries[0], "أحمد");
            phone.Type(entries[1], "0500000000");
            phone.Type(entries[2], "ahmad@example.com");
            phone.Type(entries[3], "توصيل");
            phone.Click(phone.Ui(() => Phone.All<Button>(contact).Single()));
            phone.SeeToast("تاكد من إكمال البيانات");
            Assert.Equal(messages, phone.Store.Messages.Count);

            phone.Type(entries[4], "متى يصل الطلب؟");
            phone.Click(phone.Ui(() => Phone.All<Button>(contact).Single()));

            // The complete form closes the page and returns to the menu; the expected toast text
            // ends with a space and is matched exactly.
            phone.Until(() => phone.Top is menu, "the menu after sending");
            phone.SeeToast("تم الارسال بنجاح ");
            var sent = phone.Store.Messages.Last();
            // The stored message is checked key by key, in the same order the entries were typed.
            Assert.Equal(new[] { "أحمد", "0500000000", "ahmad@example.com", "توصيل", "متى يصل الطلب؟" },
                new[] { "fullname", "phone", "email", "subject", "Comment" }.Select(k => (string)sent[k]));
        }
    }
}
