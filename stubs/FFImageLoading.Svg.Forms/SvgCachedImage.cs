// Stand-in for the FFImageLoading.Svg.Forms package (not served here): its renderer draws SVG
// files; here the view is a plain Xamarin.Forms image with the same Source.
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : Image
    {
    }
}
