/*
 * A city's numeric id and name, as listed in Region.Cities.
 */
namespace DravaRex.Models
{
    public class City
    {
        public int cityId { get; set; }
        public string cityName { get; set; }
    }
}
