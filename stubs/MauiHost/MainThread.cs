// Stand-in for the phone (Android and MAUI's platform layer), written for this project: the app's main (UI) thread.
using Microsoft.Maui.Dispatching;

namespace MauiHost;

/// <summary>
/// One thread running a queue of work, as a phone's UI thread does. It is the thread's
/// SynchronizationContext (so awaits in the app come back to it) and MAUI's dispatcher.
/// </summary>
sealed class MainThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    /// <summary>Delayed work and timer ticks due within this time keep the app busy.</summary>
    static readonly TimeSpan Soon = TimeSpan.FromSeconds(1);

    readonly Thread thread;
    readonly Queue<Action> queue = new();
    readonly object gate = new();
    readonly Dictionary<object, (DateTime due, bool counts, Timer timer)> delayed = new(); // pending delayed work
    readonly Action<Exception> fault;
    bool busy, stopping;
    long version; // changes whenever work is queued or done

    public MainThread(Action<Exception> fault)
    {
        this.fault = fault;
        thread = new Thread(Run) { Name = "main", IsBackground = true };
        thread.Start();
    }

    void Run()
    {
        while (true)
        {
            Action work;
            lock (gate)
            {
                while (queue.Count == 0 && !stopping)
                    Monitor.Wait(gate);
                if (queue.Count == 0)
                    return;
                work = queue.Dequeue();
                busy = true;
            }
            SetSynchronizationContext(this);
            try { work(); }
            catch (Exception e) { fault(e); }
            lock (gate)
            {
                busy = false;
                version++;
                Monitor.PulseAll(gate);
            }
        }
    }

    public void Enqueue(Action work)
    {
        lock (gate)
        {
            queue.Enqueue(work);
            version++;
            Monitor.PulseAll(gate);
        }
    }

    /// <summary>Runs the work on the main thread and waits for it; its exception is rethrown here.</summary>
    public void Invoke(Action work)
    {
        if (Thread.CurrentThread == thread) { work(); return; }
        Exception error = null;
        using var done = new ManualResetEventSlim();
        Enqueue(() => { try { work(); } catch (Exception e) { error = e; } finally { done.Set(); } });
        done.Wait();
        if (error != null)
            throw error;
    }

    /// <summary>
    /// Waits until nothing is queued or running, no HTTP request is in flight and no delayed work
    /// is due soon, and it stays so for a moment. False when the timeout passes first.
    /// </summary>
    public bool WaitIdle(TimeSpan timeout)
    {
        DateTime end = DateTime.UtcNow + timeout;
        while (DateTime.UtcNow < end)
        {
            long seen = Quiet();
            if (seen >= 0)
            {
                Thread.Sleep(20);
                if (Quiet() == seen)
                    return true;
            }
            else
                Thread.Sleep(10);
        }
        return false;
    }

    /// <summary>A number that changes with any activity, or -1 while busy.</summary>
    long Quiet()
    {
        lock (gate)
        {
            DateTime soon = DateTime.UtcNow + Soon;
            if (busy || queue.Count > 0 || HttpCounter.InFlight > 0 || delayed.Values.Any(d => d.counts && d.due < soon))
                return -1;
            return version * 100003 + HttpCounter.Version;
        }
    }

    public void Stop()
    {
        lock (gate)
        {
            stopping = true;
            Monitor.PulseAll(gate);
        }
        if (Thread.CurrentThread != thread)
            thread.Join(TimeSpan.FromSeconds(10));
    }

    /// <summary>
    /// Queues the work after the delay. Repeating timers do not count as pending work, so an
    /// endless timer cannot keep the app from being idle.
    /// </summary>
    void Delay(object key, TimeSpan delay, Action work, bool counts)
    {
        lock (gate)
        {
            var timer = new Timer(_ =>
            {
                lock (gate)
                {
                    if (!delayed.Remove(key, out var pending))
                        return;
                    pending.timer.Dispose();
                    queue.Enqueue(work);
                    version++;
                    Monitor.PulseAll(gate);
                }
            });
            delayed[key] = (DateTime.UtcNow + delay, counts, timer);
            timer.Change(delay, Timeout.InfiniteTimeSpan);
        }
    }

    void Cancel(object key)
    {
        lock (gate)
            if (delayed.Remove(key, out var pending))
                pending.timer.Dispose();
    }

    // SynchronizationContext
    public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
    public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
    public override SynchronizationContext CreateCopy() => this;

    // IDispatcher
    public bool IsDispatchRequired => Thread.CurrentThread != thread;
    public bool Dispatch(Action action) { Enqueue(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Delay(new object(), delay, action, true); return true; }
    public IDispatcherTimer CreateTimer() => new MainThreadTimer(this);

    // IDispatcherProvider: like a phone, only the main thread has a dispatcher.
    public IDispatcher GetForCurrentThread() => Thread.CurrentThread == thread ? this : null;

    /// <summary>A timer whose ticks run on the main thread.</summary>
    sealed class MainThreadTimer : IDispatcherTimer
    {
        readonly MainThread main;
        public MainThreadTimer(MainThread main) => this.main = main;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            if (IsRunning)
                return;
            IsRunning = true;
            Next();
        }

        public void Stop()
        {
            IsRunning = false;
            main.Cancel(this);
        }

        void Next() => main.Delay(this, Interval, () =>
        {
            if (!IsRunning)
                return;
            if (!IsRepeating)
                IsRunning = false;
            Tick?.Invoke(this, EventArgs.Empty);
            if (IsRunning)
                Next();
        }, !IsRepeating);
    }
}
