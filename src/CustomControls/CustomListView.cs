using Xamarin.Forms;

namespace DravaRex.CustomControls
{
    /// <summary>
    /// A ListView whose look each platform's renderer adjusts.
    /// </summary>
    public class CustomListView : ListView
    {
    }
}
