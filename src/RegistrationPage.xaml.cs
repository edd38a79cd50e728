/*
 * A registration form page collects a driver's details and sends them to a server as one JSON
 * POST. The constructor fills the state and company pickers and pre-fills the primary phone
 * number. A photo taken with the camera is previewed from the app cache, and its FileResult is
 * kept until submit, when it is read again into a byte array. Submit checks the fields in order
 * and stops at the first empty or invalid one. On an exact "Registration Sent" reply it moves to
 * RegQuestionsPage; while the request runs, the activity indicator is shown and Submit is
 * disabled.
 */
using IxteNex.Classes;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.WebSockets;

namespace IxteNex;

public partial class RegistrationPage : ContentPage
{
    /// <summary>
    /// InitializeComponent must run first, because it creates the pickers and entries that the next
    /// three calls fill. SetupCompanies is async void, so the constructor returns before the
    /// company list has loaded.
    /// </summary>
    public RegistrationPage(String phoneNumber)
    {
        InitializeComponent();
        FillStatePicker();
        SetupCompanies();
        PrimaryPhoneEntry.Text = phoneNumber;
    }
        
    /// <summary>
    /// Holds the last photo taken, or null if none was taken. Each new capture replaces it, and
    /// submit reopens it to send its bytes.
    /// </summary>
    public FileResult photoCopy = null;
    /// <summary>
    /// Does nothing if the device cannot capture or the user cancels. Otherwise it copies the photo
    /// into the cache directory under its own file name and previews that copy.
    /// </summary>
    private async void TakePhotoButton(object sender, EventArgs e)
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

                FilePhoto.Source = ImageSource.FromFile(localFilePath);

