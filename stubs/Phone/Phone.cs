// Part of the phone stand-in: the phone itself. It starts the app as Android does
// (MainApplication, then MainActivity, which makes the window), shows what is on screen as text
// and carries out a user's taps, typing and answers. The console program and the tests both drive
// the app through this class.
using System.Globalization;
using System.Reflection;
using Android.App;
using Microsoft.Maui.Controls.Internals;

namespace IxteNex.Phone;

public sealed class Dialog
{
    public Dialog(string kind, string title, string message, string accept, string cancel, List<string> choices)
    {
        Kind = kind;
        Title = title;
        Message = message;
        Accept = accept;
        Cancel = cancel;
        Choices = choices;
    }

    public string Kind { get; }
    public string Title { get; }
    public string Message { get; }
    public string Accept { get; }
    public string Cancel { get; }
    public List<string> Choices { get; }
    public string Placeholder { get; init; }
    internal TaskCompletionSource<string> Answer { get; } = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

    public override string ToString()
    {
        string buttons = Kind == "choice" ? string.Join(" | ", Choices.Append(Cancel).Where(b => b != null)) : string.Join(" | ", new[] { Accept, Cancel }.Where(b => b != null));
        return "[" + Kind + "] " + Title + (Message == null ? "" : ": " + Message) + (Kind == "prompt" ? " (type your answer" + (Placeholder == null ? "" : ", " + Placeholder) + ")" : "") + " [" + buttons + "]";
    }
}

public sealed class Phone : IDisposable
{
    static readonly HttpWatch http = new HttpWatch();
    static readonly Instrumentation system = new Instrumentation();

    readonly List<Dialog> dialogs = new List<Dialog>();
    readonly List<Exception> crashes = new List<Exception>();
    MainActivity activity;
    Screen screen = new Screen(new List<Element>(), "");

    /// <summary>
    /// The app blocks pool threads (the location service waits on its loop), so the pool starts
    /// with room enough that requests are not held up.
    /// </summary>
    static Phone() => ThreadPool.SetMinThreads(64, 64);

