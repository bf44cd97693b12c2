/*
 * Builds its row of star labels anew each time Rating or MaxStars changes, and gives each label
 * its own tap handler that writes Rating back.
 */
using System;
using Xamarin.Forms;

namespace DravaRex.CustomControls
{
    /// <summary>
    /// A row of MaxStars stars, filled up to Rating. Tapping star n sets Rating to n and raises
    /// RatingChanged with n, unless IsReadonly.
    /// </summary>
    public class CustomRatingBar : StackLayout
    {
        /// <summary>
        /// TwoWay, so a tap also updates a bound source; any change redraws the stars.
        /// </summary>
        public static readonly BindableProperty RatingProperty =
            BindableProperty.Create(nameof(Rating), typeof(float), typeof(CustomRatingBar), 0f, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomRatingBar)bindable).DrawStars());

        /// <summary>
        /// With 0 or fewer stars, the loop draws nothing.
        /// </summary>
        public static readonly BindableProperty MaxStarsProperty =
            BindableProperty.Create(nameof(MaxStars), typeof(int), typeof(CustomRatingBar), 5,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomRatingBar)bindable).DrawStars());

        public static readonly BindableProperty IsReadonlyProperty =
            BindableProperty.Create(nameof(IsReadonly), typeof(bool), typeof(CustomRatingBar), false);

        public event EventHandler<float> RatingChanged;

        public CustomRatingBar()
        {
            Orientation = StackOrientation.Horizontal;
            // Draws the defaults at construction: five empty stars, since Rating starts at 0.
            DrawStars();
        }

        public float Rating
        {
            get => (float)GetValue(RatingProperty);
            set => SetValue(RatingProperty, value);
        }

        public int MaxStars
        {
            get => (int)GetValue(MaxStarsProperty);
            set => SetValue(MaxStarsProperty, value);
        }

        public bool IsReadonly
        {
            get => (bool)GetValue(IsReadonlyProperty);
            set => SetValue(IsReadonlyProperty, value);
        }

        private void DrawStars()
        {
            // Drops the old labels and their tap handlers before drawing again.
            Children.Clear();
            for (int star = 1; star <= MaxStars; star++)
            {
                // A star is filled when its number is at most Rating, so fractions round down:
                // Rating 3.5 fills stars 1 to 3 and leaves 4 empty.
                var label = new Label { Text = star <= Rating ? "★" : "☆", TextColor = Color.Gold, FontSize = 30 };
                var tap = new TapGestureRecognizer();
                // The loop variable is shared by all the closures and ends at MaxStars + 1, so
                // each handler needs its own copy.
                float value = star;
                tap.Tapped += (sender, e) =>
                {
                    // Checked at tap time, so changing IsReadonly needs no redraw.
                    if (IsReadonly)
                        return;
                    // Setting the value it already has does not redraw, but RatingChanged is still
                    // raised.
                    Rating = value;
                    RatingChanged?.Invoke(this, value);
                };
                label.GestureRecognizers.Add(tap);
                Children.Add(label);
            }
        }
    }
}
