/*
 * Sets up a discount popup page, binding a view model built on a new Discount and giving the
 * farmback element a partly transparent background.
 */
using DravaRex.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;


namespace DravaRex.Views.Order
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscountPagePopup : PopupPage
    {
        public DiscountPagePopup()
        {
            try
            {
                // This must run first, because it builds the XAML elements, including farmback,
                // that the next lines use.
                InitializeComponent();
                BindingContext = new DiscountPagePopupViewModel(new Models.Discount());
                // The 0.77 alpha leaves the backdrop partly see-through.
                farmback.BackgroundColor = Color.FromRgba(256,256,256,0.77);
            }
            catch (Exception e)
            {
            }
        }
    }
}
