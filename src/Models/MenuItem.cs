using System.Threading;
using Xamarin.Forms;

namespace DravaRex.Models
{
    /// <summary>
    /// A side-menu entry; Name is the Arabic or English text for the current culture.
    /// </summary>
    public class MenuItem
    {
        public string Name_ar { get; set; }
        public string Name_en { get; set; }
        public Command command { get; set; }
        public string Image { get; set; }
        public string Name => Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? Name_en : Name_ar;
    }
}
