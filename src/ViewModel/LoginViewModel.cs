/*
 * Handles sign-in, registration, guest entry and profile editing for Xamarin.Forms pages bound to
 * its Command properties. The network handlers check connectivity and show a loading dialog. They
 * validate fields on a bound User and post it through ApiService to the "user" endpoint with an
 * action name. On a positive UserId they copy the id and name into the static UserData, save the
 * returned User to SQLite and replace the app's MainPage with a NavigationPage around Views.menu.
 * Each handler picks English or Arabic text by testing whether the current thread culture is
 * exactly "ar-SA", and ends each failure path with a toast and HideLoading.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using DravaRex.Models;
using DravaRex.Services;
using Acr.UserDialogs;
using Plugin.Connectivity;
using Newtonsoft.Json;

namespace DravaRex.ViewModel
{
    /// <summary>
    /// Keeps two separate User objects: userLogin feeds the login form (email and password), while
    /// user feeds both registration and editing.
    /// </summary>
    class LoginViewModel
    {
        /// <summary>
        /// Wired to Command_login by the parameterless constructor only; the User-taking
        /// constructor leaves it null.
        /// </summary>
        public Command login_Command { get; set; }
        public Command SelectedIndexChanged_Command { get; set; }
        public Command Regist_Command { get; set; }
        public Command Skip_Command { get; set; }
        /// <summary>
        /// Edit_Command is the only command assigned by both constructors.
        /// </summary>
        public Command Edit_Command { get; set; }
        /// <summary>
        /// Recomputed on every read from the current thread's culture name. Only an exact "ar-SA"
        /// match gives RightToLeft, so "ar-EG" or "en-US" both yield LeftToRight.
        /// </summary>
        public FlowDirection FlowDirections => (Thread.CurrentThread.CurrentCulture.Name == "ar-SA") ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        /// <summary>
        /// Read by Command_Regist and Command_Edit; the second constructor replaces this default
        /// instance with the one passed in.
        /// </summary>
        public User user { get; set; } = new User();
        /// <summary>
        /// Read only by Command_login, which requires its email and password to be non-empty.
        /// </summary>
        public User userLogin { get; set; } = new User();
        /// <summary>
        /// Used by the login/registration page: wires login, register, skip and edit, but not
        /// SelectedIndexChanged_Command.
        /// </summary>
        public LoginViewModel()
        {
            try
            {
                login_Command = new Command(Command_login);
                Regist_Command = new Command(Command_Regist);
                Skip_Command = new Command(Command_Skip);
                Edit_Command = new Command(Command_Edit);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Used by the edit page: stores the caller's User in the user property and wires only
        /// Edit_Command.
        /// </summary>
        public LoginViewModel(User user)
        {
            try
            {
                this.user = user;
                Edit_Command = new Command(Command_Edit);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// async void, so any exception after the await can't reach the caller; the catch below
        /// turns it into a generic error toast and hides the dialog.
        /// </summary>
        private async void Command_login()
        {
            try
            {
                // Connectivity is tested before any dialog is shown, so the offline branch toasts
                // without a loading dialog having been opened.
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.ShowLoading("Please Wait ...");
                    else
                        UserDialogs.Instance.ShowLoading("إنتظر من فضلك");

                    ApiService apiService = new ApiService();

                    // This check runs after ShowLoading, which is why each exit path below,
                    // including the incomplete-data one, calls HideLoading itself.
                    if (!string.IsNullOrEmpty(userLogin.email) && !string.IsNullOrEmpty(userLogin.password))
                    {
                        // Posts userLogin as the body with the "user" route and "login" action and
                        // reads the reply as a User. A null reply would throw on result.UserId and
                        // land in the catch.
                        var result = await apiService.GetOneWithPost<User, User>(userLogin, "user", "login");

                        // A positive UserId is the only success signal here; 0 or a negative id is
                        // reported as wrong email or password, and the code field is not
                        // consulted.
                        if (result.UserId > 0)
                        {
                            UserData.Id_User = result.UserId;
                            UserData.Name = result.fullname;
                            // Stamps the app's current culture onto the server reply before it is
                            // stored, so the saved row carries the language setting.
                            result.CurrentCulture = UserData.CurrentCulture;
                            // Uses Insert, unlike Command_Edit, which uses InsertOrReplace for an
                            // existing record.
                            SqliteService.Insert<User>(ref result);

                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("Welcome to DravaRex Factory", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("مرحبا بكم في مصنع مياه مانا", TimeSpan.FromSeconds(5));

                            // The dialog is hidden before the page swap. Setting MainPage makes
                            // the menu the new root, so Back cannot return to this page.
                            UserDialogs.Instance.HideLoading();
                            Application.Current.MainPage = new NavigationPage(new Views.menu());
                        }
                        else
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                                UserDialogs.Instance.Toast("البريد الإلكتروني أو كلمة السر غير صحيحة", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("Email or password is incorrect", TimeSpan.FromSeconds(5));

                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                        UserDialogs.Instance.HideLoading();
                        return;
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

            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));

                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Enters the app without contacting the server or local storage.
        /// </summary>
        private void Command_Skip()
        {
            try
            {
                if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    UserDialogs.Instance.Toast("Welcome to DravaRex Factory", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("مرحبا بكم في مصنع مياه مانا", TimeSpan.FromSeconds(5));

                // Zero is the value the login and register checks reject (they require UserId >
                // 0), so the menu runs with no user id set.
                UserData.Id_User = 0;
                Application.Current.MainPage = new NavigationPage(new Views.menu());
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

        /// <summary>
        /// Updates the profile; unlike registration, it also requires email to be non-empty.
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

                    ApiService apiService = new ApiService();

                    if (!string.IsNullOrEmpty(user.fullname) && !string.IsNullOrEmpty(user.password) && !string.IsNullOrEmpty(user.email))
                    {
                        // Set on the bound object before the request and left true whether or not
                        // the update succeeds.
                        user.change_Password = true;
                        var result = await apiService.GetOneWithPost<User, User>(user, "user", "update");

                        // Both conditions must hold: a reply with code 111 and UserId 5 still
                        // takes the error branch, as does code 0 with UserId 0.
                        if (result.code != 111 && result.UserId > 0)
                        {
                            UserData.Id_User = result.UserId;
                            UserData.Name = result.fullname;
                            result.CurrentCulture = UserData.CurrentCulture;
                            // InsertOrReplace overwrites the locally stored row for this user
                            // instead of adding a second one.
                            SqliteService.InsertOrReplace<User>(ref result);

                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("Data modified successfully", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("تم تعديل البيانات بنجاح", TimeSpan.FromSeconds(5));

                            UserDialogs.Instance.HideLoading();
                            // As after login, the menu becomes the new root page, so the edit page
                            // is dropped from navigation.
                            Application.Current.MainPage = new NavigationPage(new Views.menu());
                        }
                        else
                        {
                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));

                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                        UserDialogs.Instance.HideLoading();
                        return;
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

            catch (Exception)
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));

                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Registers the bound user; only fullname and password are checked locally, so an empty
        /// email is sent to the server as is.
        /// </summary>
        private async void Command_Regist()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.ShowLoading("Please Wait ...");
                    else
                        UserDialogs.Instance.ShowLoading("إنتظر من فضلك");

                    ApiService apiService = new ApiService();

                    if (!string.IsNullOrEmpty(user.fullname) && !string.IsNullOrEmpty(user.password))
                    {
                        // "sinup" is the action name passed to the service as written; the reply
                        // is read as a User like the login reply.
                        var result = await apiService.GetOneWithPost<User, User>(user, "user", "sinup");

                        // UserId is tested first, so a reply with a positive id counts as a
                        // successful signup even if its code is 111.
                        if (result.UserId > 0)
                        {
                            UserData.Id_User = result.UserId;
                            UserData.Name = result.fullname;
                            result.CurrentCulture = UserData.CurrentCulture;
                            SqliteService.Insert<User>(ref result);

                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("successfully registered", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("تم التسجيل بنجاح", TimeSpan.FromSeconds(5));

                            UserDialogs.Instance.HideLoading();
                            Application.Current.MainPage = new NavigationPage(new Views.menu());
                        }
                        else if (result.code == 111)
                        {
                            // Reached only when UserId is not positive and code equals 111; the
                            // message reports the email as already in use.
                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("This email is already used", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("هذا البريد الإلكتروني مستخدم من قبل", TimeSpan.FromSeconds(5));

                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                        else
                        {
                            // Any other non-positive reply, such as code 0 and UserId 0, gets the
                            // generic retry message.
                            if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                                UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
                            else
                                UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));

                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                    }
                    else
                    {
                        if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                            UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                        else
                            UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                        UserDialogs.Instance.HideLoading();
                        return;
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

            catch (Exception)
            {
                // Covers network, deserialization and storage failures, including a null reply
                // from the service, with the same generic message.
                if (Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));

                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
