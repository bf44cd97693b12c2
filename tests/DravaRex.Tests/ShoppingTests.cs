/*
 * Exercises the products page, the cart kept in local SQLite, the cart page and checkout through
 * the shared Phone fixture. The helpers build on each other: Products opens a loaded products
 * page, Cart adds items and opens the cart, and Checkout carries that cart on to the order page.
 * Row controls are reached by index inside each cell's Frame and Grid, and cart state is read
 * directly through SqliteService. The expected amounts come from product one at 20, product three
 * at 15 and product four at 12.5, with VAT at 5% on the cart page.
 */
using System;
using System.Linq;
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
    /// Products and the local cart, the cart page, and checkout.
    /// </summary>
    [Collection("app")]
    public class ShoppingTests
    {
        private readonly Phone phone;

        public ShoppingTests(Phone phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// A fresh start, signed in as a new user, on the products page with its list loaded.
        /// </summary>
        private ItemsPage Products(bool signedIn = true)
        {
            // With signedIn false the app starts as a guest, and the cart's complete button then
            // sends the user to Login.
            if (signedIn)
                phone.SignedIn("عميل");
            else
                phone.Start();
            phone.Menu("إنشاء طلبية");
            var page = Assert.IsType<ItemsPage>(phone.Top);
            // Waits for all four products to load; the row indexes used below, 0 to 3, depend on
            // that count.
            phone.Until(() => List(page).ItemsSource is System.Collections.Generic.List<OrderItem> items && items.Count == 4, "the products");
            return page;
        }

        /// <summary>
        /// The products page and the cart page both name their list listView, so one lookup serves
        /// both.
        /// </summary>
        private static ListView List(Page page) => page.FindByName<ListView>("listView");

        /// <summary>
        /// A product row's part: 5 the minus, 6 the quantity entry, 7 the plus.
        /// </summary>
        private View Part(ItemsPage page, int row, int index) =>
            phone.Ui(() => ((Grid)((Frame)((ViewCell)phone.Row(List(page), row)).View).Content).Children[index]);

        /// <summary>
        /// Single throws if the product has no stored row or more than one, so it also checks that
        /// quantities are merged into one row per product.
        /// </summary>
        private int Stored(int productId) => phone.Ui(() => SqliteService.GetList<OrderItem>().Single(x => x.product_id == productId).Quantity);

        private string Label(Page page, string name) => phone.Ui(() => page.FindByName<Label>(name).Text);

        /// <summary>
        /// Two of the first product (20) and one of the third (15) in the cart, then the cart, once
        /// the products page behind it has reloaded.
        /// </summary>
        private CartPage Cart(bool signedIn = true)
        {
            // Two plus taps on row 0 and one on row 2 give 2 × 20 + 1 × 15 = 55, the subtotal that
            // the cart and checkout tests expect.
            var page = Products(signedIn);
            phone.Tap(Part(page, 0, 7));
            phone.Tap(Part(page, 0, 7));
            phone.Tap(Part(page, 2, 7));
            OpenCart(page, () => phone.Toolbar(page, 0));
            return Assert.IsType<CartPage>(phone.Top);
        }

        /// <summary>
        /// Opens the cart from the products page, and waits for that page to reload behind it.
        /// </summary>
        private void OpenCart(ItemsPage page, Action open)
        {
            // Keep the current ItemsSource; the reload replaces it with a new list, and the wait
            // below uses that change to detect the reload.
            var shown = phone.Ui(() => List(page).ItemsSource);
            open();
            // Waiting here stops the products reload from overlapping the next steps on the cart
            // page.
            phone.Until(() => List(page).ItemsSource != shown, "the products reloaded");
        }

        [Fact]
        public void ProductsPlusMinusAndTypedQuantitiesAreSavedTotalledAndMergedOnReopening()
        {
            var page = Products();
            // Three plus taps and one minus leave 2 of product one, and 2 × 20 gives the 40
            // checked below.
            phone.Tap(Part(page, 0, 7));
            phone.Tap(Part(page, 0, 7));
            phone.Tap(Part(page, 0, 7));
            phone.Tap(Part(page, 0, 5));
            Assert.Equal(2, Stored(1));
            Assert.Equal("40 ر.س", Label(page, "Cart_Price_AR"));
            // Typing 4 into row 3 sets product four directly, and the total moves from 40 to 90,
            // which puts product four at 12.5 each.
            phone.Type((Entry)Part(page, 3, 6), "4");
            Assert.Equal(4, Stored(4));
            Assert.Equal("90 ر.س", Label(page, "Cart_Price_AR"));

            // Reopening the page must merge the stored quantities into the fresh list: rows 0 and
            // 3 keep 2 and 4, and the others stay at 0.
            phone.Menu("إنشاء طلبية");
            page = Assert.IsType<ItemsPage>(phone.Top);
            phone.Until(() => Label(page, "Cart_Price_AR") == "90 ر.س", "the saved total");
            var items = phone.Ui(() => (System.Collections.Generic.List<OrderItem>)List(page).ItemsSource);
            Assert.Equal(new[] { 2, 0, 0, 4 }, items.Select(x => x.Quantity));
            Assert.Equal("2", phone.Ui(() => ((Entry)Part(page, 0, 6)).Text));

            // Four minus taps bring product four from 4 to 0, and at 0 its stored row is removed
            // instead of being kept with quantity 0.
            phone.Tap(Part(page, 3, 5));
            phone.Tap(Part(page, 3, 5));
            phone.Tap(Part(page, 3, 5));
            phone.Tap(Part(page, 3, 5));
            Assert.DoesNotContain(phone.Ui(() => SqliteService.GetList<OrderItem>()), x => x.product_id == 4);
        }

        [Fact]
        public void ProductRowsPutThePriceAndTheNameInTheCultureColumns()
        {
            phone.Start();
            phone.Menu("English");
            phone.Menu("New Order");
            var page = Assert.IsType<ItemsPage>(phone.Top);
            phone.Until(() => List(page).ItemsSource is System.Collections.Generic.List<OrderItem>, "the products");
            // In English the price is in column 1 and the name in column 0.
            Assert.Equal("20 R.S", phone.Ui(() => ((Label)Part(page, 0, 0)).Text));
            Assert.Equal(1, phone.Ui(() => Grid.GetColumn(Part(page, 0, 0))));
            Assert.Equal(0, phone.Ui(() => Grid.GetColumn(Part(page, 0, 1))));
        }

        [Fact]
        public void CartButtonOpensTheCartOrSaysItIsEmpty()
        {
            var page = Products();
            // With an empty cart the toolbar cart button only shows the empty-cart toast, and the
            // products page stays on top.
            phone.Toolbar(page, 0);
            phone.SeeToast("لا توجد منتجات في السلة");
            Assert.IsType<ItemsPage>(phone.Top);

            phone.Tap(Part(page, 0, 7));
            // This is the second way into the cart: the single button in Detail instead of the
            // toolbar.
            OpenCart(page, () => phone.Click(phone.Ui(() => Phone.All<Button>(page.Detail).Single())));
            Assert.IsType<CartPage>(phone.Top);
        }

        [Fact]
        public void CartShowsItemsWithVatAndDeletesAfterTheAlert()
        {
            var cart = Cart();
            var rows = phone.Ui(() => ((System.Collections.Generic.List<OrderItem>)List(cart).ItemsSource).Select(x => x.product_id).ToArray());
            // Only products with a quantity are listed, in product order, 1 then 3.
            Assert.Equal(new[] { 1, 3 }, rows);
            Assert.Equal("55 ر.س", Label(cart, "Cart_Price_AR"));
            // VAT at 5% of 55 is 2.75, for a total of 57.75; the Arabic decimal separator is
            // swapped for a dot so the comparison does not depend on culture formatting.
            Assert.Equal("2.75 ر.س", Label(cart, "Value_Added_AR").Replace('٫', '.'));
            Assert.Equal("57.75 ر.س", Label(cart, "Total_AR").Replace('٫', '.'));

            var delete = phone.Ui(() => ((Grid)((Frame)((ViewCell)phone.Row(List(cart), 1)).View).Content).Children.OfType<FFImageLoading.Svg.Forms.SvgCachedImage>().Single());
            phone.Tap(delete);
            // Declining the alert keeps both items.
            phone.Answer(false);
            // Cart contents are counted by IsVisible, not by the number of stored rows.
            Assert.Equal(2, phone.Ui(() => SqliteService.GetList<OrderItem>().Count(x => x.IsVisible)));
            phone.Tap(delete);
            phone.Answer(true);
            phone.SeeToast("تمت الحذف من السلة بنجاح");
            Assert.Equal(new[] { 1 }, phone.Ui(() => SqliteService.GetList<OrderItem>().Where(x => x.IsVisible).Select(x => x.product_id)));
            // With product three removed: 40, VAT 2, total 42.
            Assert.Equal("40 ر.س", Label(cart, "Cart_Price_AR"));
            Assert.Equal("2 ر.س", Label(cart, "Value_Added_AR"));
            Assert.Equal("42 ر.س", Label(cart, "Total_AR"));

            phone.Tap(phone.Ui(() => ((Grid)((Frame)((ViewCell)phone.Row(List(cart), 0)).View).Content).Children.OfType<FFImageLoading.Svg.Forms.SvgCachedImage>().Single()));
            phone.Answer(true);
            // Deleting the last row empties the visible cart; the complete button then refuses
            // with the empty-cart toast and the cart stays on top.
            phone.Until(() => SqliteService.GetList<OrderItem>().Count(x => x.IsVisible) == 0, "the cart emptied");
            phone.Click(phone.Ui(() => Phone.All<Button>(cart.Detail).First()));
            phone.SeeToast("لا توجد منتجات في السلة");
            Assert.IsType<CartPage>(phone.Top);
        }

        [Fact]
        public void CartCancelEmptiesItAndCompleteSendsAGuestToLoginAndAUserToCheckout()
        {
            var cart = Cart();
            // The last button in Detail cancels the cart: it returns to the menu and leaves no
            // OrderItem stored.
            phone.Click(phone.Ui(() => Phone.All<Button>(cart.Detail).Last()));
            Assert.IsType<menu>(phone.Top);
            Assert.False(phone.Ui(() => SqliteService.IsExists("OrderItem")));

            // A guest who completes the cart is sent to Login with a toast instead of going to
            // checkout.
            cart = Cart(signedIn: false);
            phone.Click(phone.Ui(() => Phone.All<Button>(cart.Detail).First()));
            phone.Until(() => phone.Top is Login, "Login for a guest");
            phone.SeeToast("يجب عليك التسجيل اولا ..........");

            cart = Cart();
            phone.Click(phone.Ui(() => Phone.All<Button>(cart.Detail).First()));
            phone.Until(() => phone.Top is OrderEnd, "checkout");
        }

        private OrderEnd Checkout()
        {
            var cart = Cart();
            phone.Click(phone.Ui(() => Phone.All<Button>(cart.Detail).First()));
            phone.Until(() => phone.Top is OrderEnd, "checkout");
            return (OrderEnd)phone.Top;
        }

        [Fact]
        public void CheckoutPostsTheOrderEmptiesTheCartAndOpensTheMenu()
        {
            var checkout = Checkout();
            var map = phone.Ui(() => checkout.FindByName<Map>("MyMap"));
            // Before any GPS fix or tap, the map holds a single pin at a fixed default position.
            Assert.Equal(new Position(24.739143, 46.8842807), phone.Ui(() => map.Pins.Single().Position));
            // Changing the region after picking a city leaves no valid city, so the save below is
            // refused until a city in the new region is picked.
            phone.Pick(checkout.FindByName<Picker>("p_list"), "منطقة الرياض");
            phone.Pick(checkout.FindByName<Picker>("c_list"), "الخرج");
            phone.Pick(checkout.FindByName<Picker>("p_list"), "المنطقة الشرقية");
            phone.Type(checkout.FindByName<Entry>("address"), "حي الراكة");
            phone.Type(checkout.FindByName<Entry>("Notes"), "بعد العصر");
            phone.Click(phone.Ui(() => Phone.All<Button>(checkout).Single()));
            phone.SeeToast("تاكد من إكمال البيانات");
            Assert.IsType<OrderEnd>(phone.Top);
            phone.Pick(checkout.FindByName<Picker>("c_list"), "الخبر");
            // A long press on the map sets the delivery point that is sent with the order.
            phone.Ui(() => map.SendMapLongClicked(new Position(26.28, 50.2)));
            phone.Click(phone.Ui(() => Phone.All<Button>(checkout).Single()));

            phone.Until(() => phone.Top is menu, "menu after the order");
            phone.SeeToast("تمت العملية بنجاح");
            Assert.False(phone.Ui(() => SqliteService.IsExists("OrderItem")));
            // Reads the signed-in user's orders back from the server, and exactly one is expected.
            var order = Newtonsoft.Json.JsonConvert.DeserializeObject<Order[]>(phone.Get("order/get/" + UserData.Id_User)).Single();
            // The order total is 55, the subtotal 2 × 20 + 1 × 15, without the VAT the cart page
            // adds.
            Assert.Equal(55, order.Total);
            Assert.Equal(new[] { 2, 1 }, order.OrderItems.Select(x => x.Quantity));
            // Region and city are sent as ids, not as the names shown in the pickers.
            Assert.Equal("3", order.place_Id);
            Assert.Equal("32", order.cityId);
            Assert.Equal("حي الراكة", order.address);
            Assert.Equal("بعد العصر", order.Notes);
            // The coordinates are sent as strings and come from the long press, not from the
            // default pin.
            Assert.Equal("26.28", order.map_lat);
            Assert.Equal("50.2", order.map_lng);
        }

        [Fact]
        public void CheckoutTakesTheGpsPositionAndRefusesAnOrderWithoutAddress()
        {
            // Sets the position the app reads as its GPS fix; the finally block clears it so later
            // tests in the collection do not pick it up.
            Environment.SetEnvironmentVariable("DRAVAREX_GPS", "26.3,50.1");
            try
            {
                var checkout = Checkout();
                var map = phone.Ui(() => checkout.FindByName<Map>("MyMap"));
                // The GPS pin, labelled Current, appears after the page opens, and the map is then
                // centred on it.
                phone.Until(() => map.Pins.Any(p => p.Label == "Current"), "the GPS pin");
                Assert.Equal(new Position(26.3, 50.1), phone.Ui(() => map.VisibleRegion.Center));
                phone.Pick(checkout.FindByName<Picker>("p_list"), "منطقة الرياض");
                phone.Pick(checkout.FindByName<Picker>("c_list"), "الخرج");
                // Region and city are set but the address is empty, so the order must be refused.
                phone.Click(phone.Ui(() => Phone.All<Button>(checkout).Single()));

                phone.SeeToast("تاكد من إكمال البيانات");
                Assert.IsType<OrderEnd>(phone.Top);
                // The refusal posts nothing to the server, and the local cart is kept.
                Assert.Equal("[]", phone.Get("order/get/" + UserData.Id_User));
                Assert.True(phone.Ui(() => SqliteService.IsExists("OrderItem")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DRAVAREX_GPS", null);
            }
        }
    }
}
