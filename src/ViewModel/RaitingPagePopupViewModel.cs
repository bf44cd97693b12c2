/*
 * Backs a rating popup. The constructor builds a Rating for the given id and binds the Raiting
 * command. When the command runs, it checks connectivity, shows a loading indicator, POSTs the
 * Rating to order/rating through ApiService and acts on the bool reply. Each message is shown in
 * Arabic when the thread culture is ar-SA and in English otherwise. On success the popup closes
 * and the app restarts at the menu page; on a false reply it stays open; on an exception it
 * closes.
 */
namespace DravaRex.ViewModel
{
    using DravaRex.Models;
    using DravaRex.Services;
    using DravaRex.Views;
    using Rg.Plugins.Popup.Services;
    using System;
    using System.Threading;

    using Acr.UserDialogs;

    using Plugin.Connectivity;

    using Xamarin.Forms;

    internal class RaitingPagePopupViewModel
    {
        public Command Raiting { get; set; }
        public Rating rating { get; set; }
        
        /// <summary>
        /// Any exception while creating the Rating or the command is swallowed, which leaves rating
        /// or Raiting null.
        /// </summary>
        public RaitingPagePopupViewModel(int Id)
        {
            try
            {
                rating = new Rating(Id);
                Raiting = new Command(Command_Raiting);
            }
            catch (Exception _Ex)
            {

            }
        }

        /// <summary>
        /// async void, because the Command calls it as a plain Action and does not await it.
        /// Failures have to be handled inside, and the outer catch does that.
        /// </summary>
        private async void Command_Raiting()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {

                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.ShowLoading("Please Wait ...", null);
                    }
                    else
                    {
                        UserDialogs.Instance.ShowLoading("إنتظر من فضلك", null);
                    }

                    ApiService service = new ApiService();

                    // The POST is sent only when Rate converts to a non-empty string; otherwise
                    // the user is asked to complete the data.
                    if (!String.IsNullOrEmpty(rating.Rate.ToString()))
                    {
                        // The server's reply is read as a bool, and true means the rating was
                        // saved. A non-2xx status, a network failure or bad JSON throws and goes
                        // to the catch below, not to the false branch.
                        if (await service.GetOneWithPost<bool, Rating>(rating, "order", "rating"))
                        {

                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            {
                                UserDialogs.Instance.Toast("The rating saved. Thank you ..", TimeSpan.FromSeconds(5));
                            }
                            else
                            {
                                UserDialogs.Instance.Toast("تم حفظ التقييم شكرا لك ..", TimeSpan.FromSeconds(5));
                            }
                            // The loading indicator is hidden before the popup closes. MainPage is
                            // then replaced with a new NavigationPage rooted at menu, which drops
                            // the old navigation stack.
                            UserDialogs.Instance.HideLoading();
                            await PopupNavigation.PopAsync(true);
                            Application.Current.MainPage = new NavigationPage(new menu());
                            


                        }
                        else
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                            {
                                UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                            }
                            else
                            {
                                UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                            }

                            // The popup stays open so the user can send the rating again.
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    else
                    {

                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        {
                            UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                        }
                        else
                        {
                            UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                        }
                        UserDialogs.Instance.HideLoading();
                    }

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
                    UserDialogs.Instance.HideLoading();

                }
            }
            catch (Exception _Ex)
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
                // Unlike a false reply, an exception also closes the popup.
                await PopupNavigation.PopAsync(true);
            }
        }
    }
}
