// Part of the stand-in for the phone platform: what Forms.Init and LoadApplication do on a
// phone. It installs the platform services, registers the IFileManager, starts the app on the
// main thread, and shows its pages: Appearing and Disappearing as pages come and go, and alerts
// printed (whoever plays the user answers them).
using System;
using DravaRex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DravaRex.Host
{
    public static class AppHost
    {
        private static Page shown;

        public static MainThread Main { get; private set; }

        public static void Init()
        {
            if (Main != null)
                return;
            Main = new MainThread();
            Device.PlatformServices = new PlatformServices(Main);
            Device.Info = new HostDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IFileManager, FileManager>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Main, Page.AlertSignalName, (page, alert) =>
                Console.WriteLine("[alert] " + alert.Title + ": " + alert.Message + " [" + alert.Accept + " | " + alert.Cancel + "]"));
        }

        /// <summary>
        /// LoadApplication(new App()): starts the app and shows its main page.
        /// </summary>
        public static App Start()
        {
            Init();
            return Main.Invoke(() =>
            {
                var app = new App();
                app.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        Show(app.MainPage);
                };
                Show(app.MainPage);
                return app;
            });
        }

        private static void Show(Page page)
        {
            if (shown != null)
                Disappear(shown);
            shown = page;
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    Disappear(navigation.Navigation.NavigationStack[navigation.Navigation.NavigationStack.Count - 2]);
                    Appear(e.Page);
                };
                navigation.Popped += (sender, e) =>
                {
                    Disappear(e.Page);
                    Appear(navigation.CurrentPage);
                };
            }
            Appear(page);
        }

        private static void Appear(Page page)
        {
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            if (page is NavigationPage navigation)
                Appear(navigation.CurrentPage);
            if (page is MasterDetailPage masterDetail)
            {
                Appear(masterDetail.Master);
                Appear(masterDetail.Detail);
            }
        }

        private static void Disappear(Page page)
        {
            page.SendDisappearing();
            if (page is NavigationPage navigation)
                Disappear(navigation.CurrentPage);
            if (page is MasterDetailPage masterDetail)
            {
                Disappear(masterDetail.Master);
                Disappear(masterDetail.Detail);
            }
        }
    }
}
