/*
 * Adds two bindable flags, both true by default, for showing each scroll bar; the code here only
 * stores them, and nothing in it reads them or changes scrolling.
 */
using Xamarin.Forms;

namespace DravaRex.CustomControls
{
    /// <summary>
    /// A ScrollView whose scroll bars each platform's renderer shows or hides.
    /// </summary>
    public class BloopyScrollView : ScrollView
    {
        /// <summary>
        /// The default of true means a view that never sets the flag keeps its bar.
        /// </summary>
        public static readonly BindableProperty IsVerticalScrollbarEnabledProperty =
            BindableProperty.Create(nameof(IsVerticalScrollbarEnabled), typeof(bool), typeof(BloopyScrollView), true);

        public static readonly BindableProperty IsHorizontalScrollbarEnabledProperty =
            BindableProperty.Create(nameof(IsHorizontalScrollbarEnabled), typeof(bool), typeof(BloopyScrollView), true);

        public bool IsVerticalScrollbarEnabled
        {
            get => (bool)GetValue(IsVerticalScrollbarEnabledProperty);
            set => SetValue(IsVerticalScrollbarEnabledProperty, value);
        }

        public bool IsHorizontalScrollbarEnabled
        {
            get => (bool)GetValue(IsHorizontalScrollbarEnabledProperty);
            set => SetValue(IsHorizontalScrollbarEnabledProperty, value);
        }
    }
}
