// Stand-in for the phone platform's services that Xamarin.Forms needs (what Forms.Init installs
// on Android): no screen is drawn; sizes are a phone's, timers and animations run on the main
// thread.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DravaRex.Host
{
    /// <summary>
    /// Answers the platform queries with fixed values and sends every deferred call through the one
    /// MainThread given here, which all its timers and tickers share.
    /// </summary>
    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread main;

        public PlatformServices(MainThread main)
        {
            this.main = main;
        }

        /// <summary>
        /// False only on the queue thread, so code already there runs directly and callers on any
        /// other thread are told to go through BeginInvokeOnMainThread.
        /// </summary>
        public bool IsInvokeRequired => !main.IsCurrent;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action)
        {
            // Queues the action and returns at once; it runs after everything already queued, and
            // an exception from it is printed by the queue loop instead of reaching the caller.
            main.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            // Each call makes a new ticker, but all of them post onto the same main thread.
            return new HostTicker(main);
        }

        public Assembly[] GetAssemblies()
        {
            // Adds the Xaml assembly even when the domain has not loaded it yet; Distinct keeps
            // one copy when it has.
            return AppDomain.CurrentDomain.GetAssemblies()
                .Append(typeof(Xamarin.Forms.Xaml.Extensions).Assembly).Distinct().ToArray();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            // Hashes the UTF-8 bytes and writes two lowercase hex digits per byte, so any input
            // gives 32 characters; a null input throws from GetBytes.
            return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Fixed sizes that ignore the element type and useOldSizes: Small gives 12, Large 20,
            // and Default or any unlisted value 14.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: return 16;
                case NamedSize.Large: case NamedSize.Subtitle: return 20;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 28;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            // Every name, known or not, gives Color.Default.
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("No images are drawn here");
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("The app keeps its files through IFileManager");
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("[open] " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // Waits on a pool thread, then runs the callback on the main thread and waits for its
            // answer, so ticks never overlap and each period is the interval plus the callback's
            // run time; false stops the loop, and so does a callback that throws, since Invoke
            // rethrows inside the task.
            Task.Run(async () =>
            {
                do await Task.Delay(interval);
                while (main.Invoke(callback));
            });
        }

        /// <summary>
        /// Does nothing, so the process keeps running.
        /// </summary>
        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every native view asks for the full width it is offered by 40 high: offered 360, it
            // asks for 360 x 40.
            return new SizeRequest(new Size(widthConstraint, 40));
        }
    }

    /// <summary>
    /// A phone screen: 360 x 640 at three pixels a point.
    /// </summary>
    public class HostDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Must stay equal to ScaledScreenSize times ScalingFactor; change the three together.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // A new empty dictionary on each call, so no system resource is found through it.
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Animations get no frames to draw here: once started, they are run to their end on the
    /// main thread.
    /// </summary>
    public class HostTicker : Ticker
    {
        private readonly MainThread main;
        private bool enabled;

        public HostTicker(MainThread main)
        {
            this.main = main;
        }

        /// <summary>
        /// Posts one loop that calls SendSignals with 1000 as the elapsed milliseconds each time
        /// until enabled is cleared; the loop holds the main thread, so nothing else queued runs
        /// until DisableTimer is called, from within SendSignals or from another thread.
        /// </summary>
        protected override void EnableTimer()
        {
            enabled = true;
            main.Post(_ =>
            {
                while (enabled)
                    SendSignals(1000);
            }, null);
        }

        protected override void DisableTimer()
        {
            enabled = false;
        }
    }
}
