/*
 * Backs the side menu. It builds ten two-language menu entries, each carrying a command, and sends
 * each command to a page. Every handler reads Thread.CurrentThread.CurrentCulture and treats only
 * the exact name "ar-SA" as Arabic, so FlowDirections, toasts and alerts all switch on that one
 * check. The gated handlers test the shared UserData.Id_User (above 0 means signed in) before they
 * check connectivity, and GoToLanguage and GoToLogout change that same state and the SQLite User
 * table. Some handlers push onto the current navigation stack, while others replace
 * Application.Current.MainPage with a new NavigationPage, which drops the back stack; each handler
 * wraps its body in a try/catch.
 */
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views;
using DravaRex.Views.Order;
using DravaRex.Views.Registration;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Globalization;

using Rg.Plugins.Popup.Services;
using Plugin.Share.Abstractions;
using Plugin.Share;
using Acr.UserDialogs;
using Xamarin.Forms;
using Plugin.Connectivity;
using MenuItem = DravaRex.Models.MenuItem;

namespace DravaRex.ViewModel
{
    class MenuViewModel
    {
        #region ##### Parameters #####
        /// <summary>
        /// If the constructor's try block throws before the list is reassigned, this empty
        /// collection is what remains.
        /// </summary>
        public ObservableCollection<MenuItem> list { get; set; } = new ObservableCollection<MenuItem>();
        public String Title { get; set; }
        public Command About_Command { get; set; }
        public Command Benefits_Command { get; set; }
        public Command NewOrder_Command { get; set; }
        public Command Orders_Command { get; set; }
        public Command Info_Command { get; set; }
        public Command Logout_Command { get; set; }
        public Command Cart_Command { get; set; }
        public Command Language_Command { get; set; }
        public Command Share_Command { get; set; }
        public Command Discount_Command { get; set; }
        public Command ManePage_Command { get; set; }
        /// <summary>
        /// Computed on every read from the current thread culture, with no change notification, so
        /// a bound view gets a new direction only when it reads the property again. Only the exact
        /// name "ar-SA" gives right-to-left; other Arabic culture names such as "ar-EG" give
        /// left-to-right.
        /// </summary>
        public FlowDirection FlowDirections
        {
            get
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    return FlowDirection.RightToLeft;
                else
                    return FlowDirection.LeftToRight;
            }
        }
        #endregion

        #region ##### Constructor #####
        public MenuViewModel()
        {
            try
            {
                // The commands must exist before the list initializer below runs, because each
                // MenuItem takes the command value current at that moment. Assigning a property
                // later would not update an item.
                About_Command = new Command(GoToAboutUs);
                Benefits_Command = new Command(GoToBenefits);
                Info_Command = new Command(GoToEditUserInfo);
                Orders_Command = new Command(GoToOrders);
                NewOrder_Command = new Command(GoToNewOrder);
                Logout_Command = new Command(GoToLogout);
                Cart_Command = new Command(GoToCart);
                Language_Command = new Command(GoToLanguage);
                Share_Command = new Command(GoToShare);
                Discount_Command = new Command(GoToDiscount);
                ManePage_Command = new Command(GoToManePage);
                // Ten entries in display order. Contact us gets an inline command with no
                // property, and Logout_Command and ManePage_Command are not in the list. The
                // language entry's two labels are swapped, so each language shows the name of the
                // language it switches to.
                list = new ObservableCollection<MenuItem>
                {
                    new MenuItem  {  Name_ar= "إنشاء طلبية",Name_en="New Order" , command = NewOrder_Command,Image = "newOrder.svg" },
                    new MenuItem  {  Name_ar= "الطلبات",Name_en="Orders" , command = Orders_Command,Image = "orders.svg" },
                    new MenuItem  {  Name_ar= "سلة المشتريات",Name_en="My Cart" , command = Cart_Command,Image = "NewCart.svg" },
                    new MenuItem  {  Name_ar= "أكواد الخصم",Name_en="Discount Code" , command = Discount_Command,Image = "discount.svg" },
                    new MenuItem  {  Name_ar= "البيانات الشخصية",Name_en="Personal Information" , command = Info_Command,Image = "userInfo.svg" },
                    new MenuItem  {  Name_ar= "عن زافيرا",Name_en="About Zafira" , command = About_Command,Image = "about.svg" },
                    new MenuItem  {  Name_ar= "فوائد المياه",Name_en="Water Benefits" , command = Benefits_Command,Image = "Benefit.svg" },
                    new MenuItem  {  Name_ar= "اتصل بنا",Name_en="Contact us" , command = new Command(GoToContactUs),Image = "ContactUs.svg" },
                    new MenuItem  {  Name_ar= "مشاركة التطبيق",Name_en="Share App", command = Share_Command,Image = "sharethis2.svg" },
                    new MenuItem  {  Name_ar= "English" ,Name_en="العربية", command = Language_Command,Image = "language.svg" },
                };
            }
            catch (Exception) { }
        }
        #endregion