                photoCopy = photo;
            }
        }
    }

    /// <summary>
    /// Each check shows its own alert and returns before any network work, so at most one error
    /// appears per tap. The indicator is only toggled after every check has passed.
    /// </summary>
    async void SubmitRegistrationButtonClicked(object sender, EventArgs e)
    {
        //Validation of all form items
        string fullName = "";
        if (NameEntry.Text == null || NameEntry.Text == "")
        {
            await DisplayAlert("Error", "Please enter your name.", "Ok");
            return;
        }
        else
        {
            fullName = NameEntry.Text;
        }

        if (AddressEntry.Text == null || AddressEntry.Text == "")
        {
            await DisplayAlert("Error", "Please enter your address.", "Ok");
            return;
        }

        if (CityEntry.Text == null || CityEntry.Text == "")
        {
            await DisplayAlert("Error", "Please enter your city.", "Ok");
            return;
        }

        if (ZipEntry.Text == null || ZipEntry.Text == "")
        {
            await DisplayAlert("Error", "Please enter your zip.", "Ok");
            return;
        }

        // Any date other than today passes, so the picker is expected to start on today's date.
        if (BirthdatePicker.Date == DateTime.Now.Date)
        {
            await DisplayAlert("Error", "Please select you birthdate", "Ok");
            return;
        }

        if (DriversIDEntry.Text == null || DriversIDEntry.Text == "")
        {
            await DisplayAlert("Error", "Please enter your driver ID number.", "Ok");
            return;
        }

        // Only the length is checked. A 14-character entry such as "(555) 123-4567" passes, and
        // the stripping below turns it into "5551234567".
        if(PrimaryPhoneEntry.Text == null || PrimaryPhoneEntry.Text.Length != 14)
        {
            await DisplayAlert("Error", "Please enter a valid primary phone number, digits only, no dashes.", "Ok");
            return;
        }

        if(EmailEntry.Text == null || EmailEntry.Text == "")
        {
            await DisplayAlert("Error", "Please enter your email address.", "Ok");
            return;
        }

        //strip extra characters from phone number
        string phoneNum = PrimaryPhoneEntry.Text.Replace("(", "");
        phoneNum = phoneNum.Replace(")", "");
        phoneNum = phoneNum.Replace("-", "");
        phoneNum = phoneNum.Replace(" ", "");
        phoneNum = phoneNum.Trim();
        

        if (EmergencyContactEntry.Text == null || EmergencyContactEntry.Text == "")
        {
            await DisplayAlert("Error", "Please enter your emergency contact.", "Ok");
            return;
        }

        // This is the same 14-character rule as the primary phone, and it is stripped the same way
        // below.
        if(EmergencyPhoneEntry.Text == null || EmergencyPhoneEntry.Text.Length != 14)
        {
            await DisplayAlert("Error", "Please enter your emergency contact phone number.", "Ok");
            return;
        }

         //strip extra characters from phone number
        string emergencyPhoneNum = EmergencyPhoneEntry.Text.Replace("(", "");
        emergencyPhoneNum = emergencyPhoneNum.Replace(")", "");
        emergencyPhoneNum = emergencyPhoneNum.Replace("-", "");
        emergencyPhoneNum = emergencyPhoneNum.Replace(" ", "");
        emergencyPhoneNum = emergencyPhoneNum.Trim();

        // Index 0 is the "Select a Company" placeholder added by SetupCompanies, so it counts as
        // no choice, as is -1 before the companies arrive.
        if(CompanyPicker.SelectedIndex <= 0)
        {
            await DisplayAlert("Error", "Please select a company", "Ok");
            return;
        }

        if(DriverReferenceEntry.Text == null || DriverReferenceEntry.Text == "")
        {
            await DisplayAlert("Error", "Please enter how you were referred to this job", "Ok");
            return;
        }
        
        // Disables Submit and shows the spinner. The second call at the end of this method must
        // stay paired with this one, because the toggle flips whatever state it finds.
        ToggleActivityIndicator();
        
        //Convert photo to byte so it can be sent via JSON
        MemoryStream ms = new MemoryStream();
        // With no photo the stream stays empty, so DriverIDScan is sent as an empty array rather
        // than null.
        if(photoCopy != null)
        {
            Stream stream = await photoCopy.OpenReadAsync();
            stream.CopyTo(ms);            
        }

        //Create JSON to send to function    
        HttpRequestMessage httpMessage = new HttpRequestMessage();

        // A POST to Functions.URL with the JSON body. The "Type" and "Key" headers are added after
        // serialization below.
        httpMessage.RequestUri = new Uri(Functions.URL);
        httpMessage.Method = HttpMethod.Post;
        
        // State always has a value, because FillStatePicker preselects an item. CompanyName is at
        // least index 1 after the check above. SecondaryPhone is always sent empty.
        var registrationData = new RegistrationClass
        {
            Name = fullName,
            Address = AddressEntry.Text,
            City = CityEntry.Text,
            State = StatePicker.SelectedItem.ToString(),
            Zip = ZipEntry.Text,
            //note that the string is being converted to a short date string which eliminates the time information
            Birthdate = BirthdatePicker.Date.Value.ToShortDateString(),
            DriversID = DriversIDEntry.Text,
            PrimaryPhone = phoneNum,
            SecondaryPhone = "",
            EmergencyContact = EmergencyContactEntry.Text,
            EmergencyContactNumber = emergencyPhoneNum,
            CompanyName = CompanyPicker.SelectedItem.ToString(),
            Reference = DriverReferenceEntry.Text,
            DriverIDScan = ms.ToArray(),
            HaveCDL = CDLSwitch.IsToggled,
            Email = EmailEntry.Text

        };

        // Newtonsoft writes the byte array as a base64 string, so the photo travels inside the
        // JSON text.
        string str = JsonConvert.SerializeObject(registrationData);
        
        httpMessage.Content = new StringContent(str);
        httpMessage.Headers.Add("Type", "SendRegistration");
        httpMessage.Headers.Add("Key", Functions.Key);

        HttpClient httpClient = new HttpClient(); 
        
        //Send JSON and get back response
        // Unsent, the text is shown as the error below, so the screen is enabled again.
        var result = await Functions.Send(httpClient, httpMessage, "Server Error. Registration not sent, please check connection and try again");
        var resultString = result.Content.ReadAsStringAsync().Result;

        // Only this exact reply counts as success. Any other body, such as a server message, is
        // shown to the user as an error.
        if(resultString == "Registration Sent")
        {            
            //If registration added correctly, clear FilePhoto.Source then navigate to regsiter questions page
            //I don't know why this needs to be done, but it solves a photo cache location issue
            await DisplayAlert("Registration submitted", "Your Registration has been submitted. You will be asked a few questions on the next page.", "Ok");
            FilePhoto.Source = null;
            // The stripped digits are passed on, the same value that was sent as PrimaryPhone.
            await Navigation.PushAsync(new RegQuestionsPage(phoneNum));
        }
        else
        {
            //If there is an issue with adding the registration, alert the user and reenable screen
            await DisplayAlert("Error", resultString, "OK");
        }

        // Second toggle restores the Submit button after either outcome.
        ToggleActivityIndicator();
    }
    
    /// <summary>
    /// Keeps the label text in step with the switch state.
    /// </summary>
    void SetHaveCDL()
    {
        CDLLabel.Text = "Yes";
        CDLSwitch.IsToggled = true; 
    }

    void SetNoCDL()
    {
        CDLLabel.Text = "No";
        CDLSwitch.IsToggled = false;
    }

    /// <summary>
    /// Routes each toggle to the matching helper, so CDLLabel always reads "Yes" or "No" to match
    /// the switch.
    /// </summary>
    private void CDLSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (CDLSwitch.IsToggled)
        {
            SetHaveCDL();
        }
        else
        {
            SetNoCDL();
        }
    }

    /// <summary>
    /// The placeholder is added before the await, so it is visible while the companies load.
    /// Calling this again rebuilds the list from scratch rather than appending to it.
    /// </summary>
    public async void SetupCompanies()
    {
        //clear company picker list
        CompanyPicker.Items.Clear();
        CompanyPicker.Items.Add("Select a Company");
        //aquire companies from database
        List<string> companies = await CompaniesClass.GetCompanies();

        foreach(string companyName in companies)
        {
            CompanyPicker.Items.Add(companyName);
        }

        // The placeholder is selected only after loading, which is why SelectedIndex is -1 until
        // then.
        CompanyPicker.SelectedIndex = 0;
    }

    /// <summary>
    /// Chooses its direction from SubmitButton.IsEnabled. An enabled button means "start busy" and
    /// a disabled one means "stop busy", so two calls always return the page to where it began.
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

    /// <summary>
    /// Adds 51 two-letter codes, which include DC.
    /// </summary>
    void FillStatePicker()
    {
        StatePicker.Items.Add("AL");
        StatePicker.Items.Add("AK");
        StatePicker.Items.Add("AZ");
        StatePicker.Items.Add("AR");
        StatePicker.Items.Add("CA");
        StatePicker.Items.Add("CO");
        StatePicker.Items.Add("CT");
        StatePicker.Items.Add("DE");
        StatePicker.Items.Add("DC");
        StatePicker.Items.Add("FL");
        StatePicker.Items.Add("GA");
        StatePicker.Items.Add("HI");
        StatePicker.Items.Add("ID");
        StatePicker.Items.Add("IL");
        StatePicker.Items.Add("IN");
        StatePicker.Items.Add("IA");
        StatePicker.Items.Add("KS");
        StatePicker.Items.Add("KY");
        StatePicker.Items.Add("LA");
        StatePicker.Items.Add("ME");
        StatePicker.Items.Add("MD");
        StatePicker.Items.Add("MA");
        StatePicker.Items.Add("MI");
        StatePicker.Items.Add("MN");
        StatePicker.Items.Add("MS");
        StatePicker.Items.Add("MO");
        StatePicker.Items.Add("MT");
        StatePicker.Items.Add("NE");
        StatePicker.Items.Add("NV");
        StatePicker.Items.Add("NH");
        StatePicker.Items.Add("NJ");
        StatePicker.Items.Add("NM");
        StatePicker.Items.Add("NY");
        StatePicker.Items.Add("NC");
        StatePicker.Items.Add("ND");
        StatePicker.Items.Add("OH");
        StatePicker.Items.Add("OK");
        StatePicker.Items.Add("OR");
        StatePicker.Items.Add("PA");
        StatePicker.Items.Add("RI");
        StatePicker.Items.Add("SC");
        StatePicker.Items.Add("SD");
        StatePicker.Items.Add("TN");
        StatePicker.Items.Add("TX");
        StatePicker.Items.Add("UT");
        StatePicker.Items.Add("VT");
        StatePicker.Items.Add("VA");
        StatePicker.Items.Add("WA");
        StatePicker.Items.Add("WV");
        StatePicker.Items.Add("WI");
        StatePicker.Items.Add("WY");

        // Counting from AL at 0, with DC at 8, index 22 preselects "MI".
        StatePicker.SelectedIndex = 22;
    }

    /// <summary>
    /// Moves the caret to the end after every text change, so typing continues at the end even when
    /// the text is replaced.
    /// </summary>
    private void PrimaryPhoneEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        var phoneEntry = sender as Entry;
        phoneEntry.CursorPosition = phoneEntry.Text.Length;
    }

    /// <summary>
    /// Same caret handling as the primary phone entry, applied to the emergency number.
    /// </summary>
    private void EmergencyPhoneEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        var phoneEntry = sender as Entry;
        phoneEntry.CursorPosition = phoneEntry.Text.Length;
    }
}
