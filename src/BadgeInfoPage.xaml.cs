/*
 * Runs a page of badge tasks: some buttons open outside links (an application-form link fetched
 * from Classes.OperatorClass, a scheduling page, or a maps address chosen by platform), while
 * three actions call the endpoint at Classes.Functions.URL. Each call names its action in a "Type"
 * header and sends the Key and App.OperatorUnique with it. The reply text is split on '~': the
 * first part picks a branch and the last part is shown to the user. A photo upload first captures
 * a picture and copies it into the cache directory, then posts its bytes while a busy indicator
 * runs.
 */
using Newtonsoft.Json;

namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BadgeInfoPage : ContentPage
{
    public BadgeInfoPage()
    {
        InitializeComponent();
    }

    private async void FillOutAppButtonClicked(object sender, EventArgs e)
    {
        string link = await Classes.OperatorClass.GetWBadgeAppLink();

        await Launcher.OpenAsync(link);
    }

    private async void PickUpAppClicked(object sender, EventArgs e)
    {
        bool answer = await DisplayAlert("Are you sure?", "This will send us a request that you would like to pick up your signed application. Are you sure?", "Ok", "Cancel");

        if (answer)
        {
            string output = await PickUpAppRequest();

            // The reply must be "status~message". Only the status "Call" offers to dial the
            // office, and a reply without '~' is shown whole.
            string[] split = output.Split("~");

            await DisplayAlert("Status", split.Last(), "Ok");

            // A "Call" status does nothing more on a device without a dialer, since the message
            // has already been shown.
            if (split[0] == "Call" && PhoneDialer.Default.IsSupported)
            {
                PhoneDialer.Default.Open("+15555550100");
            }
        }
    }

    private async void ScheduleAppointmentButtonClicked(object sender, EventArgs e)
    {
        await Launcher.OpenAsync("https://badgeappointments.example/schedule.php");
    }

    private async void CheckBadgeStatusClicked(object sender, EventArgs e)
    {
        bool answer = await DisplayAlert("Are you sure?", "This will send us a request that you would like to check on your badge status. Are you sure?", "Ok", "Cancel");

        if (answer)
        {
            string output = await CheckBadgeRequest();

            string[] split = output.Split("~");

            await DisplayAlert("Status", split.Last(), "Ok");

            // Uses the same "status~message" handling as the application pick-up request.
            if (split[0] == "Call" && PhoneDialer.Default.IsSupported)
            {
                PhoneDialer.Default.Open("+15555550100");
            }
        }
    }

    private async void PickUpBadgeClicked(object sender, EventArgs e)
    {
        await Launcher.OpenAsync("https://badgeappointments.example/schedule.php");
    }

    private async void GetDirectionsButtonClicked(object sender, EventArgs e)
    {
        // Platforms other than iOS and Android fall through and open nothing.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Launcher.OpenAsync("http://maps.apple.com/?q=100+Main+Street+Anytown+ST+00000");
        }
        else if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            await Launcher.OpenAsync("https://www.google.com/maps/place/100+Main+St,+Anytown,+ST+00000");
        }
    }

    private async void UploadBadgePictureClicked(object sender, EventArgs e)
    {
        if (MediaPicker.Default.IsCaptureSupported)
        {
            FileResult photo = await MediaPicker.Default.CapturePhotoAsync();

            // The photo is null when the user cancels the capture, so nothing is saved or sent.
            if (photo is not null)
            {
                // save the file into local storage
                string localFilePath = Path.Combine(FileSystem.CacheDirectory, photo.FileName);

                using Stream sourceStream = await photo.OpenReadAsync();
                using FileStream localFileStream = File.OpenWrite(localFilePath);

                // The local copy finishes before the indicator appears, so the wait shown to the
                // user covers only the upload.
                await sourceStream.CopyToAsync(localFileStream);

                ActInd.IsRunning = true;
                ActInd.IsVisible = true;
                // Disabling the button while the request is in flight keeps a second upload from
                // starting.
                UploadBadgeCameraButton.IsEnabled = false;

                string sendResult = await SendBadgePicture(App.OperatorUnique, photo);
                // Expects the reply as "prefix~message"; a reply with no '~' is shown whole.
                string prefix = sendResult.Split('~')[0];
                string message = sendResult.Split('~').Last();

                // Any other prefix goes to the error alert, and so does a whole reply with no '~'.
                if (prefix == "Ok")
                {
                    await DisplayAlert("Upload Complete", message, "Ok");
                }
                else
                {
                    await DisplayAlert("Error", message, "Ok");
                }

                ActInd.IsRunning = false;
                ActInd.IsVisible = false;
                UploadBadgeCameraButton.IsEnabled = true;
            }
        }
    }

    private async Task<string> SendBadgePicture(string operatorID, FileResult photo)
    {
        MemoryStream ms = new MemoryStream();

        // With a null photo the stream stays empty, so the body becomes an empty JSON string.
        if (photo != null)
        {
            (await photo.OpenReadAsync()).CopyTo(ms);
        }

        HttpRequestMessage request = new HttpRequestMessage();

        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Post;
        // Newtonsoft writes a byte array as one quoted Base64 string, so the bytes {1, 2, 3}
        // become "AQID" in quotes.
        string json = JsonConvert.SerializeObject(ms.ToArray());
        request.Content = new StringContent(json);
        request.Headers.Add("Type", "SendBadgePicture");
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("operatorID", App.OperatorUnique);

        HttpClient httpClient = new HttpClient();

        HttpResponseMessage response = await httpClient.SendAsync(request);

        // The body is returned whatever the status code, so the caller parses an error reply the
        // same way as a success.
        return await response.Content.ReadAsStringAsync();
    }

    private async Task<string> PickUpAppRequest()
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        // A GET with no body carries the action and the operator identifier only in headers, under
        // "id" here rather than "operatorID".
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "PickUpAppRequest");
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("id", App.OperatorUnique);

        HttpClient httpClient = new HttpClient();

        HttpResponseMessage response = await httpClient.SendAsync(request);

        return await response.Content.ReadAsStringAsync();
    }

    private async Task<string> CheckBadgeRequest()
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Get;
        // Differs from PickUpAppRequest only in this Type value, so the server tells the two
        // actions apart by this header alone.
        request.Headers.Add("Type", "CheckBadgeRequest");
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("id", App.OperatorUnique);

        HttpClient httpClient = new HttpClient();

        HttpResponseMessage response = await httpClient.SendAsync(request);

        return await response.Content.ReadAsStringAsync();
    }
}
