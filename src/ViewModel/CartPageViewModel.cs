/*
 * Backs the cart screen. It reads the locally stored order items, totals them into a fresh Order,
 * and builds count and price labels for the current culture. It also exposes commands that send,
 * clear or shrink the cart. getData runs once from the constructor and again whenever updateData
 * fires, each time replacing order and raising a change event for all properties. Completing posts
 * the order only for a signed-in user with a connection, and clears the local OrderItem table only
 * when the server answers true. Cancelling clears that table without any server call.
 */
using Acr.UserDialogs;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views;
using DravaRex.Views.Registration;
using Plugin.Connectivity;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Xamarin.Forms;

namespace DravaRex.ViewModel
{
    class CartPageViewModel : INotifyPropertyChanged
    {

        public Order order { get; set; }
        /// <summary>
        /// Label_Cart_C0 and Label_Cart_C1 are always set as a pair, 1 and 0 for English and 0 and
        /// 1 for ar-SA, so they always hold opposite values.
        /// </summary>
        public Int32 Label_Cart_C0 { get; set; }
        public Int32 Label_Cart_C1 { get; set; }
        public String Label_Cart_Count { get; set; }
        public String Label_Cart_Price { get; set; }

        public TextAlignment HorizontalAlignment { get; set; }

        public Command Complete_process { get; set; }
        public Command Cancel_process { get; set; }
        public Command deleteItem_process { get; set; }
        public Command updateData { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public CartPageViewModel()
        {
            try
            {
                Complete_process = new Command(Command_Complete_process);
                Cancel_process = new Command(Command_Cancel_process);
                deleteItem_process = new Command(Command_deleteItem_process);
                // The first getData call runs inside the constructor, before any handler can be
                // attached, so its change event reaches nobody and the view reads the values when
                // it binds. updateData then wraps the same method for later refreshes.
                getData();
                updateData = new Command(getData);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Replaces order with a fresh object each call and then tells the bound view that every
        /// property changed, so it shows the new items and totals.
        /// </summary>
        void getData()
        {
            // A new Order on every load means nothing from an earlier load, such as the IdUser or
            // Date stamped by a previous complete attempt, carries over.
            order = new Order();

            // Each local row is one OrderItem, and the sum of their Total values becomes the order
            // total. Rows totalling 10 and 5.5 give 15.5, so the labels read 2 products and 15.5
            // R.S. An empty table sums to 0.
            order.OrderItems = SqliteService.GetList<OrderItem>();
            order.Total = order.OrderItems.Sum(x => x.Total);

            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
            {
                Label_Cart_C0 = 1;
                Label_Cart_C1 = 0;
                Label_Cart_Count = order.OrderItems.Count + " products";
                Label_Cart_Price = order.Total + " R.S";
            }
            else
            {
                Label_Cart_C0 = 0;
                Label_Cart_C1 = 1;
                Label_Cart_Count = order.OrderItems.Count + " منتجات ";
                Label_Cart_Price = order.Total + " ر.س";

            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
        async void Command_Complete_process()
        {
            try
            {
                // An Id_User of 0 counts as not signed in. The code shows a toast, pushes Login on
                // the current navigation stack, and returns before sending anything.
                if (UserData.Id_User == 0)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.Toast("You must register first .........", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("يجب عليك التسجيل اولا ..........", TimeSpan.FromSeconds(5));

                    }
                    await Application.Current.MainPage.Navigation.PushAsync(new Login());
                    return;
                }
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.ShowLoading("Please Wait ...");
                    }
                    else
                    {
                        UserDialogs.Instance.ShowLoading("إنتظر من فضلك");
                    }
                    var apiService = new ApiService();
                    // The user id and the date are stamped on just before sending. The date uses
                    // the current culture's short date format, so its text differs between
                    // cultures.
                    order.IdUser = UserData.Id_User;
                    order.Date = DateTime.Now.ToShortDateString();

                    // The server answers with a Boolean. False is handled like an error and leaves
                    // the local cart intact, so the user can try again.
                    var isSaveData = await apiService.GetOneWithPost<Boolean, Order>(order, "order", "add");
                    if (isSaveData)
                    {
                        SqliteService.DropTable<OrderItem>();

                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        {
                            UserDialogs.Instance.Toast("Successfully  Complete process", TimeSpan.FromSeconds(5));
                        }
                        else
                        {
                            UserDialogs.Instance.Toast("تمت العملية بنجاح", TimeSpan.FromSeconds(5));

                        }
                        UserDialogs.Instance.HideLoading();

                        // Replacing MainPage with a new NavigationPage discards the whole previous
                        // navigation stack, including this cart page. The overlay is hidden just
                        // before this replacement.
                        Application.Current.MainPage = new NavigationPage(new menu());
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                        {
                            UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                        }
                        else
                        {
                            UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));

                    }
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception ex)
            {
                // An exception from the post lands here before DropTable runs, so the local cart
                // is kept.
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                {
                    UserDialogs.Instance.Toast("حدث خطأ : حاول مرة أخرى", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                }
                UserDialogs.Instance.HideLoading();
            }

        }

        /// <summary>
        /// Clears the cart without any server call and returns to a fresh menu root. A failure only
        /// shows a toast and stays on the current page.
        /// </summary>
        void Command_Cancel_process()
        {
            try
            {
                SqliteService.DropTable<OrderItem>();

                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.Toast("Successfully Complete Process", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast("تمت العملية بنجاح", TimeSpan.FromSeconds(5));

                }
                Application.Current.MainPage = new NavigationPage(new menu());
            }
            catch (Exception ex)
            {

                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                {
                    UserDialogs.Instance.Toast("حدث خطأ : حاول مرة أخرى", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                }
            }
        }
        /// <summary>
        /// The command parameter must be the Image whose BindingContext is the cart row. Any other
        /// sender fails the cast and ends in the catch with an error toast.
        /// </summary>
        void Command_deleteItem_process(object sender)
        {
            try
            {
                var item = (OrderItem)((Image)sender).BindingContext;

                // Removes only this row from the local table. order, the total and the labels keep
                // their old values until getData runs again.
                SqliteService.Delete(ref item);
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.Toast("Successfully delete from the Cart", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast("تمت الحذف من السلة بنجاح", TimeSpan.FromSeconds(5));

                }

            }
            catch (Exception ex)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                {
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));

                }
                else
                {
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                }

            }
        }

    }
}
