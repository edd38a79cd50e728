using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxteNex;

public partial class LeaveTimePage : ContentPage
{
	public LeaveTimePage()
	{
		InitializeComponent();
		SetPicker();
	}

	public void SetPicker() 
	{
		// Index 0 must stay the prompt: both the label update and the submit check treat index 0
		// as nothing chosen.
		LeaveTimePicker.Items.Add("Select Hours From Now Here:");

		LeaveTimePicker.Items.Add("2 Hours");
		LeaveTimePicker.Items.Add("3 Hours");
		LeaveTimePicker.Items.Add("4 Hours");
		LeaveTimePicker.Items.Add("5 Hours");
		LeaveTimePicker.Items.Add("6 Hours");
		LeaveTimePicker.Items.Add("7 Hours");
		LeaveTimePicker.Items.Add("8 Hours");

		LeaveTimePicker.Items.Add("9 Hours");
		LeaveTimePicker.Items.Add("10 Hours");
		LeaveTimePicker.Items.Add("11 Hours");
		LeaveTimePicker.Items.Add("12 Hours");
		LeaveTimePicker.Items.Add("13 Hours");
		LeaveTimePicker.Items.Add("14 Hours");

		// Setting index 0 raises SelectedIndexChanged, which sets the label to "Not Selected" on
		// load.
		LeaveTimePicker.SelectedIndex = 0;
	}

	private void LeaveTimePicker_SelectedIndexChanged(object sender, EventArgs e)//Converts the hours selected into a DateTime = GivenHours+CurrentTime
	{
		// Index 0 is the prompt entry, not a choice; the hour count is parsed from the text before
		// the first space, so "5 Hours" adds 5.
		if (LeaveTimePicker.SelectedIndex == 0) DateTimeLabel.Text = "Not Selected";
		else DateTimeLabel.Text = DateTime.Now.AddHours(Convert.ToDouble(LeaveTimePicker.SelectedItem.ToString().Split(" ")[0])).ToString("g");
	}

	private void SubmitButton_Clicked(object sender, EventArgs e)
	{
		if (LeaveTimePicker.SelectedIndex == 0)
		{
			DisplayAlert("Select Hours", "Please select the amount of hours you would like to leave from now from the drop down menu.", "Ok");
			return;
		}

		string leaveDate;
		// The time is recomputed from the current clock at submit, so it can differ from the label
		// shown. The pattern is spelled out because the culture's own puts a non-ASCII space before
		// AM/PM, which a request header cannot carry.
		leaveDate = DateTime.Now.AddHours(Convert.ToDouble(LeaveTimePicker.SelectedItem.ToString().Split(" ")[0])).ToString("M/d/yyyy h:mm:ss tt");
		SendInfo(leaveDate);
	}

	private async void SendInfo(string leaveDate) //SendInfo sends to appdata.aspx, a set of message headers containing the requested info
	{
		HttpRequestMessage request = new HttpRequestMessage();
		request.RequestUri = new Uri(Classes.Functions.URL);
		request.Method = HttpMethod.Post;
		request.Headers.Add("Type", "LeaveTime");
		request.Headers.Add("Key", Classes.Functions.Key);
		request.Headers.Add("userID", App.OperatorUnique);
		request.Headers.Add("theLeaveTime", leaveDate);

		HttpClient httpClient = new HttpClient();

		HttpResponseMessage response;
		try
		{
			response = await httpClient.SendAsync(request);
		}
		catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
		{
			await DisplayAlert("Error", "Server Error. Leave time not sent, please check connection and try again", "OK");
			return;
		}

		// Only the exact body "Ok" counts as success; any other reply, including an empty one,
		// shows the error.
		if (response.Content.ReadAsStringAsync().Result == "Ok")
		{
			await DisplayAlert("Success!", "Your leave time request " + DateTimeLabel.Text + ", " + LeaveTimePicker.SelectedItem + " from now has been submitted. Please contact control center if you have any questions.", "Ok");
			await Navigation.PopToRootAsync();
		}
		else await DisplayAlert("Error", "Server Error. Leave time not sent, please check connection and try again", "OK");
	}
}
