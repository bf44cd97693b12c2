using DravaRex.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DravaRex.Views.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetails : ContentPage
    {
        /// <summary>
        /// One order's items, their count and total, and the button that opens its rating.
        /// </summary>
        public OrderDetails(Models.Order order)
        {
            try
            {
                InitializeComponent();
                BindingContext = new OrderDetailsViewModel(order);
            }
            catch (Exception)
            {}
        }
    }
}
