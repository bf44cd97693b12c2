/*
 * Adds a corner radius, border color and border width to Entry, stored in the bindable store and
 * read by nothing here; their defaults of 0, Color.Default and 0 leave an entry that sets none of
 * them with no radius or border.
 */
using Xamarin.Forms;

namespace DravaRex.CustomControls
{
    /// <summary>
    /// An Entry with a rounded border, which each platform's renderer draws.
    /// </summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(CustomEntry), 0d);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEntry), Color.Default);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CustomEntry), 0d);

        /// <summary>
        /// Each wrapper passes straight through to the bindable store, so bindings, styles and code
        /// all set the same value.
        /// </summary>
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }
    }
}
