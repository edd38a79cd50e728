/*
 * Captures a photo with the device camera, previews it, and posts its bytes to the server.
 * TakePhotoButton copies the capture into the cache directory for the preview and keeps the
 * FileResult in photoCopy. UpdatePhotoButtonClicked reopens that FileResult, serializes its bytes
 * as JSON, and sends them through Classes.Functions.Send with headers naming the request type, key
 * and operator. The send is wrapped in two ToggleActivityIndicator calls that lock the submit
 * button and run the spinner.
 */
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace IxteNex;

public partial class UploadDocumentsPage : ContentPage
{
    /// <summary>
    /// Set only after a successful capture and read when sending.
    /// </summary>
    public FileResult photoCopy;
	public UploadDocumentsPage()
	{
        InitializeComponent();
    }
    private async void TakePhotoButton(object sender, EventArgs e) // Handles taking a picture 
    {
        // If the device cannot capture photos, nothing happens and no message is shown.
        if (MediaPicker.Default.IsCaptureSupported)
        {
            FileResult photo = await MediaPicker.Default.CapturePhotoAsync();

            // A null result leaves the preview and photoCopy unchanged.
            if (photo != null)
            {
                // save the file into local storage
                string localFilePath = Path.Combine(FileSystem.CacheDirectory, photo.FileName);

                using Stream sourceStream = await photo.OpenReadAsync();
                using FileStream localFileStream = File.OpenWrite(localFilePath);

                // Both streams are closed by their using declarations when this if block ends.
                await sourceStream.CopyToAsync(localFileStream);

                //Display the image in your XAML
                FilePhoto.Source = ImageSource.FromFile(localFilePath);
                // The FileResult itself is kept, not the cached path, so the send reopens the
                // capture.
                photoCopy = photo;
            }
        }
    }
    private async void UpdatePhotoButtonClicked(object sender, EventArgs e)
    {
        // The preview source serves as the "photo taken" check. Because it is cleared after a
        // successful send, another send needs a new photo.
        if (FilePhoto.Source == null)
        {
            await DisplayAlert("Error", "Please take a picture before sending", "Ok");
            return;
        }

        // This is the first of two toggles. The call at the end re-enables the button and hides
        // the spinner.
        ToggleActivityIndicator();

        var ms = new MemoryStream();
        // With no photoCopy the stream stays empty and an empty byte array is sent.
        if (photoCopy != null)
        {
            (await photoCopy.OpenReadAsync()).CopyTo(ms);
        }


        // Create the http request message 
        HttpRequestMessage httpRequestMessage = new HttpRequestMessage();
        httpRequestMessage.RequestUri = new Uri(Classes.Functions.URL);
        httpRequestMessage.Method = HttpMethod.Post;
        // Json.NET writes a byte array as a base64 string, so the body is one quoted base64 value.
        var json = JsonConvert.SerializeObject(ms.ToArray());
        httpRequestMessage.Content = new StringContent(json);

        // Settings Variables
        httpRequestMessage.Headers.Add("Type", "UpdateDocuments");
        httpRequestMessage.Headers.Add("Key", Classes.Functions.Key);
        httpRequestMessage.Headers.Add("operatorID", App.OperatorUnique);
        HttpClient httpClient = new HttpClient();
        // The third argument uses the same "status~message" form that is parsed below.
        var response = await Classes.Functions.Send(httpClient, httpRequestMessage, "Error~Server Error. Documents not sent, please check connection and try again");
        string result = response.Content.ReadAsStringAsync().Result;

        // Reply format is "status~message", e.g. "Ok~Saved" shows "Saved"; a reply with no "~"
        // is shown whole.
        if (result.Split("~")[0] == "Ok")
        {
            await DisplayAlert("Success!", result.Split("~").Last(), "Ok");
            FilePhoto.Source = null;
            // This runs after the alert is dismissed and returns to the first page of the
            // navigation stack.
            await Navigation.PopToRootAsync();
        }
        else
        {
            await DisplayAlert("Error", result.Split("~").Last(), "OK");
        }
        ToggleActivityIndicator();
    }
    /// <summary>
    /// The method flips state based on SubmitButton.IsEnabled, so calls must alternate. The first
    /// call of a send must find the button enabled.
    /// </summary>
    void ToggleActivityIndicator() // Turn on/off activity indicator and disable the send button while sending the picture 
    {
        if (SubmitButton.IsEnabled == true)
        {
            SubmitButton.IsEnabled = false;
            ActivityIndicator.IsEnabled = true;
            ActivityIndicator.IsRunning = true;
            ActivityIndicator.IsVisible = true;
        }
        else
        {
            SubmitButton.IsEnabled = true;
            ActivityIndicator.IsEnabled = false;
            ActivityIndicator.IsRunning = false;
            ActivityIndicator.IsVisible = false;
        }
    }

}
