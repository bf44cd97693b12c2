using Xamarin.Forms;

namespace DravaRex.CustomControls
{
    /// <summary>
    /// The menu's background video; each platform's renderer plays it.
    /// </summary>
    public class VideoPlayerView : View
    {
    }
}
