/*
 * Shows whether the operator is clocked out by querying the server when the page is built. The
 * constructor starts CheckIsClockedOut without awaiting it. That method asks for a page colour,
 * then for the clock-in status, one after the other. When the operator is clocked out, the page
 * background takes the server's colour and the status label is hidden; otherwise the label says
 * they are clocked in.
 */
namespace IxteNex;

public partial class ClockOutVerificationPage : ContentPage
{
    public ClockOutVerificationPage()
    {
        InitializeComponent();
        CheckIsClockedOut();
    }

    public async void CheckIsClockedOut()
    {
        Color pageColor;
        bool clockedOut;
        try
        {
            pageColor = await GetClockOutColor();
            clockedOut = await IsClockedOut();
        }
        catch (Exception)
        {
            // Unreachable: the label stays empty.
            return;
        }
        if (clockedOut)
        {
            MainStack.BackgroundColor = pageColor;
            StatusLabel.IsVisible = false;
        }
        else
        {
            StatusLabel.Text = "You Are Clocked In!";
        }
    }
    public async Task<Color> GetClockOutColor()
    {
        HttpRequestMessage msg = new HttpRequestMessage();
        msg.RequestUri = new Uri(Classes.Functions.URL);
        msg.Method = HttpMethod.Get;

        msg.Headers.Add("Type", "GetClockOutColor");
        msg.Headers.Add("Key", Classes.Functions.Key);

        HttpClient client = new HttpClient();
        var response = await client.SendAsync(msg);
        string responseBody = await response.Content.ReadAsStringAsync();
        // Matched exactly and case-sensitively, so any other reply, including an empty one or
        // "red", gives blue.
        if (responseBody == "Red")
        {
            return Colors.Red;
        }
        else if (responseBody == "Green")
        {
            return Colors.Green;
        }
        else if (responseBody == "Yellow")
        {
            return Colors.Yellow;
        }
        else
        {
            return Colors.Blue;
        }
    }
    public async Task<bool> IsClockedOut()
    {
        HttpRequestMessage msg = new HttpRequestMessage();
        msg.RequestUri = new Uri(Classes.Functions.URL);
        msg.Method = HttpMethod.Get;

        msg.Headers.Add("Type", "IsClockedIn");
        msg.Headers.Add("Key", Classes.Functions.Key);
        msg.Headers.Add("ID", App.OperatorUnique);

        HttpClient client = new HttpClient();
        var response = await client.SendAsync(msg);
        string responseBody = await response.Content.ReadAsStringAsync();
        // The server is asked whether the operator is clocked in, so only the exact reply "False"
        // means clocked out. "True" or any other text counts as clocked in.
        if (responseBody == "False")
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
