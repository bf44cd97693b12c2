/*
 * Shows the shopping cart kept in the local SQLite OrderItem table, totals it with a 5% tax, and
 * lets the user remove items, empty the cart or go on to checkout. The constructor calls getData,
 * which fills the shared order object and the price labels, and the delete and checkout handlers
 * then read that object. The layout is mirrored by a 180 degree Y rotation when
 * UserData.CurrentCulture is ar-SA, while the label and toast language follows the thread culture
 * instead. Each method catches every exception, and some show a toast when they do.
 */
using Acr.UserDialogs;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views.Registration;
using System;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DravaRex.Views.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPage : MasterDetailPage
    {
        public int Label_Cart_C0 { get; set; }
        public int Label_Cart_C1 { get; set; }
        public string Label_Cart_Count { get; set; }
        public string Label_Cart_Price { get; set; }
        /// <summary>
        /// Shared state: getData fills its OrderItems and Total, and Complete_process checks the
        /// item count and hands the whole object to OrderEnd.
        /// </summary>
        public Models.Order order { get; set; } = new Models.Order();
        //-------------------------------------------------------------
        public CartPage()
        {
            try
            {
                InitializeComponent();
                // Runs after InitializeComponent because it writes to the named XAML controls,
                // such as listView and the price labels.
                getData();
                Master = new SlideMenu();
                if (UserData.CurrentCulture == "ar-SA")
                {
                    // Turning the page, menu and detail by 180 degrees about the Y axis mirrors
                    // them for right-to-left reading.
                    this.RotateYTo(180);
                    Master.RotateYTo(180);
                    Detail.RotateYTo(180);
                    // Only one of the two label stacks is made visible, and getData writes only to
                    // the labels of the matching language.
                    StackLayoutAR.IsVisible = true;
                }
                else
                {
                    NavigationPage.SetHasBackButton(this, true);
                    NavigationPage.SetHasNavigationBar(this, true);
                    StackLayoutEN.IsVisible = true;
                }
            }
            catch (Exception)
            {}
        }
        //-------------------------------------------------------------
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // A new menu is built each time the page appears, so the rotation is applied
                // again. RotateYTo sets an absolute angle, so a page already at 180 stays
                // mirrored.
                Master = new SlideMenu();
                if (UserData.CurrentCulture == "ar-SA")
                {
                    this.RotateYTo(180);
                    Master.RotateYTo(180);
                    Detail.RotateYTo(180);
                }
                else
                {
                    NavigationPage.SetHasBackButton(this, true);
                    NavigationPage.SetHasNavigationBar(this, true);
                }
            }
            catch (Exception)
            {}
        }
        //-------------------------------------------------------------
        private void getData()
        {
            try
            {
                if (SqliteService.IsExists("OrderItem"))
                {
                    // Loads every stored row, then drops the ones marked invisible from the
                    // in-memory list only; the table itself is left unchanged.
                    order.OrderItems = SqliteService.GetList<OrderItem>();
                    order.OrderItems.RemoveAll(x => x.IsVisible == false);
                    listView.ItemsSource = order.OrderItems;
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name== "ar-SA")
                        UserDialogs.Instance.Toast("لا توجد منتجات في السلة", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("There are no products in the cart", TimeSpan.FromSeconds(5));
                    // With no cart table there is nothing to show, so the page closes once it has
                    // been pushed (this runs in the constructor), and the return skips the totals.
                    Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PopAsync());
                    return;
                }
                // The total covers only the visible items. Example: item totals of 40 and 60 give
                // Total 100, Tax 5 and a grand total of 105. An empty list sums to 0.
                order.Total = order.OrderItems.Sum(x => x.Total);
                double Tax = order.Total * .05;
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                {
                    Cart_Price_AR.Text = order.Total + " ر.س";
                    Value_Added_AR.Text = Tax + " ر.س";
                    // Addition runs left to right, so Total and Tax are added as numbers first and
                    // the currency text is appended afterwards.
                    Total_AR.Text = order.Total + Tax + " ر.س";
                }
                else
                {
                    Cart_Price_EN.Text = order.Total + " R.S";
                    Value_Added_EN.Text = Tax + " R.S";
                    Total_EN.Text = order.Total + Tax + " R.S";
                }
            }
            catch (Exception)
            { }
        }
        //-------------------------------------------------------------
        async void deleteProductToCart(object sender, EventArgs e)
        {
            try
            {
              // The tapped control's BindingContext is the list row it belongs to, which is the
              // OrderItem to delete.
              OrderItem product = (OrderItem)((View)sender).BindingContext;
                bool success;
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    success = await DisplayAlert("Alert", "are sure of the deleting process !!!", "Delete", "Cancel");
                else
                    success = await DisplayAlert("تنبيه", "هل انت متأكد من عملية الحذف !!!", "حذف", "إلغاء الامر");
                if (success)
                {
                    // After the row is deleted, getData reloads the list and recomputes every
                    // total. If the table disappears, it takes the empty-cart path and pops the
                    // page.
                    SqliteService.Delete(ref product);
                    getData();
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Successfully delete from the Cart", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تمت الحذف من السلة بنجاح", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
            }
        }
        //-------------------------------------------------------------
        async void Complete_process(object sender, EventArgs e)
        {
            try
            {
                // Checkout only continues while the cart table exists and holds visible items.
                if (SqliteService.IsExists("OrderItem") == false || order.OrderItems.Count == 0)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                        UserDialogs.Instance.Toast("لا توجد منتجات في السلة", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("There are no products in the cart", TimeSpan.FromSeconds(5));
                    return;
                }
                // An Id_User of 0 is treated as not logged in.
                if (UserData.Id_User == 0)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("You must register first .........", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("يجب عليك التسجيل اولا ..........", TimeSpan.FromSeconds(5));
                    // After Login is pushed, checkout stops here, and the user must press the
                    // button again.
                    await Application.Current.MainPage.Navigation.PushAsync(new Login());
                    return;
                }
                // OrderEnd receives the same order instance, whose Total does not include the tax.
                await Application.Current.MainPage.Navigation.PushAsync(new OrderEnd(order));                
            }
            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ : حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
            }
        }
        //-------------------------------------------------------------
        private void Cancel_process(object sender, EventArgs e)
        {
            try
            {
                // Dropping the whole table empties the cart, so IsExists("OrderItem") reports
                // false on later visits.
                SqliteService.DropTable<OrderItem>();
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    UserDialogs.Instance.Toast("Successfully Complete Process", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("تمت العملية بنجاح", TimeSpan.FromSeconds(5));
                // Replacing MainPage with a new NavigationPage discards the back stack, so the
                // user cannot navigate back to this cart.
                Application.Current.MainPage = new NavigationPage(new menu());
            }
            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ : حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
            }
        }
        //-------------------------------------------------------------
        void ShowSlideMenu(object sender, EventArgs e)
        {
            try
            {
                // Toggles the slide menu between open and closed.
                if (!IsPresented) IsPresented = true;
                else IsPresented = false;
            }
            catch (Exception)
            {}
        }
        //-------------------------------------------------------------
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                // Closes the menu so the page is not shown with it still open when the user
                // returns.
                IsPresented = false;
            }
            catch (Exception)
            {}
        }
    }
}
