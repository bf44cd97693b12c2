namespace DravaRex.Models
{
    /// <summary>
    /// A discount code sent for the user; the service answers in Case: "success", "used" or
    /// "invalid".
    /// </summary>
    public class Discount
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int UserId { get; set; }
        public string Case { get; set; }
    }
}
