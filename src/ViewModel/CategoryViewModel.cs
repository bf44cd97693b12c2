/*
 * Loads the product categories from the server for a list screen. The constructor starts the async
 * void getData, which shows a loading overlay and awaits getDataAsnc. getDataAsnc fills the
 * private Categorys property from the Produtcs endpoint when a connection exists. getData then
 * copies the result into the bound list and raises a change event for it. Toasts cover the
 * offline, empty and failed cases.
 */
using Acr.UserDialogs;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views.Registration;
using Plugin.Connectivity;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace DravaRex.ViewModel
{
    class CategoryViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Private staging property written only by getDataAsnc. It stays null until a request
        /// succeeds.
        /// </summary>
        List<Category> Categorys { get; set; }

        public List<Category> list { get; set; }
        public TextAlignment HorizontalAlignment { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// The constructor returns as soon as getData reaches its first await. list is therefore
        /// still null when the view first binds, and it fills in later through the change event.
        /// </summary>
        public CategoryViewModel()
        {
            try
            {
                getData();

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Because this is async void, its own catch is the only place its exceptions are handled.
        /// The constructor's try sees nothing thrown after the first await.
        /// </summary>
        async void getData()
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

                // The view sees list only after this assignment, once the request has finished,
                // and is told of it.
                list = Categorys;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(list)));
                // When offline or after a failed request, Categorys stays null and its toast has
                // already been shown.
                if (Categorys != null && Categorys.Count <= 0)
                {
                    // Reached only for a non-null list with zero entries, that is, a request that
                    // succeeded but returned no categories.
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.Toast("Sorry there are no data ...", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("عفوا لا توجد بيانات...", TimeSpan.FromSeconds(5));

                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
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
        /// <summary>
        /// Never rethrows. On failure it shows its own toast and hides the overlay, and getData
        /// then carries on with Categorys as it was.
        /// </summary>
        private async Task getDataAsnc()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    Categorys = await new ApiService().GetList<Models.Category>("Produtcs");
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
            catch (Exception e)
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
    }

}
