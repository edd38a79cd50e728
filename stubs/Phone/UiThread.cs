// Part of the phone stand-in: the phone's one UI thread. Everything the app does runs here, in
// order, as on a phone's main thread; async continuations come back to it through its
// SynchronizationContext. It also serves as MAUI's dispatcher and counts what is still to run, so
// the phone can tell when the app has gone quiet.
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace IxteNex.Phone;

public sealed class UiThread : SynchronizationContext, IDispatcher
{
    readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
    readonly Thread thread;
    int pending;
    long lastActivity = Stopwatch.GetTimestamp();

    public UiThread(Action<Exception> crashed)
    {
        Crashed = crashed;
        thread = new Thread(Loop) { IsBackground = true, Name = "phone UI" };
        thread.Start();
    }

    public Action<Exception> Crashed { get; }

    public bool IsDispatchRequired => Thread.CurrentThread != thread;

    /// <summary>
    /// True when nothing waits to run and nothing ran for the given time.
    /// </summary>
    public bool IsQuietFor(TimeSpan time) => Volatile.Read(ref pending) == 0 && Stopwatch.GetElapsedTime(Interlocked.Read(ref lastActivity)) >= time;

    public void Touch() => Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());

    void Loop()
    {
        SetSynchronizationContext(this);
        foreach (Action action in queue.GetConsumingEnumerable())
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Crashed(e);
            }
            Touch();
            Interlocked.Decrement(ref pending);
        }
    }

    public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

    public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>
    /// Work that comes after the phone was switched off is dropped, as with an ended process.
    /// </summary>
    void Enqueue(Action action)
    {
        Interlocked.Increment(ref pending);
        Touch();
        try
        {
            queue.Add(action);
        }
        catch (InvalidOperationException) when (queue.IsAddingCompleted)
        {
            Interlocked.Decrement(ref pending);
        }
    }

    /// <summary>
    /// Runs the function on the UI thread and waits for its result.
    /// </summary>
    public T Invoke<T>(Func<T> function)
    {
        if (!IsDispatchRequired)
        {
            return function();
        }
        var result = new TaskCompletionSource<T>();
        Enqueue(() =>
        {
            try
            {
                result.SetResult(function());
            }
            catch (Exception e)
            {
                result.SetException(e);
            }
        });
        return result.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() => { action(); return 0; });

    public bool Dispatch(Action action)
    {
        Enqueue(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Enqueue(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    public void Stop() => queue.CompleteAdding();

    sealed class Timer : IDispatcherTimer
    {
        readonly UiThread ui;
        System.Threading.Timer timer;

        public Timer(UiThread ui) => this.ui = ui;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => timer != null;

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            System.Threading.Timer started = null;
            started = timer = new System.Threading.Timer(_ => ui.Dispatch(() =>
            {
                if (timer != started)
                {
                    return;
                }
                if (!IsRepeating)
                {
                    Stop();
                }
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

/// <summary>
/// MAUI asks this for the dispatcher of the thread it runs on; there is one UI thread per phone.
/// </summary>
public sealed class PhoneDispatcherProvider : IDispatcherProvider
{
    public static readonly PhoneDispatcherProvider Instance = new PhoneDispatcherProvider();

    static PhoneDispatcherProvider() => DispatcherProvider.SetCurrent(Instance);

    public UiThread Ui { get; set; }

    public IDispatcher GetForCurrentThread() => Ui;
}
