// Part of the stand-in for the phone platform: the app's main (UI) thread. A platform runs the
// app's code and its awaited continuations on one thread; this one runs them from a queue.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace DravaRex.Host
{
    public sealed class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;

        public MainThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        /// <summary>
        /// Runs f on the main thread and returns its result, as a touch on the screen would.
        /// </summary>
        public T Invoke<T>(Func<T> f)
        {
            if (IsCurrent)
                return f();
            var result = new TaskCompletionSource<T>();
            queue.Add(() =>
            {
                try { result.SetResult(f()); }
                catch (Exception e) { result.SetException(e); }
            });
            return result.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action)
        {
            Invoke(() => { action(); return true; });
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // On a phone this ends the app; here it is printed so the run can go on.
                    Console.WriteLine("[crash] " + e);
                }
            }
        }
    }
}
