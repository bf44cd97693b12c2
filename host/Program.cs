// The start: what a phone does when the app is launched (LoadApplication(new App())), then it
// prints the page the app opens, with its side menu.
using System;
using System.Linq;
using Xamarin.Forms;

namespace DravaRex.Host
{
    public static class Program
    {
        public static void Main()
        {
            var app = AppHost.Start();
            AppHost.Main.Invoke(() =>
            {
                var page = ((NavigationPage)app.MainPage).CurrentPage;
                Console.WriteLine("[page] " + page.GetType().Name + " " + page.Title);
                if (page is MasterDetailPage masterDetail)
                {
                    var menu = masterDetail.Master;
                    Console.WriteLine("[side menu] " + menu.FindByName<Label>("userName").Text + " | " + menu.FindByName<Label>("login").Text);
                    foreach (var item in menu.FindByName<ListView>("listV").ItemsSource.Cast<DravaRex.Models.MenuItem>())
                        Console.WriteLine("  - " + item.Name);
                }
            });
        }
    }
}
