/*
 * The slide-out menu page binds a fresh MenuViewModel, shows UserData.Name, and labels the login
 * button as log-out or sign-up text, in English or Arabic. The language depends on whether the
 * thread culture is "ar-SA". The constructor picks the signed-in label from
 * SqliteService.IsExists("User"). OnAppearing repeats the setup but uses a nonzero
 * UserData.Id_User instead, so the label is refreshed on each appearance. Tapping a list item runs
 * that item's command, and every handler swallows any exception.
 */
using DravaRex.Models;
using DravaRex.Services;
using DravaRex.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DravaRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SlideMenu : ContentPage
    {
        public SlideMenu()
        {
            try
            {
                InitializeComponent();

                // A new view model is created here and again in OnAppearing, so the bindings get a
                // fresh instance each time the page is shown.
                BindingContext = new MenuViewModel();
                BackgroundColor = Color.FromHex("#e8edbc");
                userName.Text = UserData.Name;
                if (SqliteService.IsExists("User"))
                {
                    // Only the exact name "ar-SA" selects Arabic; any other culture, including
                    // another Arabic one such as "ar-EG", gets English.
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        login.Text = "Log Out";
                    }
                    else
                    {
                        login.Text = "تسجيل الخروج";
                    }
                }
                else
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        login.Text = "Sign Up";
                    }
                    else
                    {
                        login.Text = "التسجيل";
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The tapped item is cast to DravaRex.Models.MenuItem and its command runs with a null
        /// parameter; an item of another type throws, and the catch ignores it.
        /// </summary>
        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                ((DravaRex.Models.MenuItem)e.Item).command.Execute(null);
            }
            catch (Exception)
            {
            }
        }
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                BindingContext = new MenuViewModel();
                BackgroundColor = Color.FromHex("#e8edbc");
                userName.Text = UserData.Name;
                // An Id_User of 0 counts as signed out and gives the sign-up label.
                if (UserData.Id_User != 0)
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        login.Text = "Log Out";
                    }
                    else
                    {
                        login.Text = "تسجيل الخروج";
                    }
                }
                else
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    {
                        login.Text = "Sign Up";
                    }
                    else
                    {
                        login.Text = "التسجيل";
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
