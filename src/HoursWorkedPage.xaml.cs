/*
 * Shows an operator's worked hours, experience level and clock-in/out history, all loaded from the
 * server at Functions.URL. Each request is a GET whose Type header picks the query, with Key and
 * ID headers identifying the caller and the operator. The constructor starts GetClockInOutInfo,
 * which fetches and formats the log, binds it, starts GetHours and only then builds the controls.
 * DetermineExpLevel maps an hour count to a level, and DetermineCallPercentage turns confirmed and
 * cancelled call counts into a percentage. Tapping a log entry opens a pay breakdown for that
 * entry.
 */
using System;
using IxteNex.Classes;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using Microsoft.Maui.Graphics;

namespace IxteNex;

public partial class HoursWorkedPage : ContentPage
{
    /// <summary>
    /// GetClockInOutInfo is async void, so the constructor returns before any request finishes, and
    /// the page's controls are created later inside that method.
    /// </summary>
    public HoursWorkedPage()
    {


        GetClockInOutInfo();

    }

    /// <summary>
    /// The body is read as "hours~level": the part before the "~" goes to HoursLabel, and the part
    /// after it gets a "Level " prefix, so "312~2" shows "312" and "Level 2". A body without "~"
    /// makes index 1 throw. The whole body is also returned.
    /// </summary>
    private async Task<string> GetHours()
    {

        var httpRequestMessage = new HttpRequestMessage()
        {
            RequestUri = new Uri(Functions.URL),
            Method = HttpMethod.Get,
        };

        // The Type value picks the server query, and the same three headers are sent by every
        // request in this page.
        httpRequestMessage.Headers.Add("Type", "GetHours");
        httpRequestMessage.Headers.Add("Key", Functions.Key);
        httpRequestMessage.Headers.Add("ID", App.OperatorUnique);

        var httpClient = new HttpClient();

        HttpResponseMessage response = await httpClient.SendAsync(httpRequestMessage);

        string content = await response.Content.ReadAsStringAsync();

        HoursLabel.Text = content.Split("~")[0];
        ExperienceLevelLabel.Text = "Level " + content.Split("~")[1];

        return content;
    }

    private async void GetClockInOutInfo()
    {
        var httpRequestMessage = new HttpRequestMessage()
        {
            RequestUri = new Uri(Functions.URL),
            Method = HttpMethod.Get,
        };

        httpRequestMessage.Headers.Add("Type", "GetClockInOutInfo");
        httpRequestMessage.Headers.Add("Key", Functions.Key);
        httpRequestMessage.Headers.Add("ID", App.OperatorUnique);

        var httpClient = new HttpClient();

        List<ClockInOutClass> clockInOutLog;
        // Both the send and the deserialization are inside the try, so a network failure or
        // unparseable JSON both end in the catch.
        try
        {
            HttpResponseMessage response = await httpClient.SendAsync(httpRequestMessage);
            var content = response.Content;

            var json = await content.ReadAsStringAsync();
            clockInOutLog = JsonConvert.DeserializeObject<List<ClockInOutClass>>(json);
        }
        catch (Exception)
        {
            // The page is still built, with no clock-ins listed.
            clockInOutLog = new List<ClockInOutClass>();
            await DisplayAlert("Error", "Server Error. Clock ins not loaded, please check connection and try again", "OK");
        }

        // DateString is month/day with no zero padding, so March 5 becomes "3/5".
        foreach (ClockInOutClass cl in clockInOutLog)
        {
            cl.DateString = cl.TheDate.Month.ToString() + "/" + cl.TheDate.Day.ToString();
            cl.EnterTime = cl.EnterTime.ToString();
            cl.ExitTime = cl.ExitTime.ToString();
            cl.Equipment = cl.Equipment.ToString();
        }


        // The list itself becomes the binding context before InitializeComponent runs, GetHours is
        // started without being awaited, and AdjustmentLabel is set only once the controls exist.
        BindingContext = clockInOutLog;
        GetHours();
        InitializeComponent();
        AdjustmentLabel.Text = "0";


    }

