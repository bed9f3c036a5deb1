// Stand-in for the phone's main (UI) thread: one thread that runs queued work in order, and the synchronization
// context the app's awaits come back to.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace PhoneHost
{
    /// <summary>
    /// The phone's main thread.
    /// </summary>
    internal sealed class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Action afterWork;
        private readonly Action<Exception> crashed;
        private readonly Thread thread;
        private int pending;
        private long lastWorkTicks;

        public MainThread(Action afterWork, Action<Exception> crashed)
        {
            this.afterWork = afterWork;
            this.crashed = crashed;
            thread = new Thread(Loop) { IsBackground = true, Name = "Phone main thread" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>
        /// Queues <paramref name="action"/> to run on the main thread.
        /// </summary>
        public void BeginInvoke(Action action)
        {
            Interlocked.Increment(ref pending);
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The phone is switched off: the work is dropped, as on a phone that is off.
                Interlocked.Decrement(ref pending);
            }
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the main thread and waits for it; its exception is thrown here.
        /// </summary>
        public void Invoke(Action action)
        {
            if (IsCurrent)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                BeginInvoke(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Waits until no work is queued and none has run for <paramref name="quiet"/>, or <paramref name="timeout"/>
        /// has passed.
        /// </summary>
        public void WaitIdle(TimeSpan quiet, TimeSpan timeout)
        {
            var end = clock.Elapsed + timeout;
            while (clock.Elapsed < end && (Volatile.Read(ref pending) > 0 || clock.Elapsed.Ticks - Interlocked.Read(ref lastWorkTicks) < quiet.Ticks))
                Thread.Sleep(10);
        }

        public void Stop() => queue.CompleteAdding();

        public override void Post(SendOrPostCallback d, object state) => BeginInvoke(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    afterWork();
                }
                catch (Exception e)
                {
                    crashed(e);
                }
                Interlocked.Exchange(ref lastWorkTicks, clock.Elapsed.Ticks);
                Interlocked.Decrement(ref pending);
            }
        }
    }
}
