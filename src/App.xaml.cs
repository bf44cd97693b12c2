/*
 * Prepares the app when it is built: it shows a greeting notification, sets a default culture,
 * then either loads the stored User into UserData and applies that user's culture, or stores a new
 * User with a default name and the default culture. Whatever fails along the way, the main page
 * ends up as a NavigationPage over menu.
 */
using System;
using System.Globalization;
using System.Threading;
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.Views;
using Plugin.LocalNotifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DravaRex
{
    public partial class App : Application
    {
        
        public App()
        {
            try
            {
                InitializeComponent();

                // A failed notification does not keep the stored user from being read.
                try { CrossLocalNotifications.Current.Show("رواء", "اهلا بك في تطبيق رواء"); } catch (Exception) { }

                // The default culture is set first so it holds when there is no stored user, or
                // when that user's culture is null.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
                UserData.CurrentCulture = "ar-SA";
                if (SqliteService.IsExists("User"))
                {
                    var user = SqliteService.GetOneObject<User>();
                    UserData.Id_User = user.UserId; UserData.Name = user.fullname; UserData.CurrentCulture = user.CurrentCulture;
                    // A stored null culture leaves the thread on ar-SA, but
                    // UserData.CurrentCulture is still null.
                    if (UserData.CurrentCulture != null)
                        Thread.CurrentThread.CurrentCulture = new CultureInfo(UserData.CurrentCulture);
                }
                else
                {
                    // The new record takes the default culture set above, so the next launch finds
                    // a stored culture.
                    var user = new User { fullname = "مستخدم رواء", CurrentCulture = UserData.CurrentCulture };
                    SqliteService.Insert(ref user);
                }

                MainPage = new NavigationPage(new menu());
            }
            catch (Exception)
            {
                // Any exception still leads to the same start page, but UserData may be only
                // partly filled.
                MainPage = new NavigationPage(new menu());
            }
           
        }
        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
