/*
 * Builds the contact page's XAML layout, tints its frame, and binds the page to a new
 * ContactUsViewModel.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DravaRex.ViewModel;

namespace DravaRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUs : ContentPage
    {
        public ContactUs ()
        {

            try
            {
                // This must run first, because it creates the XAML-named frame used on the next
                // line.
                InitializeComponent();
                frame.BackgroundColor = Color.FromRgba(256, 256, 256, 0.59);
                BindingContext = new ContactUsViewModel();
            }
            catch (Exception ex)
            { }
        }
    }
}
