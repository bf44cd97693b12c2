/*
 * Backs a product details page. The constructor copies the given OrderItem's name and info, adds a
 * currency suffix to its price for a label, and sets mirrored column indices. AddToCart stores the
 * item with the typed quantity in local SQLite. Adding first needs a user id other than 0, then a
 * connection, then a non-empty quantity. The loading dialog shown after the connection check is
 * hidden on every later branch, including the catch.
 */
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views.Registration;
using Plugin.Connectivity;
using Acr.UserDialogs;
using System;
using System.Threading;
using Xamarin.Forms;

namespace DravaRex.ViewModel
{
    class ProductInfoPageViewModel
    {
        #region ### Parameters ###
        public string Label_ProductInfo_Name { get; set; }
        public string Label_ProductInfo_Price { get; set; }
        public string Label_ProductInfo_Info { get; set; }
        public string Entry_ProductInfo_Quantity { get; set; }
        public int Grid_C0 { get; set; }
        public int Grid_C1 { get; set; }
        public Command AddToCart { get; set; }
        /// <summary>
        /// The item whose Quantity AddToCart sets before inserting it.
        /// </summary>
        public OrderItem item { get; set; }
        #endregion

        #region ### Constructor ###
        public ProductInfoPageViewModel(OrderItem item)
        {
            try
            {
                this.item = item;
                AddToCart = new Command(Command_AddToCart);
                Label_ProductInfo_Name = this.item.Name;
                Label_ProductInfo_Info = this.item.Info;
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    Grid_C0 = 1;
                    Grid_C1 = 0;
                    // A price of 10 becomes "10 S.R " with a trailing space; the Arabic branch
                    // uses its own currency suffix.
                    Label_ProductInfo_Price = item.Price + " S.R ";
                }
                else
                {
                    Grid_C0 = 0;
                    Grid_C1 = 1;
                    Label_ProductInfo_Price = item.Price + " ر.س ";
                }
            }
            catch (Exception) { }
        }
        private void Command_AddToCart()
        {
            try
            {
                // Here only an id of exactly 0 counts as signed out, whereas the menu's gates
                // treat any id not above 0 that way.
                if (UserData.Id_User == 0)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("You must register first .........", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("يجب عليك التسجيل اولا ..........", TimeSpan.FromSeconds(5));
                    // Login is pushed onto the stack without being awaited, so this page stays
                    // beneath it.
                    Application.Current.MainPage.Navigation.PushAsync(new Login());
                }
                else
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.ShowLoading("Please Wait ...");
                        else
                            UserDialogs.Instance.ShowLoading("... إنتظر من فضلك");

                        // An empty or null quantity is rejected before parsing. Whitespace or text
                        // such as "abc" still reaches int.Parse, throws FormatException and ends
                        // in the catch's error toast.
                        if (string.IsNullOrEmpty(Entry_ProductInfo_Quantity) == false)
                        {
                            var neworderItem = item;
                            // Parsed from the entry text; for example, "3" sets Quantity to 3
                            // before the insert.
                            neworderItem.Quantity = int.Parse(Entry_ProductInfo_Quantity);
                            // Insert takes the item by ref and returns whether it succeeded. On
                            // success the page is popped; on failure it stays open for another
                            // try.
                            if (SqliteService.Insert(ref neworderItem))
                            {
                                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                    UserDialogs.Instance.Toast("Successfully added to the Cart", TimeSpan.FromSeconds(5));
                                else
                                    UserDialogs.Instance.Toast("تمت الإضافة الى السلة بنجاح", TimeSpan.FromSeconds(5));
                                UserDialogs.Instance.HideLoading();
                                // The loading dialog is hidden before the page is left, and
                                // PopAsync is not awaited.
                                Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                                else
                                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                        else
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            catch (Exception)
            {
                // Catches parse and insert failures. Hiding the dialog here keeps it from staying
                // up after ShowLoading.
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion
    }
}
