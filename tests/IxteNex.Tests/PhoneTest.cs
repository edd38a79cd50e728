using System.Collections.Concurrent;
using System.Text;
using IxteNex.Backend;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppTests;

/// <summary>
/// Each test gets a fresh backend state, a fresh phone (empty preferences) and the lines the
/// phone, its stand-ins and the backend print.
/// </summary>
public abstract class PhoneTest : IDisposable
{
    static readonly Server backend = StartBackend();
    static readonly ConcurrentQueue<string> printed = new ConcurrentQueue<string>();
    static readonly ConcurrentDictionary<string, Reply> instead = new ConcurrentDictionary<string, Reply>();

    protected readonly string DataFolder = Directory.CreateTempSubdirectory("ixtenex-test").FullName;
    protected Phone Phone;

    static Server StartBackend()
    {
        Console.SetOut(new LineCatcher());
        var server = new Server { Print = line => printed.Enqueue(line), Intercept = r => instead.GetValueOrDefault(r["Type"] ?? r.Path) };
        server.Start();
        Environment.SetEnvironmentVariable("IXTENEX_BACKEND_URL", server.Url);
        Environment.SetEnvironmentVariable("IXTENEX_BACKEND_KEY", server.Key);
        return server;
    }

    protected PhoneTest()
    {
        backend.Reset();
        instead.Clear();
        printed.Clear();
        Environment.SetEnvironmentVariable("IXTENEX_DATA", DataFolder);
        Environment.SetEnvironmentVariable("IXTENEX_PREFS", null);
        Environment.SetEnvironmentVariable("IXTENEX_CULTURE", null);
        Environment.SetEnvironmentVariable("IXTENEX_POSITION", "42.2162,-83.3554");
        Environment.SetEnvironmentVariable("IXTENEX_PHOTO", Path.Combine(AppContext.BaseDirectory, "camera.png"));
    }

    protected static State State => backend.State;

    protected static Server Backend => backend;

    /// <summary>
    /// Everything printed since the test began.
    /// </summary>
    protected static string Printed => string.Join("\n", printed);

    protected Phone StartPhone()
    {
        Phone?.Dispose();
        Phone = new Phone(line => printed.Enqueue(line));
        Phone.Start();
        return Phone;
    }

    /// <summary>
    /// Signs in as a user would: phone number, the texted passcode, then the first alert of the
    /// home page, the location permission (asked once on a phone), answered.
    /// </summary>
    protected void SignIn(string phoneNumber = "5550101001")
    {
        StartPhone();
        Phone.Type("PhoneNumberLogin", phoneNumber);
        Phone.Tap("Next");
        Phone.Answer("Ok");
        Phone.Type("PasswordLogin", Passcode(phoneNumber));
        Phone.Tap("Login");
        Phone.WaitFor(() => Phone.OpenDialog != null || Phone.CurrentPage is not LoginPage, what: "the sign-in");
        if (Phone.OpenDialog?.Title == "Location Always On")
        {
            Phone.Answer("OK");
        }
    }

    /// <summary>
    /// Drops each request of the Types (or paths) given, as a lost network would.
    /// </summary>
    protected static void Offline(params string[] types)
    {
        foreach (string type in types)
        {
            instead[type] = Server.Unreachable;
        }
    }

    /// <summary>
    /// Answers each request of the Type (or path) given with this body and status.
    /// </summary>
    protected static void Answers(string type, string body, int status = 200) => instead[type] = new Reply(status, body);

    /// <summary>
    /// The backend answers every request itself again.
    /// </summary>
    protected static void Online() => instead.Clear();

    protected static string Passcode(string phoneNumber) =>
        printed.Last(line => line.StartsWith("[text message to " + phoneNumber + "]")).Split(' ').Last();

    /// <summary>
    /// Taps what a line of the screen shows with its number, as "[12] <7PM>".
    /// </summary>
    protected void TapLine(string line) => Phone.Tap(line.Substring(1, line.IndexOf(']') - 1));

    protected void WaitForText(string text) => Phone.WaitFor(() => Phone.Text.Contains(text), what: "\"" + text + "\"");

    protected void WaitForPage<T>() => Phone.WaitFor(() => Phone.CurrentPage is T, what: typeof(T).Name);

    public void Dispose()
    {
        Assert.Empty(Phone?.Crashes ?? new List<Exception>());
        Phone?.Dispose();
    }

    sealed class LineCatcher : TextWriter
    {
        readonly StringBuilder line = new StringBuilder();

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            lock (line)
            {
                if (value == '\n')
                {
                    printed.Enqueue(line.ToString());
                    line.Clear();
                }
                else
                {
                    line.Append(value);
                }
            }
        }
    }
}
