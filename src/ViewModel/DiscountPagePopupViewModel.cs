/*
 * Backs a popup that applies, edits or deletes the one Discount held in the discount property,
 * with each action exposed as a Command bound to a private async handler. Each handler follows the
 * same path: check connectivity, show a loading dialog, validate one field, await
 * ApiService.GetOneWithPost with the discount and a pair of route strings, then toast the outcome
 * and hide the loading dialog. Only a success result or a caught exception closes the popup
 * through PopupNavigation. A rejected request, missing data or no connection leaves it open so the
 * user can correct the input and retry. The message language is chosen on every call by comparing
 * the current thread culture name with ar-SA.
 */
using Acr.UserDialogs;
using DravaRex.Models;
using DravaRex.Services;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Xamarin.Forms;

namespace DravaRex.ViewModel
{
    class DiscountPagePopupViewModel
    {
        public Command Save { get; set; }
        public Command Edit { get; set; }
        public Command Delete { get; set; }
        /// <summary>
        /// All three handlers read this instance, and Save also writes UserId into it, so that
        /// value stays on the discount after a save attempt.
        /// </summary>
        public Discount discount { get; set; }
      
        public DiscountPagePopupViewModel(Discount discount)
        {
            try
            {
                this.discount = discount;
                // The commands hold the instance methods, which read the discount property when
                // they run, so replacing the property later changes what gets sent.
                Save = new Command(Command_Save);
                Edit = new Command(Command_Edit);
                Delete = new Command(Command_Delete);
            }
            catch (Exception ex)
            {}
        }

        /// <summary>
        /// Async void fits the Command delegate, but nothing awaits it, so an exception that
        /// escaped this method would not reach the caller. Every outcome therefore ends inside this
        /// try/catch.
        /// </summary>
        private async void Command_Save()
        {
            try
            {
                // Connectivity is checked before the loading dialog is shown, yet the offline
                // branch still calls HideLoading, with no ShowLoading before it.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Only the exact name ar-SA selects the Arabic text. Any other culture,
                    // including another Arabic one such as ar-EG, gets the English string.
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")                 
                        UserDialogs.Instance.ShowLoading("Please Wait ...");
                    else
                        UserDialogs.Instance.ShowLoading("إنتظر من فضلك");


                    ApiService service = new ApiService();
                    // A null or empty Code skips the request entirely and goes to the
                    // incomplete-data branch.
                    if (!string.IsNullOrEmpty(discount.Code))
                    {
                        // UserId is filled from UserData just before posting, which overwrites any
                        // UserId already on the discount.
                        discount.UserId = UserData.Id_User;
                        // The response is read as a Discount whose Case string decides the
                        // outcome. The code tells apart success, used, and everything else.
                        var Resulte = await service.GetOneWithPost<Discount, Discount>(discount, "user", "coupon");
                        if (Resulte.Case == "success")
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("Successfully  Complete process", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("تمت العملية بنجاح", TimeSpan.FromSeconds(5));
                            // HideLoading runs before PopAsync is awaited, so the loading dialog
                            // is gone before the popup closes.
                            UserDialogs.Instance.HideLoading();
                            await PopupNavigation.PopAsync(true);
                        }
                        else if (Resulte.Case == "used")
                        {
                            // A code that is already used keeps the popup open. Only the toast and
                            // hiding the loading dialog happen here.
                            if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                                UserDialogs.Instance.Toast("كود الخصم هذا مستخدم من قبل", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("This discount code is already used", TimeSpan.FromSeconds(5));
                            UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                            // Any Case other than success or used, including null, is reported as
                            // an invalid code.
                            if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                                UserDialogs.Instance.Toast("لقد أدخلت كود خصم غير صالح !!!", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("You have entered an invalid discount code !!!", TimeSpan.FromSeconds(5));
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    UserDialogs.Instance.HideLoading();
                }

            }
            catch (Exception ex)
            {
                // Any exception ends here, including one raised by reading Case on a null result.
                // Unlike the other failure branches, this one also closes the popup.
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
                await PopupNavigation.PopAsync(true);

            }
        }


        /// <summary>
        /// This follows the same flow as Command_Save, but it posts with the strings Discount and
        /// edit, reads back a bool and does not set UserId.
        /// </summary>
        private async void Command_Edit()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.ShowLoading("Please Wait ...");
                    else
                        UserDialogs.Instance.ShowLoading("إنتظر من فضلك");


                    ApiService service = new ApiService();
                    if (!string.IsNullOrEmpty(discount.Code))
                    {
                        // Only true counts as success. False keeps the popup open and shows the
                        // generic error toast.
                        var Resulte = await service.GetOneWithPost<bool, Discount>(discount, "Discount", "edit");
                        if (Resulte == true)
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("Successfully  Complete process", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("تمت العملية بنجاح", TimeSpan.FromSeconds(5));
                            UserDialogs.Instance.HideLoading();
                            await PopupNavigation.PopAsync(true);

                        }
                        else
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                                UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                            // Loading is hidden without popping, so the user stays on the popup
                            // with their edits intact.
                            UserDialogs.Instance.HideLoading();
                        }

                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    UserDialogs.Instance.HideLoading();
                }

            }
            catch (Exception ex)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
                await PopupNavigation.PopAsync(true);

            }
        }


        /// <summary>
        /// This mirrors Command_Edit with the delete route string. Its validation checks Id instead
        /// of Code.
        /// </summary>
        private async void Command_Delete()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.ShowLoading("Please Wait ...");
                    else
                        UserDialogs.Instance.ShowLoading("إنتظر من فضلك");


                    ApiService service = new ApiService();
                    // Id is concatenated with an empty string, so the emptiness check runs on its
                    // text form rather than on the raw value.
                    if (!string.IsNullOrEmpty(discount.Id + ""))
                    {
                        // A true result closes the popup. A false result leaves it open with the
                        // generic error toast.
                        var Resulte = await service.GetOneWithPost<bool, Discount>(discount, "Discount", "delete");

                        if (Resulte == true)
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("Successfully  Complete process", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("تمت العملية بنجاح", TimeSpan.FromSeconds(5));
                            UserDialogs.Instance.HideLoading();
                            await PopupNavigation.PopAsync(true);

                        }
                        else
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                                UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                    UserDialogs.Instance.HideLoading();
                }

            }
            catch (Exception ex)
            {
                // As in the other handlers, a thrown exception hides the loading dialog and then
                // still pops the popup.
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                UserDialogs.Instance.HideLoading();
                await PopupNavigation.PopAsync(true);
            }
        }
     
    }
}
