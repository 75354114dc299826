// Stands in for the phone's main (UI) thread and its looper: one thread runs a queue of work, and
// a SynchronizationContext posts to it, so async continuations come back to it. It also knows when
// the app is idle: nothing queued or running, no HTTP request in flight, for a quiet while.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace NorleTro.Platform
{
    public sealed class UiThread : SynchronizationContext
    {
        static int httpInFlight;
        static long httpLastTicks;
        static ActivityListener httpListener;

        readonly BlockingCollection<(SendOrPostCallback Work, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int pending;
        long lastTicks = Environment.TickCount64;

        /// <summary>Runs after each work item, on the UI thread (the pages follow what it changed).</summary>
        public Action AfterWork;

        /// <summary>An exception a work item let through (on a phone, the app would crash).</summary>
        public Action<Exception> Crashed;

        public UiThread()
        {
            WatchHttp();
            thread = new Thread(Loop) { IsBackground = true, Name = "ui" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
            }
            else
            {
                Invoke(() => d(state));
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        /// <summary>Runs the function on the UI thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
            {
                return func();
            }
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                var posted = Enqueue(_ =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                }, null);
                if (!posted)
                {
                    throw new InvalidOperationException("The app has stopped.");
                }
                done.Wait();
            }
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        /// <summary>
        /// Waits until nothing has been queued or run, and no HTTP request has been in flight, for
        /// the quiet time (200 ms by default). False if that did not happen within the timeout.
        /// </summary>
        public bool WaitIdle(TimeSpan? timeout = null, int quietMs = 200)
        {
            if (IsCurrent)
            {
                throw new InvalidOperationException("WaitIdle on the UI thread would never return.");
            }
            var end = Environment.TickCount64 + (long)(timeout ?? TimeSpan.FromSeconds(10)).TotalMilliseconds;
            while (true)
            {
                var now = Environment.TickCount64;
                var last = Math.Max(Interlocked.Read(ref lastTicks), Interlocked.Read(ref httpLastTicks));
                if (Volatile.Read(ref pending) == 0 && Volatile.Read(ref httpInFlight) == 0 && now - last >= quietMs)
                {
                    return true;
                }
                if (now > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
        }

        public void Stop()
        {
            queue.CompleteAdding();
            if (!IsCurrent)
            {
                thread.Join(5000);
            }
        }

        bool Enqueue(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            try
            {
                queue.Add((d, state));
                return true;
            }
            catch (InvalidOperationException)
            {
                // The app has stopped: work posted after that goes nowhere, as on a closed app.
                Interlocked.Decrement(ref pending);
                return false;
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (work, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    work(state);
                    AfterWork?.Invoke();
                }
                catch (Exception e)
                {
                    Crashed?.Invoke(e);
                }
                Interlocked.Exchange(ref lastTicks, Environment.TickCount64);
                Interlocked.Decrement(ref pending);
            }
        }

        // HttpClient reports each request as an activity of the "System.Net.Http" source.
        static void WatchHttp()
        {
            if (httpListener != null)
            {
                return;
            }
            httpListener = new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.PropagationData,
                ActivityStarted = _ => Interlocked.Increment(ref httpInFlight),
                ActivityStopped = _ =>
                {
                    Interlocked.Exchange(ref httpLastTicks, Environment.TickCount64);
                    Interlocked.Decrement(ref httpInFlight);
                },
            };
            ActivitySource.AddActivityListener(httpListener);
        }
    }
}
