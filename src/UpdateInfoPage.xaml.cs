/*
 * Collects a user's profile details from form controls, checks them one at a time, and posts them
 * as JSON to a server endpoint. The constructor fills the company picker with a placeholder at
 * index 0 followed by the real choices, and the submit handler rejects index 0, so a real choice
 * is needed. While the request runs, one toggle disables the submit button and shows the activity
 * indicator. The same toggle runs again at the end to flip both back. On success the page shows a
 * message and returns to the navigation root.
 */
using IxteNex.Classes;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;

namespace IxteNex;

public partial class UpdateInfoPage : ContentPage
{
	public UpdateInfoPage()
	{
		InitializeComponent();
        // Must run after InitializeComponent, because it fills CompanyPicker, which that call
        // creates.
        GetCompanies();
    }

    private async void TakePhotoButton(object sender, EventArgs e)
    {

    }

    private void EditNameButtonClicked(object sender, EventArgs e)
    {
        
    }

    private async void SubmitRegistrationButtonClicked(object sender, EventArgs e)
    {
        try
        {
            // Checks run in order and stop at the first failure with one alert. Each return comes
            // before the indicator is toggled, so the button stays enabled.
            if (NameEntry.Text == null)
            {
                await DisplayAlert("Error", "Please enter your name.", "Ok");
                return;
            }

            if (AddressEntry.Text == null)
            {
                await DisplayAlert("Error", "Please enter your address.", "Ok");
                return;
            }

            if (CityEntry.Text == null)
            {
                await DisplayAlert("Error", "Please enter your city.", "Ok");
                return;
            }

            if (StateEntry.Text == null)
            {
                await DisplayAlert("Error", "Please enter your state.", "Ok");
                return;
            }

            if (ZipEntry.Text == null)
            {
                await DisplayAlert("Error", "Please enter your zip.", "Ok");
                return;
            }

            // A picked date equal to today's date counts as unselected, so a birthdate of today is
            // rejected as well.
            if (BirthdatePicker.Date == DateTime.Now.Date)
            {
                await DisplayAlert("Error", "Please select you birthdate", "Ok");
                return;
            }

            if (DriversIDEntry.Text == null)
            {
                await DisplayAlert("Error", "Please enter your driver ID number.", "Ok");
                return;
            }

            // Only the length is tested: 10 characters passes and 11 fails. The content is not
            // checked for digits.
            if (PrimaryPhoneEntry.Text == null || PrimaryPhoneEntry.Text.Length > 10)
            {
                await DisplayAlert("Error", "Please enter your primary phone number, digits only, no dashes.", "Ok");
                return;
            }

            if (EmergencyContactEntry.Text == null)
            {
                await DisplayAlert("Error", "Please enter your emergency contact.", "Ok");
                return;
            }

            if (EmergencyPhoneEntry.Text == null)
            {
                await DisplayAlert("Error", "Please enter your emergency contact phone number.", "Ok");
                return;
            }

            int CompanyInt = CompanyPicker.SelectedIndex;
            // Index 0 is the placeholder entry and -1 means nothing is selected, so both are
            // rejected.
            if (CompanyInt <= 0)
            {
                await DisplayAlert("Error", "Please select a company", "Ok");
                return;
            }

            // The button is still enabled here, so this call disables it and shows the indicator.
            ToggleActivityIndicator();

            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;

            // AirportID and SecondaryPhone are not checked above and may be null. Birthdate is
            // sent as a short date string in the current culture's format.
            var info = new UpdateInfoClass()
            {
                Name = NameEntry.Text,
                Address = AddressEntry.Text,
                City = CityEntry.Text,
                State = StateEntry.Text,
                Zip = ZipEntry.Text,
                Birthdate = BirthdatePicker.Date.Value.ToShortDateString(),
                AirportID = AirportIDEntry.Text,
                DriversID = DriversIDEntry.Text,
                PrimaryPhone = PrimaryPhoneEntry.Text,
                SecondaryPhone = SecPhoneEntry.Text,
                EmergencyContact = EmergencyContactEntry.Text,
                EmergencyContactNumber = EmergencyPhoneEntry.Text,
                CompanyName = CompanyPicker.SelectedItem.ToString()
            };

            var json = JsonConvert.SerializeObject(info);

            request.Content = new StringContent(json);
            // The request type, the key and the user's phone travel as headers, not in the JSON
            // body.
            request.Headers.Add("Type", "UpdateProfile");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("Phone", App.UserPhone);

            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);

            // Any non-success status only shows an alert. The form stays filled, so the user can
            // send it again.
            if (response.IsSuccessStatusCode)
            {
                await DisplayAlert("Success!", "Your information has been updated.", "Ok");
                FilePhoto.Source = null;
                await Navigation.PopToRootAsync();
            }
            else
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        catch (Exception ex)
        {

        }
        // Runs after the try block whether it succeeded, failed or threw, which turns the button
        // back on and hides the indicator.
        ToggleActivityIndicator();
    }

    public void GetCompanies()
    {
        CompanyPicker.Items.Clear();

        CompanyPicker.Items.Add("Select a Company");
        CompanyPicker.Items.Add("Alderton");
        CompanyPicker.Items.Add("Brisbury");
        CompanyPicker.Items.Add("Corwell");
        CompanyPicker.Items.Add("Danforth");
        CompanyPicker.Items.Add("Elmsby");

        CompanyPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Chooses its direction from the button's current enabled state rather than a flag, so calls
    /// must come in pairs. An unpaired call leaves the button disabled or the indicator showing.
    /// </summary>
    void ToggleActivityIndicator()
    {
        if(SubmitButton.IsEnabled)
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
