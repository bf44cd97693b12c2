namespace DravaRex.Models
{
    /// <summary>
    /// The rating of one order; Rate stays empty until a star is chosen.
    /// </summary>
    public class Rating
    {
        public Rating(int orderId)
        {
            OrderId = orderId;
        }

        public int OrderId { get; set; }
        public float? Rate { get; set; }
        public string Notes { get; set; }
    }
}
