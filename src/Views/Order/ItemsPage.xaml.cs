/*
 * Shows a product list fetched from the API, merges in quantities saved in the local SQLite cart,
 * and lets the user change each quantity with plus and minus buttons or by typing, saving every
 * change to SQLite. The constructor reads the saved cart rows into listItems and, when online,
 * calls getData, which shows a loading dialog and awaits getDataAsnc. getDataAsnc fetches list,
 * copies saved quantities onto matching products, deletes saved rows that have no match, binds the
 * list and shows the total. The start flag stays true until that first load has bound the list.
 * Layout direction follows UserData.CurrentCulture, while message language follows the thread
 * culture.
 */
using Acr.UserDialogs;
using DravaRex.CustomControls;
using DravaRex.Models;
using DravaRex.Services;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DravaRex.Views.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : MasterDetailPage
    {
        /// <summary>
        /// Sum of Total over the rows, shown by getDataTotal; getDataAsnc sums the fetched list,
        /// while CustomEntry_TextChanged sums the saved SQLite rows.
        /// </summary>
        public double totalPrice { get; set; }
        /// <summary>
        /// Products from the API and the ItemsSource of listView, so the button handlers change
        /// these same objects through BindingContext.
        /// </summary>
        public List<OrderItem> list { get; set; } = new List<OrderItem>();
        /// <summary>
        /// Cart rows read from SQLite, matched to list by product_id.
        /// </summary>
        public List<OrderItem> listItems { get; set; } = new List<OrderItem>();
        /// <summary>
        /// While true, CustomEntry_TextChanged ignores any non-negative number, so no text change
        /// writes to SQLite before getDataAsnc has bound the list.
        /// </summary>
        bool start = true;
        public ItemsPage()
        {
            try
            {
                InitializeComponent();
                // Master is built here and built again in OnAppearing.
                Master = new SlideMenu();
                // Rotating the page, Master and Detail by 180 degrees about the Y axis mirrors the
                // whole layout for right-to-left display.
                if (UserData.CurrentCulture == "ar-SA")
                {
                    this.RotateYTo(180);
                    Master.RotateYTo(180);
                    Detail.RotateYTo(180);
                    StackLayoutAR.IsVisible = true;
                }
                else
                {
                    NavigationPage.SetHasBackButton(this, true);
                    NavigationPage.SetHasNavigationBar(this, true);
                    StackLayoutEN.IsVisible = true;
                }
                // The saved rows must be read before the fetch so getDataAsnc can merge them.
                listItems = SqliteService.GetList<OrderItem>();
                if (CrossConnectivity.Current.IsConnected)
                {
                    // getData is async void and is not awaited, so the constructor returns before
                    // the data arrives.
                    getData();
                }
                else
                {
                    // The message language is taken from the thread culture, which can differ from
                    // UserData.CurrentCulture used for the layout.
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    }
                    return;
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs each time the page is shown and rebuilds Master; RotateYTo sets an absolute angle,
        /// so repeating it keeps the page at 180 rather than flipping it back.
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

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
            {

            }
        }

        /// <summary>
        /// Writes only to the label of the current language, for example a totalPrice of 45.5 gives
        /// "45.5 R.S".
        /// </summary>
        void getDataTotal()
        {
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
            {
                Cart_Price_EN.Text = totalPrice + " R.S";
            }
            else
            {
                Cart_Price_AR.Text = totalPrice + " ر.س";
            }
        }

        async void getData()
        {
            try
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                }
                else
                {
                    UserDialogs.Instance.ShowLoading("إنتظر من فضلك");
                }
                // getDataAsnc catches its own exceptions, so this catch mostly covers failures
                // around the loading dialog.
                await getDataAsnc();
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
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

        async System.Threading.Tasks.Task getDataAsnc()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The user id is passed as the second argument, so the list depends on who is
                    // signed in.
                    list = await new ApiService().GetList<OrderItem>("Produtcs", UserData.Id_User.ToString(), null);

                    // With no saved rows, the loop and the total are skipped, and totalPrice keeps
                    // its last value, 0 on first load.
                    if (listItems != null && listItems.Count > 0)
                    {
                        for (int i = 0; i < listItems.Count; i++)
                        {
                            int quantity = 0;
                            try
                            {

                                // When no product matches, Find returns null and setting Quantity
                                // throws, so the catch deletes that saved row and quantity stays
                                // 0. Example: saved A with 2 and B with 1, fetched list holds A
                                // only: A gets 2 and is saved again, B is deleted.
                                list.Find(x => x.product_id == listItems[i].product_id).Quantity = listItems[i].Quantity;
                                quantity = listItems[i].Quantity;
                            }
                            catch (Exception)
                            {
                                var SQliteObj = listItems[i];
                                SqliteService.Delete<OrderItem>(ref SQliteObj);
                            }

                            // Saving the fetched object gives the row the server's current fields
                            // with the saved quantity; rows whose saved quantity is 0 are not
                            // written back.
                            if (quantity > 0)
                            {
                                var ob = list.Find(x => x.product_id == listItems[i].product_id);
                                SqliteService.InsertOrReplace<OrderItem>(ref ob);
                            }
                        }
                        // Sums Total over the whole fetched list, which now carries the saved
                        // quantities.
                        totalPrice = list.Sum(x => x.Total);
                    }
                    listView.ItemsSource = list;
                    getDataTotal();
                    // From here on, typed quantities are saved.
                    start = false;
                    UserDialogs.Instance.HideLoading();
                    return;
                }
                // Reached only when the connection check fails.
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                // Any failure, including a failed fetch, is shown as having no data.
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.Toast("Sorry there are no data ...", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast("عفوا لا توجد بيانات...", TimeSpan.FromSeconds(5));
                }
                UserDialogs.Instance.HideLoading();
            }

        }

        /// <summary>
        /// IsExists is asked about the OrderItem table; only then is the cart opened.
        /// </summary>
        public void GoToCart(object s, EventArgs e)
        {
            try
            {
                if (SqliteService.IsExists("OrderItem"))
                {
                    Application.Current.MainPage.Navigation.PushAsync(new CartPage());
                    // Reloads the list in the background, not awaited, alongside the push, so
                    // quantities changed in the cart are merged back into this page.
                    getData();
                }
                else
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    {
                        UserDialogs.Instance.Toast("لا توجد منتجات في السلة", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("There are no products in the cart", TimeSpan.FromSeconds(5));
                    }
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
            }

        }

        /// <summary>
        /// Raises the bound item's quantity by one, shows it in the CustomEntry at child index 6 of
        /// the parent Grid, then saves it. If the sender's parent is not such a Grid, the cast
        /// throws and the error toast is shown.
        /// </summary>
        void addProductToCart(object sender, EventArgs e)
        {
            try
            {
                ((OrderItem)((View)sender).BindingContext).Quantity++;
                OrderItem ob = (OrderItem)((View)sender).BindingContext;
                ((CustomEntry)((Grid)((View)sender).Parent).Children.ElementAt(6)).Text = ob.Quantity + "";

                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                }
                else
                {
                    UserDialogs.Instance.ShowLoading("... إنتظر من فضلك");
                }

                // Only a positive quantity is saved; the loading dialog is hidden whichever way
                // the save goes.
                if (!string.IsNullOrEmpty(ob.Quantity + "") && ob.Quantity > 0)
                {
                    if (SqliteService.InsertOrReplace<OrderItem>(ref ob))
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception)
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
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

        /// <summary>
        /// Returns early at 0, so the quantity never goes below zero; bringing it from 1 to 0
        /// deletes the saved row instead of saving it.
        /// </summary>
        void MinusProductToCart(object sender, EventArgs e)
        {
            try
            {
                if (((OrderItem)((View)sender).BindingContext).Quantity > 0)
                    ((OrderItem)((View)sender).BindingContext).Quantity--;
                else return;

                OrderItem ob = (OrderItem)((View)sender).BindingContext;
                ((CustomEntry)((Grid)((View)sender).Parent).Children.ElementAt(6)).Text = ob.Quantity + "";
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                }
                else
                {
                    UserDialogs.Instance.ShowLoading("... إنتظر من فضلك");
                }
                if (!string.IsNullOrEmpty(ob.Quantity + ""))
                {
                    if (ob.Quantity > 0)
                    {
                        SqliteService.InsertOrReplace<OrderItem>(ref ob);
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        SqliteService.Delete<OrderItem>(ref ob);
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.Toast("Please enter quantity", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("الرجاء ادخال الكمية", TimeSpan.FromSeconds(5));
                    }
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception)
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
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

        /// <summary>
        /// Closes the slide menu so it is not left open when the page is shown again.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                IsPresented = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Toggles the slide menu between shown and hidden.
        /// </summary>
        public void ShowSlideMenu(object s, EventArgs e)
        {
            try
            {
                if (!IsPresented)
                {
                    IsPresented = true;
                }
                else
                {
                    IsPresented = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// int.Parse throws on empty or non-numeric text, and the catch then only hides the loading
        /// dialog, so such text leaves the quantity unchanged. A negative number is made positive,
        /// for example "-3" becomes 3, and that check comes before the start check, so negatives
        /// are handled even during the first load.
        /// </summary>
        private void CustomEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                int newNumber = int.Parse(((CustomEntry)sender).Text);
                if (newNumber < 0)
                {
                    newNumber = newNumber * -1;
                }
                else if (start) return;

                ((OrderItem)((View)sender).BindingContext).Quantity = newNumber;

                // The normalized quantity is written back to the CustomEntry at child index 6 of
                // the parent Grid, so "-3" shows as "3".
                OrderItem ob = (OrderItem)((View)sender).BindingContext;
                ((CustomEntry)((Grid)((View)sender).Parent).Children.ElementAt(6)).Text = ob.Quantity + "";


                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                }
                else
                {
                    UserDialogs.Instance.ShowLoading("... إنتظر من فضلك");
                }

                if (!string.IsNullOrEmpty(ob.Quantity + "") && ob.Quantity >= 0)
                {
                    // A quantity of 0 removes the row from the local cart, as the minus does.
                    if (ob.Quantity == 0)
                    {
                        SqliteService.Delete<OrderItem>(ref ob);
                        UserDialogs.Instance.HideLoading();
                    }
                    else if (SqliteService.InsertOrReplace<OrderItem>(ref ob))
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                    // Re-reading SQLite makes the total cover only saved rows, not the whole
                    // fetched list.
                    listItems = SqliteService.GetList<OrderItem>();
                    totalPrice = listItems.Sum(x => x.Total);
                    getDataTotal();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
