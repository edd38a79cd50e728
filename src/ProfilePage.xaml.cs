/*
 * Shows the signed-in driver's profile and lets them change it one field at a time. The
 * constructor starts loading the profile through ProfileClass.GetProfile, which fills the labels
 * and sets the CDL switch; setting the switch also sends the CDL value back to the server. Most
 * edit handlers prompt for one value, post it in a request header together with Functions.URL,
 * Functions.Key and the user's phone or operator ID, and return to the root page on success. The
 * logout, primary-phone and delete paths clear the stored login state and leave a LoginPage on top
 * of the navigation stack.
 */
using IxteNex.Classes;

namespace IxteNex;

public partial class ProfilePage : ContentPage
{
	/// <summary>
	/// Holds the CDL answer from the last loaded profile. GetDriverInfo reads it only after a
	/// successful load, to pick which CDL setter runs.
	/// </summary>
	public bool haveCDL;
	public ProfilePage()
	{
		InitializeComponent();
		// GetDriverInfo is async void and is not awaited, so the constructor returns with empty
		// labels and they are filled once the profile arrives.
		GetDriverInfo();
	}
	/// <summary>
	/// Fills the labels from the server profile, then syncs the CDL switch. A null profile and a
	/// thrown exception show different alerts, and both return before the CDL step.
	/// </summary>
	public async void GetDriverInfo()
	{
		try
		{
			ProfileClass? profile = await ProfileClass.GetProfile();
			if (profile != null)
			{
				NameLabel.Text = profile.Name;
				AddressLabel.Text = profile.Address;
				CityLabel.Text = profile.City;
				StateLabel.Text = profile.State;
				ZipLabel.Text = profile.Zip;
				// The format drops leading zeros, so 7 March 1985 is shown as "3/7/1985".
				BirthDateLabel.Text = profile.Birthdate.ToString("M/d/yyyy");
				AirportIDLabel.Text = profile.AirportID;
				DriversIDLabel.Text = profile.DriversID;
				PrimaryPhoneLabel.Text = profile.PrimaryPhone;
				EmergencyContactLabel.Text = profile.EmergencyContact;
				EmergencyPhoneLabel.Text = profile.EmergencyContactNumber;
				CompanyLabel.Text = profile.CompanyName;
				haveCDL = profile.HaveCDL;
				EmailLabel.Text = profile.Email;
			}
			else
			{
				await DisplayAlert("Error!", "Server could not get your profile.", "Ok");
				// The CDL switch is left as it is, so the stored answer is not overwritten.
				return;
			}
		}
		catch (Exception)
		{
			await DisplayAlert("Error!", "Error getting profile check connection.", "Ok");
			return;
		}
		// Reached only after a profile has loaded. Both setters also call UpdateCDL, so opening
		// the page sends the loaded answer back to the server.
		if (haveCDL)
		{
			SetHaveCDL();
		}
		else
		{
			SetNoCDL();
		}
	}

