/*
 * Declares no members, so an instance carries no data.
 */
namespace DravaRex.Models
{
    public class Category
    {
    }
}
