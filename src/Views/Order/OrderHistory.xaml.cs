/*
 * Shows the signed-in user's past orders in a list on a master-detail page with a slide menu.
 * Construction starts loading: getData shows a busy indicator and awaits getDataAsync, which
 * fetches the orders when online and binds them to listView. Tapping an order opens its details,
 * and GoToCart opens the cart only when stored cart items exist. For the "ar-SA" culture the page,
 * menu and detail are rotated to mirror the layout. Otherwise the back button and navigation bar
 * are shown.
 */
using Acr.UserDialogs;
using Plugin.Connectivity;
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DravaRex.CustomControls;
using DravaRex.Models;
using DravaRex.Services;

namespace DravaRex.Views.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistory : MasterDetailPage
    {
        /// <summary>
        /// InitializeComponent has to run before getData, because getDataAsync writes to listView.
        /// getData is not awaited, so the constructor returns while the orders are still loading.
        /// </summary>
        public OrderHistory()
        {
            try
            {
                InitializeComponent();
                getData();
                this.Master = new SlideMenu();

                // RotateYTo(180, 250) turns each view 180 degrees about its vertical axis over 250
                // ms, which mirrors it for right-to-left reading.
                if (UserData.CurrentCulture == "ar-SA")
                {
                    this.RotateYTo(180, 250);
                    this.Master.RotateYTo(180, 250);
                    this.Detail.RotateYTo(180, 250);
                }
                else
                {
                    NavigationPage.SetHasBackButton(this, true);
                    NavigationPage.SetHasNavigationBar(this, true);
                }
            }

            catch (Exception ex)
            {
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // A fresh SlideMenu replaces Master each time the page appears, so the rotation
                // below must be applied again to that new, unrotated instance.
                this.Master = new SlideMenu();
                if (UserData.CurrentCulture == "ar-SA")
                {
                    this.RotateYTo(180, 250);
                    this.Master.RotateYTo(180, 250);
                    this.Detail.RotateYTo(180, 250);
                }
                else
                {
                    NavigationPage.SetHasBackButton(this, true);
                    NavigationPage.SetHasNavigationBar(this, true);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Exceptions from getDataAsync are caught here, and HideLoading runs on both paths so the
        /// indicator is cleared. The language check reads the thread culture rather than
        /// UserData.CurrentCulture.
        /// </summary>
        private async void getData()
        {
            try
            {
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                else
                    UserDialogs.Instance.ShowLoading("إنتظر من فضلك");
                await getDataAsync();
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
            }
        }

        private async System.Threading.Tasks.Task getDataAsync()
        {
            try
            {
                // When offline, no request is made, a toast is shown, and listView keeps whatever
                // ItemsSource it had before.
                if (CrossConnectivity.Current.IsConnected)
                {
                    ApiService apiService = new ApiService();
                    // The second argument joins "get/" with the user id, so a user id of 7 gives
                    // "get/7".
                    listView.ItemsSource = await apiService.GetList<Models.Order>("order", "get/" + UserData.Id_User);
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                }

            }
            catch (Exception ex)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")

                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                // The indicator is hidden here, and getData hides it again after this method
                // returns.
                UserDialogs.Instance.HideLoading();
            }

        }
        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // e.Item is cast to Models.Order and handed to OrderDetails. The push goes through
                // the application's main page navigation rather than this page's.
                Application.Current.MainPage.Navigation.PushAsync(new OrderDetails((Models.Order)e.Item));
            }
            catch (Exception ex)
            {
            }
        }

        public void GoToCart(object s, EventArgs e)
        {
            try
            {
                // The cart opens only if SqliteService reports "OrderItem" exists. Otherwise a
                // toast says the cart is empty.
                if (SqliteService.IsExists("OrderItem"))
                {
                    Application.Current.MainPage.Navigation.PushAsync(new CartPage());
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                        UserDialogs.Instance.Toast("لا توجد منتجات في السلة", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("There are no products in the cart", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void ShowSlideMenu(object sender, EventArgs e)
        {
            try
            {
                // Each call toggles the menu between open and closed.
                if (!this.IsPresented)
                {
                    this.IsPresented = true;
                }
                else
                {
                    this.IsPresented = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                // Closing the menu on leaving means the page does not come back with it already
                // open.
                this.IsPresented = false;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
