/*
 * A MAUI page that captures a driver photo with the device camera, shows it as a preview and posts
 * it to the server. The capture handler keeps the picked file in photoCopy, and the submit handler
 * reopens that file to read the bytes it sends. The bytes go as JSON together with
 * App.OperatorUnique, with Type, Key and ID headers, through Functions.Send. Submitting calls
 * ToggleActivityIndicator once before the request and once after, so those two calls must stay
 * paired.
 */
using IxteNex.Classes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.Net.Http.Json;

namespace IxteNex;

public partial class UpdateDriverPhotoIDPage : ContentPage
{
	public UpdateDriverPhotoIDPage()
	{
		InitializeComponent();
	}


    /// <summary>
    /// Set only after a successful capture; the submit handler reads its bytes from here, not from
    /// the cached preview file.
    /// </summary>
    public FileResult photoCopy;

    async void TakePhotoButton(object sender, EventArgs e)
    {
        if (MediaPicker.Default.IsCaptureSupported)
        {
            FileResult photo = await MediaPicker.Default.CapturePhotoAsync();

            if (photo != null)
            {
                // save the file into local storage
                string localFilePath = Path.Combine(FileSystem.CacheDirectory, photo.FileName);

                using Stream sourceStream = await photo.OpenReadAsync();
                using FileStream localFileStream = File.OpenWrite(localFilePath);

                await sourceStream.CopyToAsync(localFileStream);
                // The preview shows the cached copy written above.
                FilePhoto.Source = ImageSource.FromFile(localFilePath);

                photoCopy = photo;
            }
        }
    }

    async void UpdateDriverPhotoButtonClicked(object sender, EventArgs e)
    {
        // Validation checks the preview image, not photoCopy.
        if (FilePhoto.Source is null)
        {
            await DisplayAlert("Error", "Please take a clear picture", "Ok");
            return;
        }

        ToggleActivityIndicator();
        // If photoCopy is null, ms stays empty and DriverIDScan becomes a zero-length array.
        MemoryStream ms = new MemoryStream();
        if (photoCopy is not null)
        {
            Stream a = await photoCopy.OpenReadAsync();
            a.CopyTo(ms);
        }


        HttpRequestMessage message = new HttpRequestMessage();
        message.RequestUri = new Uri(Functions.URL);
        message.Method = HttpMethod.Post;

        RegistrationClass r = new RegistrationClass()
        {
            Name = App.OperatorUnique,
            DriverIDScan = ms.ToArray()
        };

        // Newtonsoft writes the byte[] as a Base64 string inside the JSON.
        string content = JsonConvert.SerializeObject(r);
        message.Content = new StringContent(content);

        message.Headers.Add("Type", "UpdateDriversPhoto");
        message.Headers.Add("Key", Functions.Key);
        message.Headers.Add("ID", App.OperatorUnique);

        HttpClient client = new HttpClient();

        HttpResponseMessage response = await Functions.Send(client, message);

        if (response.IsSuccessStatusCode)
        {
            await DisplayAlert("Success!", "Your photo has been submitted.", "Ok");
            // Clearing the preview makes the check at the top reject a second submit until a new
            // photo is taken.
            FilePhoto.Source = null;
            await Navigation.PopToRootAsync();
        }
        else
        {
            await DisplayAlert("Error", "Server Error. Photo not sent, please check connection and try again", "OK");
        }
        ToggleActivityIndicator();
    }

    /// <summary>
    /// State comes from SubmitButton.IsEnabled, so the first call disables it and shows the
    /// spinner, and the next call reverses that.
    /// </summary>
    void ToggleActivityIndicator()
    {
        if (SubmitButton.IsEnabled)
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
