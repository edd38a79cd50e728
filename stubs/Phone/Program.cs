// Part of the phone stand-in: the console program. It starts the backend stand-in (unless
// IXTENEX_BACKEND_URL already points somewhere), then the app as a phone would, shows each page as
// text and reads typed commands from standard input, from a terminal or a pipe.
using IxteNex.Phone;

const string Help = @"Commands (a target is the [number] shown, an x:Name, or a button's or entry's text):
  tap <target>                 tap a button, radio button, check box or tappable item
  type <target> <text>         type into an entry or editor (replaces its text)
  pick <target> <item>         pick an item of a picker, by its text or its index
  toggle <target>              flip a switch or check box
  date <target> <value>        set a date picker (12/24/1990) or time picker (17:30)
  row <target> <n>             tap row n (from 1) of a list
  answer <button or text>      answer the open alert, prompt or choice
  back                         press the back button
  resume                       send the app to the background and back
  wait [seconds]               let time pass (default 1), then show the page
  show                         show the page again
  help                         this list
  quit                         close the app";

Environment.SetEnvironmentVariable("IXTENEX_DATA", Environment.GetEnvironmentVariable("IXTENEX_DATA") ?? Path.GetFullPath("phone-data"));
if (Environment.GetEnvironmentVariable("IXTENEX_BACKEND_URL") == null)
{
    var backend = new IxteNex.Backend.Server(Path.Combine(Environment.GetEnvironmentVariable("IXTENEX_DATA"), "backend-state.json"));
    backend.Start();
    Environment.SetEnvironmentVariable("IXTENEX_BACKEND_URL", backend.Url);
    Environment.SetEnvironmentVariable("IXTENEX_BACKEND_KEY", backend.Key);
    Console.WriteLine("[backend] " + backend.Url);
}
Environment.SetEnvironmentVariable("IXTENEX_POSITION", Environment.GetEnvironmentVariable("IXTENEX_POSITION") ?? "42.2162,-83.3554");
Environment.SetEnvironmentVariable("IXTENEX_PHOTO", Environment.GetEnvironmentVariable("IXTENEX_PHOTO") ?? Path.Combine(AppContext.BaseDirectory, "camera.png"));

using var phone = new Phone(Console.WriteLine);
phone.Start();
Console.WriteLine(phone.Render());
Console.WriteLine("(type help for the commands)");

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = Words(line);
    if (words.Count == 0)
    {
        continue;
    }
    // Arg and Rest throw PhoneException when words run short, and the catch below prints its
    // message and then shows the page, so the loop keeps reading commands.
    string Arg(int i) => i < words.Count ? words[i] : throw new PhoneException("Missing a word after \"" + words[0] + "\". " + "Type help for the commands.");
    string Rest(int i) => words.Count > i ? string.Join(" ", words.Skip(i)) : throw new PhoneException("Missing text after \"" + words[0] + "\".");
    try
    {
        switch (words[0].ToLowerInvariant())
        {
            case "tap": phone.Tap(Rest(1)); break;
            case "type": phone.Type(Arg(1), words.Count > 2 ? Rest(2) : ""); break;
            case "pick": phone.Pick(Arg(1), Rest(2)); break;
            case "toggle": phone.Toggle(Rest(1)); break;
            case "date": phone.SetDate(Arg(1), Rest(2)); break;
            case "row": phone.TapRow(Arg(1), int.Parse(Arg(2))); break;
            case "answer": phone.Answer(words.Count > 1 ? Rest(1) : ""); break;
            case "back": phone.Back(); break;
            case "resume": phone.Resume(); break;
            case "wait": phone.Wait(words.Count > 1 ? double.Parse(words[1]) : 1); break;
            case "show": break;
            // Continue skips the page render at the end of the loop. Help and unknown commands
            // print only the command list.
            case "help": Console.WriteLine(Help); continue;
            case "quit": return;
            default: Console.WriteLine("Unknown command. " + Help); continue;
        }
    }
    catch (PhoneException e)
    {
        Console.WriteLine("! " + e.Message);
    }
    Console.WriteLine(phone.Render());
}

// Splits a command into words; "double quotes" keep a target with spaces together.
static List<string> Words(string line)
{
    var words = new List<string>();
    var word = new System.Text.StringBuilder();
    bool quoted = false;
    // Quote marks are dropped, and a quote can start inside a word. For example, tap "Sign in"
    // gives the two words tap and Sign in. A quote left open keeps the rest of the line as one
    // word.
    foreach (char c in line.Trim())
    {
        if (c == '"')
        {
            quoted = !quoted;
        }
        else if (c == ' ' && !quoted)
        {
            if (word.Length > 0)
            {
                words.Add(word.ToString());
                word.Clear();
            }
        }
        else
        {
            word.Append(c);
        }
    }
    if (word.Length > 0)
    {
        words.Add(word.ToString());
    }
    return words;
}
