/*
 * Places orders straight through the test API's order/add endpoint for a user signed in through
 * the app, then checks how the app shows them. The checks cover the history list, the details
 * page, the rating popup and the discount-code popup. Answers from order/get are the reference the
 * screens are compared with, and they also show whether a rating was saved. Popups are followed
 * through the stub's PopupNavigation stack, whose last entry is the one on top. List rows are
 * awaited before a row is read or tapped, since the list fills after the page opens.
 */
using System.Linq;
using DravaRex.Views;
using DravaRex.Views.Order;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace DravaRex.Tests
{
    /// <summary>
    /// Order history and details, rating, and discount codes.
    /// </summary>
    [Collection("app")]
    public class OrderTests
    {
        private readonly Phone phone;

        public OrderTests(Phone phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// A signed-in user with one order of two products (2 x 20 and 1 x 15), on its details.
        /// </summary>
        private OrderDetails Details(out int userId)
        {
            userId = phone.SignedIn("مريم");
            // The total 55 is 2 x 20 + 1 x 15, and the details page is later expected to list
            // these two names.
            phone.Post("order/add", "{\"IdUser\":" + userId + ",\"Total\":55,\"OrderItems\":[{\"product_id\":1,\"Name\":\"مياه 200 مل\",\"Price\":20,\"Quantity\":2},{\"product_id\":3,\"Name\":\"مياه 600 مل\",\"Price\":15,\"Quantity\":1}]}");
            phone.Menu("الطلبات");
            var history = Assert.IsType<OrderHistory>(phone.Top);
            var list = phone.Ui(() => history.FindByName<ListView>("listView"));
            // Exactly one row is awaited, because the new user has only this order.
            phone.Until(() => list.ItemsSource != null && list.ItemsSource.Cast<object>().Count() == 1, "the user's order");
            phone.TapRow(list, 0);
            return Assert.IsType<OrderDetails>(phone.Top);
        }

        /// <summary>
        /// The top of the popup stack, or null when no popup is open, read on the main thread.
        /// </summary>
        private Rg.Plugins.Popup.Pages.PopupPage Popup => phone.Ui(() => PopupNavigation.PopupStack.LastOrDefault());

        [Fact]
        public void HistoryListsTheUsersOrdersAndATappedOrderOpensItsDetails()
        {
            var userId = phone.SignedIn("مريم");
            phone.Post("order/add", "{\"IdUser\":" + userId + ",\"Total\":20,\"OrderItems\":[]}");
            // An order for user 0 is added beside the user's own. The API lists only the user's
            // order, and the row is checked against it: status New, then its code and date.
            phone.Post("order/add", "{\"IdUser\":0,\"Total\":20,\"OrderItems\":[]}");
            phone.Menu("الطلبات");
            var history = Assert.IsType<OrderHistory>(phone.Top);
            var list = phone.Ui(() => history.FindByName<ListView>("listView"));
            phone.Until(() => list.ItemsSource != null, "the orders");
            var order = (JObject)JArray.Parse(phone.Get("order/get/" + userId)).Single();
            var texts = phone.Ui(() => Phone.All<Label>(((ViewCell)phone.Row(list, 0)).View).Select(l => l.Text).ToArray());
            Assert.Equal(new[] { "New", (string)order["Code"], (string)order["Date"] }, texts);

            // Details starts afresh with a new user, so userId is replaced. The count shows 2 for
            // two lines even though the units total 3, and the price is the posted 55.
            var details = Details(out userId);
            Assert.Equal("2منتجات", phone.Ui(() => details.FindByName<Label>("Raiting_Count").Text));
            Assert.Equal("55 ر.س", phone.Ui(() => details.FindByName<Label>("Raiting_Price").Text));
            var items = phone.Ui(() => details.FindByName<ListView>("listView").ItemsSource.Cast<Models.OrderItem>().Select(x => x.Name).ToArray());
            Assert.Equal(new[] { "مياه 200 مل", "مياه 600 مل" }, items);
        }

        [Fact]
        public void RatingPostsTheStarsAndNotesThenOpensTheMenu_WithoutAStarItSaysIncomplete()
        {
            var details = Details(out var userId);
            phone.Click(phone.Ui(() => Phone.All<Button>(details).Single()));
            var popup = Assert.IsType<RaitingPagePopup>(Popup);
            var send = phone.Ui(() => Phone.All<Button>(popup).Single());

            // Sending with no star picked is refused as incomplete, and the order on the server
            // still has no Rate.
            phone.Click(send);
            phone.SeeToast("تاكد من إكمال البيانات");
            Assert.Null(JArray.Parse(phone.Get("order/get/" + userId)).Single()["Rate"]);

            // Tapping the fourth label in the rate1 view gives a rating of 4.
            phone.Tap(phone.Ui(() => Phone.All<Label>(popup.FindByName<View>("rate1")).ElementAt(3)));
            phone.Type(phone.Ui(() => Phone.All<Entry>(popup).Single()), "خدمة ممتازة");
            phone.Click(send);

            // A saved rating closes the popup and returns to the menu, and the order on the server
            // then holds both the stars and the note.
            phone.Until(() => phone.Top is menu, "menu after rating");
            phone.SeeToast("تم حفظ التقييم شكرا لك ..");
            Assert.Null(Popup);
            var order = JArray.Parse(phone.Get("order/get/" + userId)).Single();
            Assert.Equal(4, (float)order["Rate"]);
            Assert.Equal("خدمة ممتازة", (string)order["RateNotes"]);
        }

        [Fact]
        public void DiscountCodeSucceedsOnceThenIsUsedAndUnknownOrEmptyCodesAreRefused()
        {
            phone.SignedIn("سلمان");
            phone.Menu("أكواد الخصم");
            var popup = Assert.IsType<DiscountPagePopup>(Popup);
            // An empty code and then an unknown one each get their own refusal. WATER10 succeeds,
            // and the popup's closing is awaited because it may come after the toast.
            phone.Click(phone.Ui(() => Phone.All<Button>(popup).Single()));
            phone.SeeToast("تاكد من إكمال البيانات");
            phone.Type(phone.Ui(() => Phone.All<Entry>(popup).Single()), "NOPE");
            phone.Click(phone.Ui(() => Phone.All<Button>(popup).Single()));
            phone.SeeToast("لقد أدخلت كود خصم غير صالح !!!");
            phone.Type(phone.Ui(() => Phone.All<Entry>(popup).Single()), "WATER10");
            phone.Click(phone.Ui(() => Phone.All<Button>(popup).Single()));
            phone.SeeToast("تمت العملية بنجاح");
            phone.Until(() => Popup == null, "the popup closed");

            // The same code a second time is reported as used, and the popup stays open.
            phone.Menu("أكواد الخصم");
            popup = Assert.IsType<DiscountPagePopup>(Popup);
            phone.Type(phone.Ui(() => Phone.All<Entry>(popup).Single()), "WATER10");
            phone.Click(phone.Ui(() => Phone.All<Button>(popup).Single()));
            phone.SeeToast("كود الخصم هذا مستخدم من قبل");
            Assert.NotNull(Popup);
        }
    }
}