    public Phone(Action<string> show = null)
    {
        Show = show ?? (_ => { });
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo(Environment.GetEnvironmentVariable("IXTENEX_CULTURE") ?? "en-US");
        Ui = new UiThread(e =>
        {
            lock (crashes)
            {
                crashes.Add(e);
            }
            Show("[crash] " + e);
        });
        http.Ui = Ui;
        PhoneDispatcherProvider.Instance.Ui = Ui;
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new FontSizes());
    }

    public Action<string> Show { get; }

    public UiThread Ui { get; }

    public IReadOnlyList<Exception> Crashes { get { lock (crashes) { return crashes.ToList(); } } }

    public Dialog OpenDialog { get { lock (dialogs) { return dialogs.FirstOrDefault(); } } }

    public Window Window { get; private set; }

    public NavigationPage Navigation => Window?.Page as NavigationPage;

    public Page CurrentPage => Ui.Invoke(() => Navigation?.CurrentPage ?? Window?.Page);

    /// <summary>
    /// Starts the app as Android does: the application object, then the launcher activity.
    /// </summary>
    public void Start()
    {
        Ui.Invoke(() =>
        {
            var app = new MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            system.CallApplicationOnCreate(app);
            var context = new MauiContext(new PhoneServices(Microsoft.Maui.MauiApplication.Current.Services, this));
            var application = (Microsoft.Maui.Controls.Application)Microsoft.Maui.MauiApplication.Current.Application;
            application.DescendantAdded += (s, e) =>
            {
                Enable(e.Element, context);
                Screen.Watch(e.Element);
            };
            activity = new MainActivity();
            system.CallActivityOnCreate(activity, null);
            Window = application.Windows.Last();
            // The window's alerts are wired up when its page gets a handler, after the window has one.
            Window.Handler = new ContextHandler(context);
            Window.Page.Handler = new ContextHandler(context);
            Enable(Window.Page, context);
        });
        Settle();
    }

    /// <summary>
    /// A page shows its alerts once a platform shows it: it is enabled and has a handler. An alert
    /// asked for before that waits for it.
    /// </summary>
    static void Enable(Element element, IMauiContext context)
    {
        if (element is Page page && page.Window?.Handler != null)
        {
            page.IsPlatformEnabled = true;
            page.Handler ??= new ContextHandler(context);
        }
        foreach (var inner in (element as NavigationPage)?.Navigation.NavigationStack ?? Array.Empty<Page>())
        {
            Enable(inner, context);
        }
    }

    /// <summary>
    /// Sends the app to the background and brings it back, as pressing Home and reopening it does.
    /// </summary>
    public void Resume()
    {
        Ui.Invoke(() =>
        {
            system.CallActivityOnStop(activity);
            system.CallActivityOnRestart(activity);
        });
        Settle();
    }

    internal Task<string> Open(Dialog dialog)
    {
        lock (dialogs)
        {
            dialogs.Add(dialog);
        }
        Show(dialog.ToString());
        return dialog.Answer.Task;
    }

    /// <summary>
    /// Answers the open dialog: one of its buttons, or for a prompt the text to enter.
    /// </summary>
    /// <summary>
    /// The open alert, prompt or choice, waiting a moment for one to open.
    /// </summary>
    public Dialog Alert() => Soon(() => OpenDialog) ?? throw new PhoneException("No alert is open.");

    public void Answer(string answer)
    {
        Dialog dialog = Alert();
        string result = answer;
        if (dialog.Kind != "prompt" || answer == dialog.Cancel)
        {
            result = new[] { dialog.Accept, dialog.Cancel }.Concat(dialog.Choices ?? new List<string>())
                .FirstOrDefault(b => b != null && string.Equals(b, answer, StringComparison.OrdinalIgnoreCase));
            if (result == null)
            {
                throw new PhoneException("The alert has no button \"" + answer + "\".");
            }
            if (result == dialog.Cancel && dialog.Kind == "prompt")
            {
                result = null;
            }
        }
        lock (dialogs)
        {
            dialogs.Remove(dialog);
        }
        Ui.Invoke(() => dialog.Answer.SetResult(result));
        Settle();
    }

    /// <summary>
    /// Waits until the app has nothing left to run and no request under way.
    /// </summary>
    public void Settle(int timeoutMs = 20000)
    {
        var quiet = TimeSpan.FromMilliseconds(150);
        var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (DateTime.UtcNow < end && !(http.InFlight == 0 && Ui.IsQuietFor(quiet)))
        {
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Waits until the condition, checked on the UI thread, holds.
    /// </summary>
    public void WaitFor(Func<bool> condition, int timeoutMs = 20000, string what = "the condition")
    {
        var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (!Ui.Invoke(condition))
        {
            if (DateTime.UtcNow > end)
            {
                throw new PhoneException("Timed out waiting for " + what + ".\n" + Render() + "\n" + OpenDialog);
            }
            Thread.Sleep(20);
        }
        Settle();
    }

    public void Wait(double seconds)
    {
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        Settle();
    }

    public string Render()
    {
        screen = Ui.Invoke(() => Screen.Read(Navigation, Window?.Page));
        return screen.Text;
    }

    public string Text => Ui.Invoke(() => Screen.Read(Navigation, Window?.Page).Text);

    Element Find(string target, Func<Element, bool> kind)
    {
        if (OpenDialog != null)
        {
            throw new PhoneException("Answer the alert first: " + OpenDialog);
        }
        return Soon(() =>
        {
            Render();
            return screen.Find(target, kind);
        }) ?? throw new PhoneException("Nothing on screen matches \"" + target + "\".");
    }

    /// <summary>
    /// What the user looks for may take a moment to show up, after an answer from the server.
    /// </summary>
    static T Soon<T>(Func<T> look) where T : class
    {
        var end = DateTime.UtcNow.AddSeconds(5);
        T found;
        while ((found = look()) == null && DateTime.UtcNow < end)
        {
            Thread.Sleep(25);
        }
        return found;
    }

    void Act(string target, Func<Element, bool> kind, Action<Element> action)
    {
        Element element = Find(target, kind);
        if (element is VisualElement { IsEnabled: false })
        {
            throw new PhoneException("[" + target + "] is disabled.");
        }
        Ui.Invoke(() => action(element));
        Settle();
    }

    public void Tap(string target) => Act(target, e => e is Button || e is RadioButton || e is CheckBox || Screen.Tappable(e) != null, e =>
    {
        switch (e)
        {
            case Button button:
                button.SendClicked();
                break;
            case RadioButton radio:
                radio.IsChecked = true;
                break;
            case CheckBox box:
                box.IsChecked = !box.IsChecked;
                break;
            default:
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Screen.Tappable(e), new object[] { e, null });
                break;
        }
    });

    public void Type(string target, string text) => Act(target, e => e is InputView, e => ((InputView)e).Text = text);

    public void Pick(string target, string item) => Act(target, e => e is Picker, e =>
    {
        var picker = (Picker)e;
        int index = int.TryParse(item, out int number) && number >= 0 && number < picker.Items.Count ? number
            : picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase)) ?? picker.Items.FirstOrDefault(i => i.Contains(item, StringComparison.OrdinalIgnoreCase)));
        picker.SelectedIndex = index >= 0 ? index : throw new PhoneException("The list has no item \"" + item + "\".");
    });

    public void Toggle(string target) => Act(target, e => e is Switch || e is CheckBox, e =>
    {
        if (e is Switch toggle)
        {
            toggle.IsToggled = !toggle.IsToggled;
        }
        else
        {
            ((CheckBox)e).IsChecked = !((CheckBox)e).IsChecked;
        }
    });

    public void SetDate(string target, string date) => Act(target, e => e is DatePicker || e is TimePicker, e =>
    {
        if (e is DatePicker picker)
        {
            picker.Date = DateTime.Parse(date, CultureInfo.CurrentCulture);
        }
        else
        {
            ((TimePicker)e).Time = TimeSpan.Parse(date, CultureInfo.InvariantCulture);
        }
    });

    /// <summary>
    /// Taps a row of a list; rows count from 1.
    /// </summary>
    public void TapRow(string target, int row) => Act(target, e => e is ListView, e =>
    {
        var list = (ListView)e;
        var cells = list.TemplatedItems.Cast<Cell>().ToList();
        if (row < 1 || row > cells.Count)
        {
            throw new PhoneException("The list has no row " + row + ".");
        }
        list.NotifyRowTapped(row - 1, cells[row - 1]);
    });

    public void Back()
    {
        if (OpenDialog != null)
        {
            throw new PhoneException("Answer the alert first: " + OpenDialog);
        }
        if (!Ui.Invoke(() => Navigation.SendBackButtonPressed()))
        {
            Show("(this is the first page: back would close the app)");
        }
        Settle();
    }

    public void Dispose()
    {
        Ui.Invoke(() =>
        {
            if (activity != null)
            {
                system.CallActivityOnDestroy(activity);
            }
            system.Finish(0, null);
        });
        Ui.Stop();
    }
}

public sealed class PhoneException : Exception
{
    public PhoneException(string message) : base(message) { }
}