        #region ##### Methods #####
        /// <summary>
        /// Pushes onto the current navigation stack rather than replacing the root. GoToContactUs
        /// and GoToBenefits open their pages the same way.
        /// </summary>
        private async void GoToAboutUs()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new AboutUs());
            }
            catch (Exception) { }
        }
        private async void GoToContactUs()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new ContactUs());
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Replaces the main page rather than pushing, so the menu becomes the new root and the
        /// back stack is discarded.
        /// </summary>
        private void GoToManePage()
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new menu());
            }
            catch (Exception) { }
        }
        private void GoToCart()
        {
            try
            {
                // There is no login check here. The cart page becomes the root whenever
                // SqliteService.IsExists("OrderItem") returns true.
                if (SqliteService.IsExists("OrderItem") == true)
                    Application.Current.MainPage = new NavigationPage(new CartPage());
                else
                {
                    // Otherwise the menu is made the root again, and a five-second toast in the
                    // current language says the cart is empty.
                    Application.Current.MainPage = new NavigationPage(new menu());
                    if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                        UserDialogs.Instance.Toast("لا توجد منتجات في السلة", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("There are no products in the cart", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Toggles between exactly two cultures. Anything other than "ar-SA" (including "en-GB")
        /// becomes "ar-SA", and "ar-SA" becomes "en-US".
        /// </summary>
        private void GoToLanguage()
        {
            try
            {
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    // Only the current thread's CurrentCulture is set; CurrentUICulture and other
                    // threads keep their values.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
                    // When a stored User row exists, the chosen culture goes both into the shared
                    // UserData and into the row, and UserData.Id_User is refreshed from that row.
                    // With no User row, only the thread culture changes.
                    if (SqliteService.IsExists("User"))
                    {
                        var user = SqliteService.GetOneObject<User>();
                        UserData.CurrentCulture = user.CurrentCulture = "ar-SA";
                        SqliteService.InsertOrReplace(ref user);
                        UserData.Id_User = user.UserId;
                    }
                    // The menu is rebuilt as a new root after the culture change, which discards
                    // the navigation stack.
                    Application.Current.MainPage = new NavigationPage(new menu());
                }
                else
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                    if (SqliteService.IsExists("User"))
                    {
                        var user = SqliteService.GetOneObject<User>();
                        UserData.CurrentCulture = user.CurrentCulture = "en-US";
                        SqliteService.InsertOrReplace(ref user);
                        UserData.Id_User = user.UserId;
                    }
                    Application.Current.MainPage = new NavigationPage(new menu());
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Both languages share the same store link; only the title and the text differ.
        /// </summary>
        private void GoToShare()
        {
            try
            {
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    CrossShare.Current.Share(new ShareMessage
                    {
                        Title = "Zafira Water App",
                        Text = "Welcome to Zafira Water Factory",
                        Url = "https://play.google.com/store/apps/details?id=com.example.zafirawater"
                    });
                }
                else
                {
                    CrossShare.Current.Share(new ShareMessage
                    {
                        Title = "تطبيق مياه زافيرا",
                        Text = "أهلا بك في مصنع مياه زافيرا",
                        Url = "https://play.google.com/store/apps/details?id=com.example.zafirawater"
                    });
                }
            }
            catch (Exception) { }
        }
        private async void GoToDiscount()
        {
            try
            {
                // The same signed-in test is used by GoToEditUserInfo and GoToOrders: an id of 0
                // or below means not logged in.
                if (UserData.Id_User > 0)
                {
                    // Opens as an animated popup over the current page, not as a navigation push.
                    if (CrossConnectivity.Current.IsConnected)
                        await PopupNavigation.PushAsync(new DiscountPagePopup(), true);
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    }
                }
                else
                {
                    var Answer = false;
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        Answer = await Application.Current.MainPage.DisplayAlert("Alert", "You must login first", "Go", "Cancel");
                    else
                        Answer = await Application.Current.MainPage.DisplayAlert("تنبيه", "يجب عليك تسجيل الدخول اولا", "اذهب", "الغاء الامر");
                    // DisplayAlert returns true for the accept button ("Go" or its Arabic
                    // equivalent). Cancel leaves the user on the current page.
                    if (Answer == true)
                    {
                        // Login replaces the whole stack as the new root.
                        Application.Current.MainPage = new NavigationPage(new Login());
                    }
                }
            }
            catch (Exception) { }
        }
        private async void GoToBenefits()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new WaterBenefit());
            }
            catch (Exception) { }
        }
        private async void GoToEditUserInfo()
        {
            try
            {
                if (UserData.Id_User > 0)
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        // Pushed onto the existing stack, unlike GoToOrders, which replaces the
                        // root page.
                        await Application.Current.MainPage.Navigation.PushAsync(new EditUserInfo());
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    }
                }
                else
                {
                    var Answer = false;
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        Answer = await Application.Current.MainPage.DisplayAlert("Alert", "You must login first", "Go", "Cancel");
                    else
                        Answer = await Application.Current.MainPage.DisplayAlert("تنبيه", "يجب عليك تسجيل الدخول اولا", "اذهب", "الغاء الامر");
                    if (Answer == true)
                    {
                        Application.Current.MainPage = new NavigationPage(new Login());
                    }
                }
            }
            catch (Exception) { }
        }
        private async void GoToOrders()
        {
            try
            {
                if (UserData.Id_User > 0)
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        // The order history replaces the main page, so the back stack is lost.
                        Application.Current.MainPage = new NavigationPage(new OrderHistory());
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    }
                }
                else
                {
                    var Answer = false;
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        Answer = await Application.Current.MainPage.DisplayAlert("Alert", "You must login first", "Go", "Cancel");
                    else
                        Answer = await Application.Current.MainPage.DisplayAlert("تنبيه", "يجب عليك تسجيل الدخول اولا", "اذهب", "الغاء الامر");
                    if (Answer == true)
                    {
                        Application.Current.MainPage = new NavigationPage(new Login());
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Needs only a connection. Unlike Orders, Discount and Personal Information, there is no
        /// login check.
        /// </summary>
        private void GoToNewOrder()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                    Application.Current.MainPage = new NavigationPage(new ItemsPage());
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Dropping the User table clears the stored culture and user id, and the in-memory id is
        /// reset so the login gates close. Dropping OrderItem empties the local cart.
        /// </summary>
        private void GoToLogout()
        {
            try
            {
                // The id is cleared before the tables are dropped, so even if a drop throws, the
                // login gates already treat the user as signed out.
                UserData.Id_User = 0;
                SqliteService.DropTable<User>();
                SqliteService.DropTable<OrderItem>();

                Application.Current.MainPage = new NavigationPage(new Login());
            }
            catch (Exception)
            {
                // A failed drop still ends on the Login page.
                Application.Current.MainPage = new NavigationPage(new Login());
            }
        }

        #endregion
    }
}
