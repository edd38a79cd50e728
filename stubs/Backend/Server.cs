// The backend stand-in: a small local HTTP server in place of appdata.aspx and the two PHP pages
// the app reads. It keeps its state in memory (and in a file when given one), starting from
// seed.json, and answers each request from that state in the form its caller in the app parses.
// The operation comes in the Type header and must carry the right Key. It also stands in for the
// text-message service: SendPasscode prints the passcode it would text.
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;

namespace IxteNex.Backend;

public class Request
{
    public string Method { get; init; }
    public string Path { get; init; }
    public NameValueCollection Query { get; init; }
    public NameValueCollection Headers { get; init; }
    public string Body { get; init; }

    public string this[string header] => Headers[header];
}

public class Reply
{
    public Reply(int status, string body)
    {
        Status = status;
        Body = body;
    }

    public int Status { get; }
    public string Body { get; }

    public static implicit operator Reply(string body) => new Reply(200, body);
}

public partial class Server : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string stateFile;
    readonly Dictionary<string, Func<Request, Reply>> types = new Dictionary<string, Func<Request, Reply>>();
    readonly Random random = new Random();
    readonly object gate = new object();

    /// <summary>
    /// A server on a free port of 127.0.0.1. With a state file, it continues from that file and
    /// writes each change to it.
    /// </summary>
    public Server(string stateFile = null, int port = 0)
    {
        this.stateFile = stateFile;
        State = stateFile != null && File.Exists(stateFile) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(stateFile)) : Seed.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = "http://127.0.0.1:" + port + "/appdata.aspx?ijnytv12=local";
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        AddSessionTypes();
        AddWorkTypes();
        AddSchedulingTypes();
        AddProfileTypes();
        AddFieldTypes();
    }

    public State State { get; private set; }

    public string Url { get; }

    public string Key { get; } = "local-key";

    /// <summary>
    /// Called with each line the server prints, such as the passcode texts.
    /// </summary>
    public Action<string> Print { get; set; } = Console.WriteLine;

    /// <summary>
    /// For tests: answers a request in its place when it returns a reply; Unreachable drops the
    /// connection as a lost network would.
    /// </summary>
    public Func<Request, Reply> Intercept { get; set; } = r => null;

    public static readonly Reply Unreachable = new Reply(0, null);

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                _ = Serve(context);
            }
        });
    }

    async Task Serve(HttpListenerContext context)
    {
        Reply reply;
        try
        {
            string body = await new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
            var request = new Request
            {
                Method = context.Request.HttpMethod,
                Path = context.Request.Url.AbsolutePath,
                Query = context.Request.QueryString,
                Headers = context.Request.Headers,
                Body = body,
            };
            reply = Intercept(request);
            if (reply == Unreachable)
            {
                // A reply cut short: one byte promised, none sent.
                context.Response.ContentLength64 = 1;
                context.Response.Abort();
                return;
            }
            lock (gate)
            {
                reply ??= Answer(request);
                if (stateFile != null)
                {
                    File.WriteAllText(stateFile, JsonConvert.SerializeObject(State));
                }
            }
        }
        catch (Exception e)
        {
            reply = new Reply(500, "Server error: " + e.Message);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(reply.Body ?? "");
        context.Response.StatusCode = reply.Status;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        await context.Response.OutputStream.WriteAsync(bytes);
        context.Response.Close();
    }

    Reply Answer(Request request)
    {
        if (request.Path.EndsWith("/QueryWorker.php"))
        {
            return QueryWorker(request);
        }
        if (request.Path.EndsWith("/QueryScheduleTable.php"))
        {
            return QueryScheduleTable(request);
        }
        if (!request.Path.EndsWith("/appdata.aspx"))
        {
            return new Reply(404, "Not found");
        }
        if (request["Key"] != Key)
        {
            return new Reply(401, "Invalid Key");
        }
        return types.TryGetValue(request["Type"] ?? "", out var answer) ? answer(request) : new Reply(400, "Unknown Type");
    }

    /// <summary>
    /// Starts again from seed.json.
    /// </summary>
    public void Reset()
    {
        lock (gate)
        {
            State = Seed.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
        }
    }

    public void Dispose()
    {
        listener.Close();
    }

    /// <summary>
    /// The phones and the office are set to US English; dates and times are read and written so.
    /// </summary>
    static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");

    static string Json(object value) => JsonConvert.SerializeObject(value);

    static DateTime Now => DateTime.Now;

    Operator Op(string id) => State.Operators.FirstOrDefault(o => o.OperatorID == id);

    Operator ByPhone(string phone) => State.Operators.FirstOrDefault(o => o.Phone == phone);

    Equipment Unit(string barcode) => State.Equipment.FirstOrDefault(e => e.Barcode == barcode);

    Crew CrewOf(Equipment unit) => State.Crews.FirstOrDefault(c => c.LocationAreaPK == unit?.CrewPK);

    void Keep(string kind, string operatorID, params (string Name, string Value)[] values)
    {
        State.Records.Add(new Record { Kind = kind, OperatorID = operatorID, Time = Now, Values = values.ToDictionary(v => v.Name, v => v.Value) });
    }

    /// <summary>
    /// Keeps a picture the app sends as a JSON string, as the record kind given.
    /// </summary>
    Reply KeepPicture(Request r, string kind, string received)
    {
        string picture = JsonConvert.DeserializeObject<string>(r.Body ?? "null");
        if (Op(r["operatorID"]) == null || string.IsNullOrEmpty(picture))
        {
            return "Error~The picture is empty, please take it again.";
        }
        Keep(kind, r["operatorID"], ("Picture", picture));
        return "Ok~" + received;
    }

    public List<Record> RecordsOf(string kind)
    {
        lock (gate)
        {
            return State.Records.Where(r => r.Kind == kind).ToList();
        }
    }

    /// <summary>
    /// The operator's booked hours, earliest first.
    /// </summary>
    List<Slot> SlotsOf(string operatorID) => State.Slots.Where(s => s.UserID == operatorID).OrderBy(s => s.Time).ToList();

    /// <summary>
    /// The hour the operator works now, or else the next one booked.
    /// </summary>
    Slot CurrentSlot(string operatorID) => SlotsOf(operatorID).FirstOrDefault(s => s.Time.AddHours(1) > Now);

    double HoursWorked(Operator op) => op.PriorHours + op.ClockIns.Sum(c => ((c.Out ?? Now) - c.In).TotalHours);

    static int Level(double hours) => hours > 1000 ? 5 : hours > 750 ? 4 : hours > 500 ? 3 : hours > 250 ? 2 : 1;
}