    /// <summary>
    /// The thresholds are strict: 1000 hours gives Level 4 and 1001 gives Level 5, while 250 or
    /// fewer gives Level 1. Text that isn't an integer makes Convert.ToInt32 throw.
    /// </summary>
    private void DetermineExpLevel(string hours)
    {
        string returnString;
        int intHours = Convert.ToInt32(hours);

        if (intHours > 1000)
        {
            returnString = "Level 5";
        }
        else if (intHours > 750)
        {
            returnString = "Level 4";
        }
        else if (intHours > 500)
        {
            returnString = "Level 3";
        }
        else if (intHours > 250)
        {
            returnString = "Level 2";
        }
        else
        {
            returnString = "Level 1";
        }

        ExperienceLevelLabel.Text = returnString;
    }

    /// <summary>
    /// The percentage is (confirmed - cancelled) / confirmed * 100, so 20 confirmed and 5 cancelled
    /// gives 75, shown as "75 % ". Zero cancelled shows "100%" and zero confirmed shows "0%", both
    /// without further requests. Otherwise both counts are fetched again after the checks. Any
    /// exception shows "Error".
    /// </summary>
    private async void DetermineCallPercentage()
    {


        try
        {
            if ((await GetCancelledCalls()) == "0")
            {
                ConfirmedCallLabel.Text = "100%";
                return;
            }

            if ((await GetConfirmedCalls()) == "0")
            {
                ConfirmedCallLabel.Text = "0%";
                return;
            }


            string confirmedReply = await GetConfirmedCalls();
            string cancelledReply = await GetCancelledCalls();

            double confirmed = Convert.ToDouble(confirmedReply);
            double cancelled = Convert.ToDouble(cancelledReply);

            double percent = (confirmed - cancelled) / confirmed;
            percent = percent * 100;

            // "#.##" shows at most two decimals and drops trailing zeros, so 66.666 becomes
            // "66.67".
            ConfirmedCallLabel.Text = percent.ToString("#.##") + " % ";


        }
        catch (Exception)
        {
            ConfirmedCallLabel.Text = "Error";
        }

    }

    /// <summary>
    /// This returns the raw body text, and the Type header value is sent exactly as written.
    /// </summary>
    private async Task<string> GetConfirmedCalls()
    {
        var httpRequestMessage = new HttpRequestMessage()
        {
            RequestUri = new Uri(Functions.URL),
            Method = HttpMethod.Get,
        };

        httpRequestMessage.Headers.Add("Type", "GetConfrimedCalls");
        httpRequestMessage.Headers.Add("Key", Functions.Key);
        httpRequestMessage.Headers.Add("ID", App.OperatorUnique);

        var httpClient = new HttpClient();

        HttpResponseMessage response = await httpClient.SendAsync(httpRequestMessage);

        string content = await response.Content.ReadAsStringAsync();

        return content;
    }
    private async Task<string> GetCancelledCalls()
    {
        var httpRequestMessage = new HttpRequestMessage()
        {
            RequestUri = new Uri(Functions.URL),
            Method = HttpMethod.Get,
        };

        httpRequestMessage.Headers.Add("Type", "GetCancelledCalls");
        httpRequestMessage.Headers.Add("Key", Functions.Key);
        httpRequestMessage.Headers.Add("ID", App.OperatorUnique);

        var httpClient = new HttpClient();

        HttpResponseMessage response = await httpClient.SendAsync(httpRequestMessage);

        string content = await response.Content.ReadAsStringAsync();

        return content;
    }

    private void TimesListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        ClockInOutClass cl = (ClockInOutClass)e.Item;
        // The tapped entry's key, formatted date, and enter and exit times are passed to the new
        // page, and the push is not awaited.
        Navigation.PushAsync(new PayBreakDownPage(cl.PK, cl.DateString, cl.EnterTime, cl.ExitTime) { Title = "Pay Breakdown" });
    }
}
