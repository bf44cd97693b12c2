/*
 * Popup page that loads its XAML layout, binds it to a view model built from the given Id, and
 * copies rating changes onto rate1.
 */
using DravaRex.ViewModel;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DravaRex.Views.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RaitingPagePopup : PopupPage
    {
        public RaitingPagePopup(int Id)
        {
            try
            {
                InitializeComponent();
                this.BindingContext = new RaitingPagePopupViewModel(Id);
            }
            catch (Exception e)
            {
            }
        }

        private void OnRatingChanged(object sender, float e)
        {
            // The new rating arrives as the float event argument.
            rate1.Rating = e;
        }
    }
}
