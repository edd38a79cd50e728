/*
 * Lets an operator ask the server to clock them out, and opens a status page. After the user
 * confirms, the button is disabled and a "lat,long" string is read. That string is sent in a POST
 * header along with the key and operator ID. A reply starting "1~" stops background location,
 * shows the message and leaves the page; any other reply is shown whole as an error.
 */
namespace IxteNex;

public partial class ClockOutPage : ContentPage
{
    public ClockOutPage()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Pushes a new verification page on each tap, and that page starts its own server checks when
    /// it is constructed.
    /// </summary>
    private async void ClockOutStatusButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new ClockOutVerificationPage() { Title = "Clockout Verification"});
    }

    private async void ClockOutButton_Clicked(object sender, System.EventArgs e)
    {
        if(await DisplayAlert("Request Clock Out", "Would you like to request to be clocked out? (Please wait for a reply message to comfrim the request was successfully received or if your clock out request was denied. If you do not receive a reply your request was not sent.)", "Yes", "No"))
        {
            // Disabled first, so taps during the location lookup and the request can't start more
            // requests; it stays disabled until SendClockOutRequest finishes.
            ClockOutButton.IsEnabled = false;
            ToggleActivityIndicator(true);
            // Get Location
            string returnData = await GetLocation();
            // Not awaited: SendClockOutRequest re-enables the button and hides the indicator
            // itself once the reply has been handled.
            SendClockOutRequest(returnData);
            ToggleActivityIndicator(false);
        }
    }
    async void SendClockOutRequest(string latlong)
    {
        HttpRequestMessage msg = new HttpRequestMessage();
        msg.RequestUri = new Uri(Classes.Functions.URL);
        msg.Method = HttpMethod.Post;

        msg.Headers.Add("Type", "RequestClockOut");
        msg.Headers.Add("Key", Classes.Functions.Key);
        msg.Headers.Add("ID", App.OperatorUnique);
        msg.Headers.Add("Location", latlong);

        HttpClient client = new HttpClient();
        // Unsent, the text is shown whole as an error below, which frees the button again.
        var response = await Classes.Functions.Send(client, msg, "Server Error. Clock out request not sent, please check connection and try again");
        string responseBody = response.Content.ReadAsStringAsync().Result;
        // A success reply looks like "1~Request received", and the text after the first "~" is
        // shown as the message. Any other reply, such as "0~Denied", is shown as one unsplit
        // string.
        if (responseBody.Split("~")[0] == "1")
        {
            await Classes.BackgroundLocation.StopBackgroundLocation();
            await DisplayAlert("Clock Out Request", responseBody.Split("~")[1], "Ok");
            await this.Navigation.PopAsync();
        }
        else
        {
            await DisplayAlert("Error", responseBody, "OK");
        }
        // Runs after either branch, including after the page has been popped.
        ClockOutButton.IsEnabled = true;
        ToggleActivityIndicator(false);
    }

    public async Task<string> GetLocation()
    {
        // Kept when no location comes back or any step throws, so the request still goes out with
        // "0,0".
        string latLong = "0,0";

        try
        {
            var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));

            var location = await Geolocation.Default.GetLocationAsync(request);
            // Written with a decimal point whatever the device's culture, so the pair splits on the
            // comma.
            latLong = location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            Console.WriteLine($"Position Status: {location.Timestamp}");
            Console.WriteLine($"Position Latitude: {location.Latitude}");
            Console.WriteLine($"Position Longitude: {location.Longitude}");
        }
        catch (Exception ex)
        {
            Console.WriteLine("Unable to get location: " + ex);
        }
        return latLong;
    }
    private void ToggleActivityIndicator(bool isOn)
    {
        if (isOn)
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
}
