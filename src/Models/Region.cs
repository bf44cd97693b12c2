/*
 * A region with its id, name and cities; Cities starts as null, not as an empty list.
 */
using System.Collections.Generic;

namespace DravaRex.Models
{
    public class Region
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public List<City> Cities { get; set; }
    }
}
