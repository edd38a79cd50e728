/*
 * Lets the user request a work window by picking a start and end day (Today or Tomorrow) with
 * times, shows the span in whole hours, and submits it. Each day or time handler rebuilds its
 * label and recomputes totalTime from the two hour components, adding 24 when the start is Today
 * and the end is Tomorrow. Submit_Clicked enforces the 16-hour limit and asks for confirmation,
 * then SendData posts the range in request headers and reports the server's reply.
 */
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Nodes;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;

namespace IxteNex;

public partial class MySchedulePage : ContentPage
{
	
    /// <summary>
    /// Short date strings set only by the day pickers; until a day is chosen they stay null, so the
    /// labels and headers carry just the time text.
    /// </summary>
    string startDate, endDate;
    /// <summary>
    /// Whole-hour span, ignoring minutes: start 22:30 Today and end 02:15 Tomorrow gives 2 - 22 =
    /// -20, then +24 = 4.
    /// </summary>
    double totalTime;
	
    public MySchedulePage()
	{
		InitializeComponent();
        StartLabel.Text = "Any Time";
        EndLabel.Text = "Any Time";
        // Index 0 is a prompt entry that matches neither day, so selecting it leaves the date
        // field unchanged.
        DayPickerStart.Items.Add("Please Pick A Start Day Here");
        DayPickerStart.Items.Add("Today");
        DayPickerStart.Items.Add("Tomorrow");
        DayPickerStart.SelectedIndex = 0;
        DayPickerEnd.Items.Add("Please Pick A End Day Here");
        DayPickerEnd.Items.Add("Today");
        DayPickerEnd.Items.Add("Tomorrow");
        DayPickerEnd.SelectedIndex = 0;
    }

    private void RangeSlider_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {

    }

    private async void Submit_Clicked(object sender, EventArgs e)
    {
        // Reads totalTime from the last handler run; a negative span, with the end hour earlier on
        // the same day, passes this check.
        if(totalTime > 16)
        {
            await this.DisplayAlert("Over 16 Hours", "You cannot enter times greater than 16 hours!", "Ok");
            return;
        }
        if (await this.DisplayAlert("Submit Times", "Start Time: " + StartLabel.Text + ". End Time: " + EndLabel.Text + ". Are you sure this information is correct?", "Yes", "Cancel"))
        {
            //submit
            SendData();
        }

    }

    private void DayPickerStart_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (DayPickerStart.SelectedItem == "Today")
        {
            startDate = DateTime.Now.ToShortDateString();
        }
        else if (DayPickerStart.SelectedItem == "Tomorrow")
        {
            startDate = DateTime.Now.AddDays(1).ToShortDateString();
            // A start of Tomorrow forces the end to Tomorrow; changing the selection runs the
            // end-day handler, which sets endDate.
            DayPickerEnd.SelectedItem = "Tomorrow";
        }
        StartLabel.Text = startDate + " " + TimePickerStart.Time.ToString();
        // Uses the current state of both pickers, so the result is the same whichever control
        // changed.
        totalTime = TimePickerEnd.Time.Value.Hours - TimePickerStart.Time.Value.Hours;
        if (DayPickerStart.SelectedItem == "Today" && DayPickerEnd.SelectedItem == "Tomorrow")
        {
            totalTime += 24;
        }
        TotalLabel.Text = totalTime.ToString();
    }

    private void DayPickerEnd_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (DayPickerEnd.SelectedItem == "Today")
        {
            endDate = DateTime.Now.ToShortDateString();
            // An end of Today forces the start to Today, keeping the end from being placed before
            // the start day.
            DayPickerStart.SelectedItem = "Today";
        }
        else if (DayPickerEnd.SelectedItem == "Tomorrow")
        {
            endDate = DateTime.Now.AddDays(1).ToShortDateString();
        }
        EndLabel.Text = endDate + " " + TimePickerEnd.Time.ToString();
        totalTime = TimePickerEnd.Time.Value.Hours - TimePickerStart.Time.Value.Hours;
        if (DayPickerStart.SelectedItem == "Today" && DayPickerEnd.SelectedItem == "Tomorrow")
        {
            totalTime += 24;
        }
        TotalLabel.Text = totalTime.ToString();
    }

    /// <summary>
    /// Runs on every property change of the picker, not only Time, so the span is recomputed each
    /// time.
    /// </summary>
    private void TimePickerStart_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        StartLabel.Text = startDate + " " + TimePickerStart.Time.ToString();
        totalTime = TimePickerEnd.Time.Value.Hours - TimePickerStart.Time.Value.Hours;
        if (DayPickerStart.SelectedItem == "Today" && DayPickerEnd.SelectedItem == "Tomorrow")
        {
            totalTime += 24;
        }
        TotalLabel.Text = totalTime.ToString();
    }

    private void TimePickerEnd_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        EndLabel.Text = endDate + " " + TimePickerEnd.Time.ToString();
        totalTime = TimePickerEnd.Time.Value.Hours - TimePickerStart.Time.Value.Hours;
        if (DayPickerStart.SelectedItem == "Today" && DayPickerEnd.SelectedItem == "Tomorrow")
        {
            totalTime += 24;
        }
        TotalLabel.Text = totalTime.ToString();
    }

    /// <summary>
    /// Called without await, so Submit_Clicked returns before the request and its alerts finish.
    /// </summary>
    private async void SendData()
    {
        //Our POST request setup
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Post;
        //Our defined security headers for server authentication
        request.Headers.Add("Type", "SubmitTimes");
        // The server URL and key come from Classes.Functions; the user ID comes from App.
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("userID", App.OperatorUnique);
        // Times travel as header text in the same date-plus-time form the labels show.
        request.Headers.Add("startTime", startDate + " " + TimePickerStart.Time.ToString());
        request.Headers.Add("endTime", endDate + " " + TimePickerEnd.Time.ToString());

        HttpClient client = new HttpClient();
        // Unsent: an empty reply, shown as the connection error below.
        HttpResponseMessage message = await Classes.Functions.Send(client, request);
        // Blocks on .Result rather than awaiting the body read.
        string resultStr = message.Content.ReadAsStringAsync().Result;

        // Only the exact body "Ok" counts as success; any other text, including an empty reply,
        // shows the error alert.
        if (resultStr == "Ok")
        {
                    
            await this.DisplayAlert("Success", "Your requested times have been submitted. We will review your request and contact you if your requested schedule is approved.", "OK");
            // After a successful submit the page returns to the root of the navigation stack.
            await Navigation.PopToRootAsync();
        }
        else
        {
            await this.DisplayAlert("Error", "Upload Error. Information not sent, please check connection and try again", "OK");
        }
    }
}
