/*
 * Shows a carousel of about-us slides loaded from the API. The constructor binds the carousel to
 * an empty collection and starts getData without awaiting it. getData shows a loading dialog
 * around getDataAsnc, which swaps in the fetched list when the device is online. Each message
 * appears in the ar-SA text when the thread culture is ar-SA, and in English otherwise.
 */
using DravaRex.Models;
using DravaRex.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DravaRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutUs : ContentPage
	{
		/// <summary>
		/// Starts empty so the carousel has a source before any data arrives. It is later replaced
		/// rather than filled in place.
		/// </summary>
		ObservableCollection<SlideShow> slideShows = new ObservableCollection<SlideShow>();
		public AboutUs ()
		{
            try
            {
                InitializeComponent();
                // The page title comes from the view model.
                BindingContext = new ViewModel.AboutUsViewModel();
                carousel.ItemsSource = slideShows;
                // The constructor returns before loading finishes, so the page can appear with an
                // empty carousel under the loading dialog.
                getData();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is async void so the constructor can start it. Exceptions cannot reach a caller, so
        /// the catch shows a toast and closes the loader itself.
        /// </summary>
        private async void getData()
        {
            try
            {
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                }
                else
                {
                    UserDialogs.Instance.ShowLoading("إنتظر من فضلك");
                }
                await getDataAsnc();
                // getDataAsnc catches its own failures, so this line also runs after offline or
                // failed fetches and closes the loader.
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
        private async Task getDataAsnc()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    ApiService apiService = new ApiService();
                    // This assigns a new collection object to the field. The carousel still holds
                    // the old one until the next line resets ItemsSource.
                    slideShows = await apiService.GetListO<SlideShow>("Content", "AboutUs", null);
                    carousel.ItemsSource = slideShows;
                }
                else
                {
                    // When offline, only a toast is shown and the carousel keeps its earlier,
                    // empty items.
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
                // Any failure in the fetch or assignment is reported to the user as no data.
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
