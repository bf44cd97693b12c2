using Xamarin.Forms;

namespace DravaRex.CustomControls
{
    /// <summary>
    /// A Picker whose look each platform's renderer adjusts.
    /// </summary>
    public class CustomPicker : Picker
    {
    }
}
