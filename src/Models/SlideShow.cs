using System.Threading;

namespace DravaRex.Models
{
    /// <summary>
    /// A carousel page; Title and Text are the Arabic or English texts for the current culture.
    /// </summary>
    public class SlideShow
    {
        public string Title_en { get; set; }
        public string Text_en { get; set; }
        public string Title_ar { get; set; }
        public string Text_ar { get; set; }
        public string Photo_url { get; set; }
        public string Title => Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? Title_en : Title_ar;
        public string Text => Thread.CurrentThread.CurrentCulture.Name != "ar-SA" ? Text_en : Text_ar;
    }
}
