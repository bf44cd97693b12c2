/*
 * Prepares one order for a details view. It recomputes the order's total, builds count and price
 * labels, and sets column indices and text alignment that mirror for "ar-SA". It also exposes a
 * command that opens a rating popup for the order's Id.
 */
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views.Order;
using Plugin.Connectivity;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading;
using Xamarin.Forms;

namespace DravaRex.ViewModel
{
    class OrderDetailsViewModel
    {
        #region ### Parameters ###
        public int Grid_C0 { get; set; }
        public int Grid_C1 { get; set; }
        public string Label_Raiting_Count { get; set; }
        public string Label_Raiting_Price { get; set; }
        public Command Raiting_process { get; set; }
        public Order order { get; set; }
        public TextAlignment HorizontalAlignment { get; set; }
        #endregion

        #region ### Constructor ###
        public OrderDetailsViewModel(Order order)
        {
            try
            {
                // The order is stored before anything that can throw, so Command_Raiting still has
                // it if the total or the labels fail.
                this.order = order;
                Raiting_process = new Command(Command_Raiting);
                // Overwrites Total on the passed Order with the sum of its items' totals; for
                // example, items of 20 and 25 give 45, shown as "45 R.S". A null OrderItems throws
                // here, the catch swallows it, and both labels stay null.
                order.Total = order.OrderItems.Sum(x => x.Total);
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    // Grid_C0 and Grid_C1 swap between 1/0 and 0/1, so the two columns' contents
                    // trade places in right-to-left layout.
                    Grid_C0 = 1;
                    Grid_C1 = 0;
                    Label_Raiting_Count = this.order.OrderItems.Count + " products";
                    Label_Raiting_Price = this.order.Total + " R.S";
                    HorizontalAlignment = TextAlignment.Start;
                }
                else
                {
                    Grid_C0 = 0;
                    Grid_C1 = 1;
                    Label_Raiting_Count = this.order.OrderItems.Count + "منتجات" ;
                    Label_Raiting_Price = this.order.Total + " ر.س";
                    HorizontalAlignment = TextAlignment.End;
                }
            }
            catch (Exception) { }
        }
        private async void Command_Raiting()
        {
            try
            {
                // Any failure while opening the popup, such as a null order, shows a retry toast
                // instead.
                await PopupNavigation.PushAsync(new RaitingPagePopup(order.Id), true);
            }
            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
            }
        }
        #endregion
    }
}
