/*
 * A master-detail page whose master pane is a new SlideMenu, built in the constructor and again
 * each time the page appears. On appearing, it mirrors the page, master and detail when the stored
 * culture is ar-SA; otherwise it shows the navigation bar and back button. ShowSlideMenu toggles
 * the master pane, NewOrder opens ItemsPage only when a connection exists, and disappearing closes
 * the pane. Every handler swallows its exceptions.
 */
using Acr.UserDialogs;
using DravaRex.Models;
using DravaRex.Views.Order;
using Plugin.Connectivity;
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DravaRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class menu : MasterDetailPage
    {
        
        #region Constructor

        public menu()
        {
            try
            {
                InitializeComponent();
                Master = new SlideMenu();
                
            }
            catch (Exception ex)
            {
            }
        }
        
        #endregion
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Each appearance replaces the previous SlideMenu instance with a fresh one.
                Master = new SlideMenu();
            
                // This reads UserData.CurrentCulture, while NewOrder checks the thread's culture
                // name.
                if (UserData.CurrentCulture == "ar-SA")
                {
                    // The three 180-degree, 250 ms rotations are not awaited, so they run
                    // together.
                    this.RotateYTo(180, 250);
                    Master.RotateYTo(180, 250);
                    Detail.RotateYTo(180, 250);
                }
                else
                {
                    NavigationPage.SetHasBackButton(this, true);
                    NavigationPage.SetHasNavigationBar(this, true);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        #region Menu Events
        public void ShowSlideMenu(object s, EventArgs e)
        {
            try
            {
                if (!this.IsPresented)
                {
                    this.IsPresented = true;
                }
                else
                {
                    this.IsPresented = false;
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        private async void NewOrder(object sender, EventArgs e)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    await Navigation.PushAsync(new ItemsPage());
                }
                else
                {
                    // Any culture name other than ar-SA gets the English toast, shown for five
                    // seconds.
                    if (Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        #endregion

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                this.BackgroundImage = null;
                // Hiding the pane means the page reappears with the menu closed.
                this.IsPresented = false;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
