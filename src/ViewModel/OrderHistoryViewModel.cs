/*
 * Loads the signed-in user's orders from the API when constructed. The constructor sets mirrored
 * column indices and starts getData without awaiting it, so it returns while list is still null.
 * getData shows a loading dialog around getDataAsync, which fetches the orders, assigns list and
 * raises PropertyChanged so a bound view refreshes. Failures and a missing connection end in a
 * toast rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using DravaRex.Models;
using DravaRex.Services;
using Plugin.Connectivity;
using Acr.UserDialogs;
using System.Threading.Tasks;
using System.Threading;

namespace DravaRex.ViewModel
{
    class OrderHistoryViewModel : INotifyPropertyChanged
    {
        #region ### Parameters ###
        public int Grid_C0 { get; set; }
        public int Grid_C1 { get; set; }
        /// <summary>
        /// Filled by the fetch the constructor starts; PropertyChanged tells a bound view.
        /// </summary>
        public List<Order> list { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region ### Constructor ###
        public OrderHistoryViewModel()
        {
            try
            {
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                {
                    Grid_C0 = 1;
                    Grid_C1 = 0;
                }
                else
                {
                    Grid_C0 = 0;
                    Grid_C1 = 1;
                }
                // getData is async void, so the constructor neither waits for the fetch nor sees
                // its failures.
                getData();
            }
            catch (Exception) { }
        }

        private async void getData()
        {
            try
            {
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                else
                    UserDialogs.Instance.ShowLoading("إنتظر من فضلك");

                // getDataAsync catches its own failures, so control normally comes back here and
                // the loading dialog is hidden on every path.
                await getDataAsync();

                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
            }
        }
        private async Task getDataAsync()
        {
            try
            {
                // Offline, list keeps its previous value (null on first load) and no
                // PropertyChanged is raised.
                if (CrossConnectivity.Current.IsConnected)
                {
                    ApiService Api = new ApiService();
                    // The user id goes into the path; for example, Id_User 12 gives "get/12", and
                    // a signed-out id of 0 gives "get/0".
                    this.list = await Api.GetList<Order>("order", "get/" + UserData.Id_User, null);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(list)));
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                // The dialog is hidden here too, and getData hides it once more after the await
                // returns.
                UserDialogs.Instance.HideLoading();
            }
        }

        #endregion
    }
}
