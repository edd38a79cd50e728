/*
 * Runs the clock-in screen. It first shows a training video and a multiple-choice question, then a
 * checklist that must be fully ticked before the operator can send a clock-in request. The
 * constructor asks for always-on location permission and starts VideoSetup. A correct answer, or
 * having no video at all, leads to CheckBoxSetup. That method reads the location, the distance
 * result and the equipment schedule, and it wires the checkbox handlers that turn the clock-in
 * button on and off. The button confirms with the user and then hands the stored coordinates to
 * SendClockInRequest, which starts background location and moves on to the equipment page when the
 * reply is "Success".
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using IxteNex.Classes;

namespace IxteNex;

public partial class ClockInPage : ContentPage
{
	/// <summary>
	/// Worked out in CheckBoxSetup from the first scheduled slot and shown to the operator.
	/// </summary>
	private DateTime operatorStartTime;
	/// <summary>
	/// Stays "0,0" until CheckBoxSetup stores the GetLocation result. SendClockInRequest sends this
	/// stored value and does not take a new reading.
	/// </summary>
	private string latlong = "0,0";

	/// <summary>
	/// Holds the current question. AnswerGroupRadio_CheckedChanged checks the chosen answer against
	/// its CorrectAnswer.
	/// </summary>
	VideoClass video = new VideoClass();

	private static Random rnd = new Random();

    public ClockInPage()
	{
		// Both calls below are async void, so the permission prompt and the video load start at
		// once and neither waits for the other.
		InitializeComponent();

		CheckLocationBackgroundPermission();
		VideoSetup();
    }

    public async void SetupAndroidBackgroundLocation()
    {
		try
		{
			if (DeviceInfo.Platform == DevicePlatform.Android)
			{
				// Each message handler writes to the console through the Dispatcher, so its work
				// runs on the UI thread.
				WeakReferenceMessenger.Default.Register<LocationMessage>(this, (r, m) =>
				{
					Dispatcher.Dispatch(() =>
					{
						System.Console.WriteLine($"{m.Latitude}, {m.Longitude}, {DateTime.Now.ToLongTimeString()}");
					});
				});

				WeakReferenceMessenger.Default.Register<StopServiceMessage>(this, (r, m) =>
				{
					Dispatcher.Dispatch(() =>
					{
						System.Console.WriteLine("Location Service has been stopped!");
					});
				});

				WeakReferenceMessenger.Default.Register<LocationErrorMessage>(this, (r, m) =>
				{
					Dispatcher.Dispatch(() =>
					{
						System.Console.WriteLine("There was an error updating location!");
					});
				});
			}
		}
		catch (Exception e)
		{

		}
    }

    protected override void OnDisappearing()
    {
		// Stops playback so the video does not keep running after the user leaves this page.
		videoMediaElement.Stop();
		base.OnDisappearing();
    }

    private async void CheckBoxSetup()
	{
		// The clock-in panel replaces the video, so playback is stopped before the slow location
		// and network calls begin.
		videoMediaElement.Stop();
		ToggleActivityIndicator(true);

        ScehduledTimeCheckBox.CheckedChanged += StartTimeCheckBox_CheckedChanged;
		EquipmentCheckBox.CheckedChanged += EquipmentCheckBox_CheckedChanged;
		LocationCheckBox.CheckedChanged += LocationCheckBox_CheckedChanged;
		BusCheckBox.CheckedChanged += BusCheckBox_CheckedChanged;

		latlong = await GetLocation(); // Update latlong with the local location variable so we can use it in other places

		// Expects the reply as "distance~status". For example, "120~Ok" shows "120 m away" in
		// green and ticks the box, while any status other than "Ok" shows the distance in red and
		// leaves it unticked.
		var distanceResult = await ClockInOutClass.DistanceFromCALLELOR(latlong);

		DistanceLabel.Text = distanceResult.Split('~')[0] + " m away";

		if (distanceResult.Split('~')[1] == "Ok")
		{
			DistanceFromCheckBox.IsChecked = true;
			DistanceLabel.TextColor = Colors.Green;
		}
		else
		{
			DistanceFromCheckBox.IsChecked = false;
			DistanceLabel.TextColor = Colors.Red;
		}

		var myEquipmentResult = await EquipmentClass.GetUserEquipmentSchedule(App.OperatorUnique);

        // With no scheduled equipment, the four detail checkboxes are never enabled, so the button
        // can never become active.
        if (myEquipmentResult == null || myEquipmentResult.Count == 0)
        {
            OnScheduleCheckBox.IsChecked = false;
			ScehduledTimeCheckBox.IsChecked = false;
			OnScheduleLabel.Text = "Not On Schedule";
			ScehduledTimeLabel.Text = "Not On Schedule";
			EquipmentLabel.Text = "Not On Schedule";
			LocationLabel.Text = "Not On Schedule";
			BusLabel.Text = "Not On Schedule";

            OnScheduleLabel.TextColor = Colors.Red;
			ScehduledTimeLabel.TextColor = Colors.Red;
			EquipmentLabel.TextColor = Colors.Red;
			LocationLabel.TextColor = Colors.Red;
			BusLabel.TextColor = Colors.Red;
        }
		else
		{
			// The cutoff is one hour after the last slot's AvailableTime. For example, if the last
			// slot is at 14:00, a check at 15:05 counts as off schedule.
			var myLastEnd = myEquipmentResult.Last().AvailableTime.AddHours(1); // 1 hour after dispatched

			if (DateTime.Now.ToLocalTime() > myLastEnd)
			{
				OnScheduleCheckBox.IsChecked = false;
				ScehduledTimeCheckBox.IsChecked = false;
				OnScheduleLabel.Text = "Not On Schedule";
				ScehduledTimeLabel.Text = "Not On Schedule";
				EquipmentLabel.Text = "Not On Schedule";
				LocationLabel.Text = "Not On Schedule";
				BusLabel.Text = "Not On Schedule";

				OnScheduleLabel.TextColor = Colors.Red;
				ScehduledTimeLabel.TextColor = Colors.Red;
				EquipmentLabel.TextColor = Colors.Red;
				LocationLabel.TextColor = Colors.Red;
				BusLabel.TextColor = Colors.Red;
			}
			else
			{
				// Only the first slot fills the labels, so the list is taken to be in time order.
				var myFirstItem = myEquipmentResult.ElementAt(0).AvailableTime;

				OnScheduleCheckBox.IsChecked = true;
				OnScheduleLabel.TextColor = Colors.Green;
				OnScheduleLabel.Text = "On Schedule";

				ScehduledTimeLabel.TextColor = Colors.Green;
				ScehduledTimeLabel.Text = myEquipmentResult.ElementAt(0).AvailableTime.ToString("M/d/yyyy htt");
                // The four detail boxes are enabled only here, so only an operator who is on
                // schedule can tick them.
                ScehduledTimeCheckBox.IsEnabled = true;

                EquipmentLabel.TextColor = Colors.Green;
				EquipmentLabel.Text = myEquipmentResult.ElementAt(0).MakeModel;
                EquipmentCheckBox.IsEnabled = true;

                LocationLabel.TextColor = Colors.Green;
				LocationLabel.Text = myEquipmentResult.ElementAt(0).LocationName;
				LocationCheckBox.IsEnabled = true;

				BusLabel.TextColor = Colors.Green;
				BusLabel.Text = myEquipmentResult.ElementAt(0).ClockInNotes;
                BusCheckBox.IsEnabled = true;

				// The start time is the later of now and the first slot. With a slot at 8:00, a
				// check at 7:30 gives 8:00, and a check at 8:15 gives 8:15.
				if (DateTime.Now.ToLocalTime() > myEquipmentResult.ElementAt(0).AvailableTime)
				{
					operatorStartTime = DateTime.Now.ToLocalTime();
				}
				else
				{
					operatorStartTime = myEquipmentResult.ElementAt(0).AvailableTime;
				}
				YourStartTimeLabel.Text = "Your Start Time Will Be: " + operatorStartTime.ToString("M/d/yyyy h:mm tt");
			}
		}

		ToggleActivityIndicator(false);
	}

	/// <summary>
	/// Returns true only when all six boxes are ticked: the two the code sets itself and the four
	/// the operator ticks.
	/// </summary>
	private bool AreAllCheckBoxesChecked()
	{
        if (OnScheduleCheckBox.IsChecked && DistanceFromCheckBox.IsChecked && ScehduledTimeCheckBox.IsChecked && EquipmentCheckBox.IsChecked && LocationCheckBox.IsChecked && BusCheckBox.IsChecked)
		{
			return true;
		}
		else
		{
			return false;
		}
    }

    private void BusCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // Each of the four detail handlers applies the same rule. The button is white and enabled
        // only while every box is ticked, and gray and disabled otherwise.
        if(AreAllCheckBoxesChecked())
		{
			ClockInButton.IsEnabled = true;
			ClockInButton.TextColor = Colors.White;
		}
		else
		{
			ClockInButton.IsEnabled = false;
            ClockInButton.TextColor = Colors.Gray;
        }
    }

    private void LocationCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
		if (AreAllCheckBoxesChecked())
        {
            ClockInButton.IsEnabled = true;
            ClockInButton.TextColor = Colors.White;
        }
        else
        {
            ClockInButton.IsEnabled = false;
            ClockInButton.TextColor = Colors.Gray;
        }
    }

    private void EquipmentCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (AreAllCheckBoxesChecked())
        {
            ClockInButton.IsEnabled = true;
            ClockInButton.TextColor = Colors.White;
        }
        else
        {
            ClockInButton.IsEnabled = false;
            ClockInButton.TextColor = Colors.Gray;
        }
    }

    private void StartTimeCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (AreAllCheckBoxesChecked())
        {
            ClockInButton.IsEnabled = true;
            ClockInButton.TextColor = Colors.White;
        }
        else
        {
            ClockInButton.IsEnabled = false;
            ClockInButton.TextColor = Colors.Gray;
        }
    }

    private async void VideoSetup()
	{
		videoMediaElement.MediaEnded += VideoMediaElement_MediaEnded;
		video = await VideoClass.GetRandomVideoQuestion();

		// With no video there is no question to answer, so the clock-in panel opens straight away.
		if (video.VideoFileName == null)
		{
			VideoStackLayout.IsVisible = false;
			ClockInStackLayout.IsVisible = true;
			CheckBoxSetup();
		}
		else
		{
			if (DeviceInfo.Platform == DevicePlatform.iOS)
			{
				// On iOS the resource name is used without the "Assets/" prefix.
				video.VideoFileName = video.VideoFileName.Replace("Assets/", "");
			}

			videoMediaElement.Source = MediaSource.FromResource(video.VideoFileName);
			QuestionLabel.Text = video.Question;

			List<RadioButton> answerList = new List<RadioButton>();
			answerList.Add(AnswerRadioButton1);
			answerList.Add(AnswerRadioButton2);
			answerList.Add(AnswerRadioButton3);
			answerList.Add(AnswerRadioButton4);

			Random rng = new Random();
			int n = answerList.Count;
			// Fisher–Yates shuffle. n runs from 3 down to 1, and each step swaps slot n with a
			// random slot k in 0..n, so all 24 orders of the four buttons are equally likely.
			while (n > 1)
			{
				n--;
				int k = rng.Next(n + 1);
				var val = answerList[k];
				answerList[k] = answerList[n];
				answerList[n] = val;
			}

			// Slot 0 always gets the correct answer. Because the order was shuffled, that slot may
			// be any of the four on-screen buttons.
			answerList[0].Content = video.CorrectAnswer;
			answerList[1].Content = video.WrongAnswer1;
			answerList[2].Content = video.WrongAnswer2;
			answerList[3].Content = video.WrongAnswer3;

			videoMediaElement.Play();
		}
	}

	private async void AnswerGroupRadio_CheckedChanged(object sender, CheckedChangedEventArgs e)
	{
		var answerRadioButton = (RadioButton)sender;

		// This handler also fires for the button being unchecked, so only the newly selected
		// button is judged.
		if (answerRadioButton.IsChecked)
		{
			// The match is on the button's text, so the displayed content must equal CorrectAnswer
			// exactly.
			if (answerRadioButton.ContentAsString() == video.CorrectAnswer)
			{
				await DisplayAlert("Correct!", "You answered correctly! You may request to be clocked in now.", "Ok");
				VideoStackLayout.IsVisible = false;
				ClockInStackLayout.IsVisible = true;

                CheckBoxSetup();
            }
			else
			{
                // After a wrong answer the quiz stays visible, and the operator can pick another
                // answer.
                await DisplayAlert("Wrong!", "You did not answer correctly! Please try again.", "Ok");
            }
			
		}
	}

    private void VideoMediaElement_MediaEnded(object sender, EventArgs e)
    {
        // The question appears only after the whole video has played. Playback controls are then
        // turned on so it can be watched again.
        QuestionStackLayout.IsVisible = true;
        videoMediaElement.ShouldShowPlaybackControls = true;
    }

    private async void CheckLocationPermission()
    {
    }

	async void CheckLocationBackgroundPermission()
	{
		// A refusal only shows a warning. The page still carries on to the video and checklist.
		var status = await Permissions.RequestAsync<Permissions.LocationAlways>();
		if (status != PermissionStatus.Granted)
		{
			await DisplayAlert("Location Always On", "Your location permission must always be on to clock in. Please allow the location permission always on and try again.", "OK");
		}
	}

	private async void SendClockInRequest(string latlong)
	{
		HttpRequestMessage request = new HttpRequestMessage();
		request.RequestUri = new Uri(Functions.URL);
		request.Method = HttpMethod.Post;
		request.Headers.Add("Type", "RequestClockIn");
		request.Headers.Add("Key", Functions.Key);
		request.Headers.Add("ID", App.OperatorUnique);
		// The request type, key, operator ID and coordinates all go in headers. The POST has no
		// body.
		request.Headers.Add("Location", latlong);

		HttpClient client = new HttpClient();
		// Unsent requests take the error path below, which frees the button again.
		HttpResponseMessage response = await Functions.Send(client, request, "Server Error. Clock in request not sent, please check connection and try again");
		string result = response.Content.ReadAsStringAsync().Result;

		if (response.IsSuccessStatusCode)
		{
			await DisplayAlert("Clock In Request", result, "Ok");
			// Only an exact "Success" body starts background tracking and opens the equipment
			// page. Any other successful reply is just shown to the user.
			if (result == "Success")
			{
				await BackgroundLocation.StartBackgroundLocation();
                await Navigation.PushAsync(new PreferredEquipmentPage() { Title = "Equipment Status" });
            }
		}
		else
		{
			await DisplayAlert("Error", result, "OK");
        }

        // The server's text appears in the label whatever the outcome, and the button is
        // re-enabled afterwards.
        ClockedInDetailLabel.Text = result;

        ToggleActivityIndicator(false);
        ClockInButton.IsEnabled = true;
        ClockInButton.TextColor = Colors.White;
    }

    public async Task<string> GetLocation()
    {
        string latLong = "0,0";

        try
        {
            var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));

            Location location = await Geolocation.Default.GetLocationAsync(request);

            // If no fix comes back, reading Latitude throws, the catch below logs it, and the
            // method returns "0,0". InvariantCulture keeps a dot as the decimal separator, so the
            // comma between the two numbers is never ambiguous.
            latLong = location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (location != null)
            {
                Console.WriteLine($"Position Status: {location.Timestamp}");
                Console.WriteLine($"Position Latitude: {location.Latitude}");
                Console.WriteLine($"Position Longitude: {location.Longitude}");
            }
        }
        // Catch one of the following exceptions:
        //   FeatureNotSupportedException
        //   FeatureNotEnabledException
        //   PermissionException
        catch (Exception ex)
        {
            // Unable to get location
            Console.WriteLine("Unable to get location: " + ex);
        }

        return latLong;
    }

    public async Task<bool> GetIsClockedIn()
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Functions.URL);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "IsClockedIn");
        request.Headers.Add("Key", Functions.Key);
        request.Headers.Add("ID", App.OperatorUnique);

        HttpClient client = new HttpClient();
        HttpResponseMessage response = await client.SendAsync(request);

        string results = await response.Content.ReadAsStringAsync();

        // Only the exact body "False" counts as not clocked in. Any other reply, including an
        // empty body or an error message, returns true.
        if (results == "False")
		{
			return false;
		}
        else
        {
            return true;
        }

    }

    /// <summary>
    /// The Enabled, Running and Visible flags of the indicator are always switched together.
    /// </summary>
    private void ToggleActivityIndicator(bool isOn)
    {
        if (isOn == true)
        {
            ActivityIndicator.IsEnabled = true;
            ActivityIndicator.IsRunning = true;
            ActivityIndicator.IsVisible = true;
        }
        else
        {
            ActivityIndicator.IsEnabled = false;
            ActivityIndicator.IsRunning = false;
            ActivityIndicator.IsVisible = false;
        }
    }

    private async void ClockInButton_Clicked(object sender, EventArgs e)
    {
        // The button is disabled before the confirm dialog so a second tap cannot queue a
        // duplicate request.
        ClockInButton.IsEnabled = false;
		ClockInButton.TextColor = Colors.Gray;

        if (await DisplayAlert("Request Clock In", "Would you like to request to be clocked in? (Please wait for a reply message to comfrim the request was successfully received or if your clock in request was denied. If you do not receive a reply your request was not sent.)", "Yes", "No"))
            {
				ToggleActivityIndicator(true);
				// This call is not awaited. SendClockInRequest turns the indicator off and
				// re-enables the button itself once the reply arrives.
				SendClockInRequest(latlong);
            }
            else
            {
                ClockInButton.IsEnabled = true;
                ClockInButton.TextColor = Colors.White;
            }
    }

    private void videoMediaElement_MediaFailed(object sender, CommunityToolkit.Maui.Core.Primitives.MediaFailedEventArgs e)
    {

    }
}
