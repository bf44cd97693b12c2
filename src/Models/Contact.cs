/*
 * Five text fields of a contact message, all null until set; none is checked here.
 */
namespace DravaRex.Models
{
    public class Contact
    {
        public string fullname { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string subject { get; set; }
        public string Comment { get; set; }
    }
}
