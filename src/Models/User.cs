using SQLite;

namespace DravaRex.Models
{
    /// <summary>
    /// A customer, as the service sends it and as the local User table stores the signed-in one.
    /// </summary>
    public class User
    {
        [PrimaryKey]
        public int UserId { get; set; }
        public string fullname { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string phone { get; set; }
        public string phone_2 { get; set; }
        public string address { get; set; }
        public string map_lat { get; set; }
        public string map_lng { get; set; }
        public string place_Id { get; set; }
        public string cityId { get; set; }
        public string CurrentCulture { get; set; }
        public bool change_Password { get; set; }
        public int code { get; set; }
    }
}