	#region Edit Buttons
	/// <summary>
	/// Asks the server whether direct deposit may be edited in the app, and then either opens the
	/// edit page or tells the user to call.
	/// </summary>
	private async void EditDDClicked(object sender, EventArgs e)
	{
		HttpRequestMessage request = new HttpRequestMessage();
		request.RequestUri = new Uri(Functions.URL);
		request.Method = HttpMethod.Post;
		request.Headers.Add("Type", "AllowDD");
		request.Headers.Add("Key", Functions.Key);
		HttpClient client = new HttpClient();
		HttpResponseMessage response = await Functions.Send(client, request);
		// Blocks on Result to read the body as a string before it is split.
		string content = response.Content.ReadAsStringAsync().Result;
		// The reply is '~'-separated and only its first part picks the branch. For example, a
		// reply of "Call~X" gives first = "Call", and the alert shows X.
		string first = content.Split('~')[0];
		if (first == "Ok")
		{
			// PushAsync is not awaited, so the handler ends while the navigation is still running.
			Navigation.PushAsync(new DirectDepositPage { Title = "Update Direct Deposit" });
		}
		else if (first == "Call")
		{
			// A "Call" reply needs a part after the '~'. Without one, index 1 does not exist and
			// this line throws.
			await DisplayAlert("Update Direct Deposit", "Please call our office at " + content.Split('~')[1] + " to update this information.", "Ok");
		}
		else
		{
			// Any other reply, including an empty body, shows the fixed office number.
			await DisplayAlert("Update Direct Deposit", "Please call our office at (555) 555-0100 to update this information.", "Ok");
		}
	}
	private async void UpdateW4Clicked(object sender, EventArgs e)
	{
		// Opens the link returned by OperatorClass.GetW4Link with the platform's default handler.
		await Launcher.OpenAsync(await OperatorClass.GetW4Link());
	}
	private async void RequestedDocumentsClicked(object sender, EventArgs e)
	{
		await Navigation.PushAsync(new UploadDocumentsPage());
	}
	private async void EditNameClicked(object sender, EventArgs e)
	{
		// DisplayPromptAsync returns null on Cancel and an empty string when nothing is typed, and
		// the check below skips both. Other input is sent as typed, without trimming.
		string result = await DisplayPromptAsync("Edit Name", "Enter the new name you want to update to.", "Update", "Cancel", "Enter New Name");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateName");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			// The new value goes in a header, not the body, and the user is identified by
			// App.UserPhone.
			request.Headers.Add("Name", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				// A successful update goes back to the root page instead of refreshing this page's
				// labels.
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private async void EditAddressClicked(object sender, EventArgs e)
	{
		// Same flow as EditNameClicked, with Type "UpdateAddress" and the value in the "Address"
		// header.
		string result = await DisplayPromptAsync("Edit Address", "Enter the new address you want to update to.", "Update", "Cancel", "Enter New Address");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateAddress");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("Address", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private async void EditCityClicked(object sender, EventArgs e)
	{
		// Same flow, with Type "UpdateCity" and the value in the "City" header.
		string result = await DisplayPromptAsync("Edit City", "Enter the new city you want to update to.", "Update", "Cancel", "Enter New City");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateCity");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("City", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private async void EditStateClicked(object sender, EventArgs e)
	{
		// Only the prompt text asks for two letters. The value is sent as typed, with no length
		// check.
		string result = await DisplayPromptAsync("Edit State", "Enter the new State you want to update to. 2 letters only.", "Update", "Cancel", "Enter New State");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateState");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("State", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private async void EditZipClicked(object sender, EventArgs e)
	{
		// Same flow, with Type "UpdateZip" and the value in the "Zip" header.
		string result = await DisplayPromptAsync("Edit Zip Code", "Enter the new zip code you want to update to.", "Update", "Cancel", "Enter New Zip Code");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateZip");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("Zip", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private void EditBirthdateClicked(object sender, EventArgs e)
	{
		// The birthdate is edited on its own page rather than in a text prompt.
		Navigation.PushAsync(new EditBirthdatePage { Title = "Edit Birthdate" });
	}
	private async void EditAirportIDClicked(object sender, EventArgs e)
	{
		// Same flow, with Type "UpdateAirportID" and the value in the "AirportID" header.
		string result = await DisplayPromptAsync("Edit Airport ID", "Enter the new airport ID number you want to update to.", "Update", "Cancel", "Enter New Airport ID");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateAirportID");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("AirportID", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private async void EditDriversIDClicked(object sender, EventArgs e)
	{
		// Same flow, with Type "UpdateDriversID" and the value in the "DriversID" header.
		string result = await DisplayPromptAsync("Edit Drivers ID", "Enter the new drivers ID number you want to update to.", "Update", "Cancel", "Enter New Drivers ID");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateDriversID");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("DriversID", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private void EditDriversPhotoIDClicked(object sender, EventArgs e)
	{
		// The page pushed here is titled as a profile picture update, though this handler edits
		// the photo ID.
		Navigation.PushAsync(new UpdateDriverPhotoIDPage { Title = "Update Profile Picture" });
	}
	private async void EditDriversPrimaryPhoneClicked(object sender, EventArgs e)
	{
		// Changing the primary phone ends the session on success, as the prompt warns.
		string result = await DisplayPromptAsync("Edit Primary Phone Number", "Enter the new primary phone number you want to update to. (Changing primary phone number will log you out!)", "Update", "Cancel", "Enter New Primary Phone Number");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdatePrimaryPhone");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("PrimaryPhone", result);
			// The user is identified by App.OperatorUnique here, not App.UserPhone, since the
			// phone is the value being replaced.
			request.Headers.Add("ID", App.OperatorUnique);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated, you will now be logged out.", "Ok");
				// Clears the stored phone, operator ID, logged-in flag and foreman password before
				// navigating, so the app no longer sees a signed-in user.
				App.RemoveUserPhone();
				App.RemoveOperatorUniqueSave();
				App.IsUserLoggedInSave = false;
				App.RemoveForemanAccessPassword();
				// Count - 2 is the page directly below this one, and it is removed. This expects
				// the profile page to sit at least second in the stack.
				Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
				Navigation.InsertPageBefore(new LoginPage { Title = "Login Page" }, this);
				// Popping this page leaves the LoginPage that was just inserted on top.
				await Navigation.PopAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	/// <summary>
	/// Runs on every switch change, whether the user tapped it or a setter changed IsToggled.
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
	/// Changing IsToggled to a new value raises Toggled, which calls this setter again. On that
	/// second pass the switch already matches, so the recursion stops, but UpdateCDL is reached by
	/// both calls.
	/// </summary>
	private void SetHaveCDL()
	{
		CDLLabel.Text = "Yes";
		CDLSwitch.IsToggled = true;
		UpdateCDL(true);
	}
	/// <summary>
	/// The mirror of SetHaveCDL for false, with the same re-entry through Toggled when the switch
	/// value changes.
	/// </summary>
	private void SetNoCDL()
	{
		CDLLabel.Text = "No";
		CDLSwitch.IsToggled = false;
		UpdateCDL(false);
	}
	/// <summary>
	/// Posts the CDL answer for App.UserPhone. It is fire-and-forget: callers do not await it, and
	/// it does not change the switch or label.
	/// </summary>
	private async void UpdateCDL(bool haveCDL)
	{
		try
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateCDL");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			// bool.ToString sends "True" or "False".
			request.Headers.Add("HaveCDL", haveCDL.ToString());
			HttpClient client = new HttpClient();
			// Sent with client.SendAsync directly, not Functions.Send. Exceptions land in the
			// empty catch, so a request that fails without a response shows nothing. Only a
			// non-success status shows the alert.
			HttpResponseMessage response = await client.SendAsync(request);
			if (!response.IsSuccessStatusCode)
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
		catch (Exception)
		{
		}
	}
	private async void EditSSClicked(object sender, EventArgs e)
	{
		// Same prompt flow, but the user is identified by App.OperatorUnique in a "userID" header,
		// and the value goes in "SS".
		string result = await DisplayPromptAsync("Edit Social Security Number", "Enter the new social security you want to update to.", "Update", "Cancel", "Enter Social Security Number");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateSS");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("userID", App.OperatorUnique);
			request.Headers.Add("SS", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private async void EditEmergencyContactClicked(object sender, EventArgs e)
	{
		// Same flow, with Type "UpdateEmgContact" and the value in the "EmgContact" header.
		string result = await DisplayPromptAsync("Edit Emergency Contact Person", "Enter the new emergency contact person you want to update to.", "Update", "Cancel", "Enter New Emergency Contact Person");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateEmgContact");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("EmgContact", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private async void EditEmergencyPhoneClicked(object sender, EventArgs e)
	{
		// Same flow, with Type "UpdateEmgContactPhone" and the value in the "EmgContactPhone"
		// header.
		string result = await DisplayPromptAsync("Edit Emergency Contact Number", "Enter the new emergency contact number you want to update to.", "Update", "Cancel", "Enter New Emergency Contact Number");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateEmgContactPhone");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("EmgContactPhone", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private async void EditEmailClicked(object sender, EventArgs e)
	{
		// Same flow, with Type "UpdateEmail" and the value in the "EmailAddr" header. The address
		// format is not checked here.
		string result = await DisplayPromptAsync("Edit Email Address", "Enter the new email address you want to update to.", "Update", "Cancel", "Enter New Enail Address");
		if (result != null && result != "")
		{
			HttpRequestMessage request = new HttpRequestMessage();
			request.RequestUri = new Uri(Functions.URL);
			request.Method = HttpMethod.Post;
			request.Headers.Add("Type", "UpdateEmail");
			request.Headers.Add("Key", Functions.Key);
			request.Headers.Add("Phone", App.UserPhone);
			request.Headers.Add("EmailAddr", result);
			HttpClient client = new HttpClient();
			HttpResponseMessage response = await Functions.Send(client, request);
			if (response.IsSuccessStatusCode)
			{
				await DisplayAlert("Success!", "Your information has been updated.", "Ok");
				await Navigation.PopToRootAsync();
			}
			else
			{
				await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
			}
		}
	}
	private void EditCompanyClicked(object sender, EventArgs e)
	{
		// The company is changed on its own page, not in a prompt.
		Navigation.PushAsync(new UpdateCompanyPage { Title = "Update Company" });
	}
	#endregion
	#region Buttons
	private void EquipmentMatrixButton_Clicked(object sender, EventArgs e)
	{
		// Like the other push handlers in this region, the navigation is started and not awaited.
		Navigation.PushAsync(new EquipmentMatrix());
	}
	private void UpdateInfoClicked(object sender, EventArgs e)
	{
		Navigation.PushAsync(new UpdateInfoPage { Title = "Update My Info" });
	}
	private void Experience_Clicked(object sender, EventArgs e)
	{
		Navigation.PushAsync(new ExperiencePage { Title = "Experience Page" });
	}
	private void PastHoursButtonClicked(object sender, EventArgs e)
	{
		Navigation.PushAsync(new HoursWorkedPage { Title = "Past Hours Worked" });
	}
	private async void PayRateButtonClicked(object sender, EventArgs e)
	{
		// Unlike the handlers above, this push is awaited.
		await Navigation.PushAsync(new PayRatesPage());
	}
	private async void LocationResetClicked(object sender, EventArgs e)
	{
		// With two buttons, DisplayAlert returns true when the first button ("Ok") is chosen.
		bool reset = await DisplayAlert("Location Reset", "Do you want to reset your location?", "Ok", "No");
		if (reset)
		{
			// The result of IsOperatorClockedIn is discarded. The confirmation below is shown once
			// the call completes, whatever it returned.
			await OperatorClass.IsOperatorClockedIn();
			await DisplayAlert("Location Reset", "Location has been reset", "Ok");
		}
	}
	private async void LogOutButtonClicked(object sender, EventArgs e)
	{
		// Confirms before clearing any stored login state.
		bool logout = await DisplayAlert("Log Out", "Are you sure you want to log out?", "Yes", "No");
		if (logout)
		{
			App.RemoveUserPhone();
			App.RemoveOperatorUniqueSave();
			App.IsUserLoggedInSave = false;
			App.RemoveForemanAccessPassword();
			// Only a LoginPage is inserted below this page. Pages further down stay in the stack
			// beneath it, unlike the primary-phone path, which also removes the page below.
			Navigation.InsertPageBefore(new LoginPage { Title = "Login Page" }, this);
			await Navigation.PopAsync();
		}
	}
	private async void DeleteButtonClicked(object sender, EventArgs e)
	{
		bool deleteAccount = await DisplayAlert("Delete Account", "Warning, this will completely delete your account and all data associated with it. If you want to log in again you will have to register again. Are you sure you want to delete your account?", "Yes", "No");
		if (deleteAccount)
		{
			// DeleteAccount returns "Ok" on success. Any other string is shown to the user as the
			// reason.
			string s = await OperatorClass.DeleteAccount();
			if (s == "Ok")
			{
				// On a successful delete, the same four stored values are cleared as on logout.
				App.RemoveUserPhone();
				App.RemoveOperatorUniqueSave();
				App.IsUserLoggedInSave = false;
				App.RemoveForemanAccessPassword();
				Navigation.InsertPageBefore(new LoginPage { Title = "Login Page" }, this);
				await Navigation.PopAsync();
			}
			else
			{
				// The account and the stored login state are left as they were, and the server's
				// text is shown as the message.
				await DisplayAlert("Delete Account", s, "Ok");
			}
		}
	}
	#endregion
}
