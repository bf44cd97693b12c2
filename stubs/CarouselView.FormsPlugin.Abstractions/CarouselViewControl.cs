// Stand-in for the CarouselView.FormsPlugin package (not served here): its renderer shows the
// items as swiping pages; here the view holds the items and the settings the app gives it.
using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal
    }

    public class CarouselViewControl : View
    {
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public bool ShowArrows { get; set; }
        public bool ShowIndicators { get; set; }
        public CarouselViewOrientation Orientation { get; set; }
    }
}
