using System.Threading;
using SQLite;

namespace DravaRex.Models
{
    /// <summary>
    /// A product, as the service lists it and as the local cart (the OrderItem table) stores it
    /// with its quantity. The texts are written for the current culture, and Grid_C0 and Grid_C1
    /// swap the row's columns for "ar-SA".
    /// </summary>
    public class OrderItem
    {
        [PrimaryKey]
        public int product_id { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public double Price { get; set; }
        public double OldPrice { get; set; }
        public int Quantity { get; set; }
        public string Photo_url { get; set; }
        public double Total => Price * Quantity;
        public bool IsVisible => Quantity > 0;
        public bool Visible => OldPrice > 0;
        public string PriceR => Price + Currency;
        public string OledPriceR => OldPrice + Currency;
        public string QuantityR => (Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Quantity : " : "الكمية : ") + Quantity;
        public string TotalText => (Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? "Total : " : "الإجمالي : ") + Total + Currency;
        public int Grid_C0 => Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? 1 : 0;
        public int Grid_C1 => Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? 0 : 1;

        static string Currency => Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? " R.S" : " ر.س";
    }
}
