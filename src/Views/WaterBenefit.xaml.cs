/*
 * Shows a carousel of SlideShow items fetched from the API's Content/AboutWater endpoint. The
 * constructor binds an empty collection, then starts getData without awaiting it. getData wraps
 * getDataAsnc in a loading overlay. getDataAsnc fetches a new list when a connection is available
 * and rebinds the carousel to it. All messages are in Arabic when the current culture is exactly
 * ar-SA and in English otherwise.
 */
namespace DravaRex.Views
{
    using Acr.UserDialogs;
    using DravaRex.Models;
    using DravaRex.Services;
    using Plugin.Connectivity;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterBenefit : ContentPage
    {
        /// <summary>
        /// getDataAsnc replaces this reference rather than filling it, so the carousel has to be
        /// rebound afterwards.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<SlideShow> slideShows =
           new System.Collections.ObjectModel.ObservableCollection<SlideShow>();

        public WaterBenefit()
        {
            try
            {
                InitializeComponent();
                // The page title comes from the view model.
                BindingContext = new ViewModel.WaterBenefitViewModel();
                // Binds the empty collection so the carousel has a source while the fetch is
                // pending.
                carousel.ItemsSource = slideShows;
                // Not awaited, so the constructor returns before data arrives.
                getData();
            }
            catch (Exception)
            {

            }
        }

        private async void getData()
        {
            try
            {
                // Only an exact ar-SA match gets Arabic; ar-EG, for example, gets English.
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                }
                else
                {
                    UserDialogs.Instance.ShowLoading("إنتظر من فضلك");
                }
                await getDataAsnc();
                // Also reached on the offline path, because getDataAsnc handles that case itself
                // and returns normally.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                {
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));

                }
                UserDialogs.Instance.HideLoading();

            }
         

        }

        async Task getDataAsnc()
        {
            try
            {
                // When offline, no request is made and the carousel keeps whatever it already
                // showed.
                if (CrossConnectivity.Current.IsConnected)
                {
                    slideShows = await new ApiService().GetListO<SlideShow>("Content", "AboutWater", null);
                    // Needed because the carousel still points at the old collection instance.
                    carousel.ItemsSource = slideShows;
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    }
                }
               

            }
            catch (Exception)
            {
                // Any fetch failure is reported as "no data", and the exception is not passed on
                // to getData.
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.Toast("Sorry there are no data ...", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast("عفوا لا توجد بيانات...", TimeSpan.FromSeconds(5));
                }


            }
        }
    }
}
