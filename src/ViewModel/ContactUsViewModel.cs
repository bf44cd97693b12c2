/*
 * Sends a contact form to the server. Send_Command runs Command_Send, which needs a connection and
 * non-empty email, Comment, phone and fullname on contactUs. It then posts that object to the user
 * contactUs endpoint. A true answer shows a success toast, hides the overlay and pops the current
 * page; any other outcome shows a toast and stays on the page. FlowDirections gives the layout
 * direction from the current culture.
 */
using Acr.UserDialogs;
using DravaRex.Models;
using DravaRex.Services;
using Plugin.Connectivity;
using System;
using System.Threading;
using Xamarin.Forms;

namespace DravaRex.ViewModel
{
    class ContactUsViewModel
    {
        /// <summary>
        /// Created up front, so the field checks in Command_Send never meet a null object. The same
        /// instance is posted as it stands.
        /// </summary>
        public Contact contactUs { get; set; } = new Contact();



        public Command Send_Command { get; set; }
        /// <summary>
        /// Computed on every read and never announced as changed, so the direction depends on the
        /// culture in effect when the view reads it. Only an exact ar-SA match gives RightToLeft.
        /// </summary>
        public FlowDirection FlowDirections
        {
            get
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                {
                    return FlowDirection.RightToLeft;
                }
                return FlowDirection.LeftToRight;
            }
        }

        public ContactUsViewModel()
        {
            try
            {
                Send_Command = new Command(Command_Send);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Because this is async void, failures surface only through the catch below.
        /// </summary>
        async void Command_Send()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        UserDialogs.Instance.ShowLoading("Please Wait ...");
                    }
                    else
                    {
                        UserDialogs.Instance.ShowLoading("إنتظر من فضلك");
                    }
                    var apiService = new ApiService();

                    // IsNullOrEmpty rejects only null and empty strings, so a field holding a
                    // single space passes and is sent. All four checks must pass, so one empty
                    // phone blocks the whole send.
                    if (!String.IsNullOrEmpty(contactUs.email) && !String.IsNullOrEmpty(contactUs.Comment) && !String.IsNullOrEmpty(contactUs.phone) && !String.IsNullOrEmpty(contactUs.fullname))
                    {
                        // The server's Boolean reply chooses between success and error. On false,
                        // contactUs keeps its values so the user can retry.
                        var savedata = await apiService.GetOneWithPost<Boolean, Contact>(contactUs, "user", "contactUs");

                        if (savedata)
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            {
                                UserDialogs.Instance.Toast("Sent succesfully", TimeSpan.FromSeconds(5));
                            }
                            else
                            {
                                UserDialogs.Instance.Toast("تم الارسال بنجاح ", TimeSpan.FromSeconds(5));

                            }
                            UserDialogs.Instance.HideLoading();

                            // Returns to the previous page on the current navigation stack, and
                            // only after a true reply.
                            await Application.Current.MainPage.Navigation.PopAsync();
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
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        {
                            UserDialogs.Instance.Toast("Make sure the data is complete",TimeSpan.FromSeconds(5));
                        }
                        else
                        {
                            UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));

                        }
                        // The overlay is hidden on this validation path as well, because it was
                        // opened before the fields were checked.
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


    }
}
