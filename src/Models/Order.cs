/*
 * Holds an order with its items, delivery place and status, none of them checked. OrderItems
 * starts as an empty list, so adding items needs no null test unless null is assigned.
 */
using System.Collections.Generic;
using System.Threading;

namespace DravaRex.Models
{
    /// <summary>
    /// An order with its items; Grid_C0 and Grid_C1 swap the history row's columns for "ar-SA".
    /// </summary>
    public class Order
    {
        public int Id { get; set; }
        public int IdUser { get; set; }
        public string Date { get; set; }
        public double Total { get; set; }
        public List<OrderItem> OrderItems { get; set; } = new List<OrderItem>();
        public string address { get; set; }
        public string Notes { get; set; }
        public string map_lat { get; set; }
        public string map_lng { get; set; }
        public string place_Id { get; set; }
        public string cityId { get; set; }
        public string Status { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Read on each access: under "ar-SA" C0 is 0 and C1 is 1, otherwise 1 and 0, so the two
        /// always differ.
        /// </summary>
        public int Grid_C0 => Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? 1 : 0;
        public int Grid_C1 => Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? 0 : 1;
    }
}
