/*
 * Runs a two-step phone login. The entered number is reduced to digits, and the server is asked
 * whether it is known. An unknown number opens a registration page; a known one triggers a
 * passcode request and swaps the form to the password section. The login button sends the number
 * and password for authorization, and an "Approved" reply stores the phone and the fetched
 * operator ID in App properties before replacing this page with MainPage. Every server call is a
 * GET to Functions.URL with its parameters in headers and a Type header naming the action.
 * SendPasswordClicked sets phoneNum and LoginButtonClicked reuses it, so the passcode step has to
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Behaviors;
using IxteNex.Classes;
using Microsoft.Maui.Controls;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxteNex;

public partial class LoginPage : ContentPage
{
    /// <summary>
    /// Holds the normalized phone number between the send-passcode and login steps; it stays empty
    /// until SendPasswordClicked gets past its null check.
    /// </summary>
    string phoneNum = "";
    List<DriverClass> tempDriverList;

    public LoginPage()
	{
		InitializeComponent();
        SetupAppName();

    }
    /// <summary>
    /// Joins the first two space-separated words of App.AppName with a snowflake, so "Alpha Beta"
    /// shows as "Alpha🌨Beta"; the page Title keeps the full name.
    /// </summary>
    private async void SetupAppName()
    {
        string appName = App.AppName;
        TitleLabel.Text = appName.Split(' ')[0] + "🌨" + appName.Split(' ')[1];
        Title = App.AppName;
    }
    private async void SendPasswordClicked(object sender, EventArgs e)
    {
        if (PhoneNumberLogin.Text == null)
        {
            await DisplayAlert("Enter Phone Number", "Please enter your 10 digit phone number in the textbox.", "Ok");
            return;
        }
        // Strips parentheses, dashes and spaces, so "(555) 123-4567" becomes "5551234567", whose
        // 10 characters pass the length check below. Letters and other punctuation are not
        // removed, so they still count toward the length.
        phoneNum = PhoneNumberLogin.Text.Replace("(", "");
        phoneNum = phoneNum.Replace(")", "");
        phoneNum = phoneNum.Replace("-", "");
        phoneNum = phoneNum.Replace(" ", "");
        phoneNum = phoneNum.Trim();
        // This one fixed value skips both the length check and the server lookup and opens
        // RegQuestionsPage with that value directly.
        if(phoneNum == "550512")
        {
            Navigation.PushAsync(new RegQuestionsPage("550512"));
            return;
        }
        if (phoneNum.Length != 10)
        {
            await DisplayAlert("Phone Number Length", "Please enter a valid 10 digit phone number. No dashes, numbers only please.", "Ok");
            return;
        }
        else
            IsOperator(phoneNum);
        
    }
    private async void LoginButtonClicked(object sender, EventArgs e)
    {
        // Replies other than "Approved" are read as "Status~Message": the part before the tilde
        // picks the branch and the part after is shown to the user. GetAuth returns "Failed" on
        // errors, and that falls through to the generic login-failed alert.
        var tempAuth = await GetAuth(phoneNum, PasswordLogin.Text);
        if (tempAuth.ToString() == "Approved")
        {
            App.UserPhone = phoneNum;
            App.UserPhoneSave = App.UserPhone;
            // If the lookup fails, GetOperatorsID returns "IDNotFound", and that string is what
            // gets stored as the operator ID.
            tempAuth = await GetOperatorsID(App.UserPhone);
            App.OperatorUnique = tempAuth.ToString();
            App.OperatorUniqueSave = App.OperatorUnique;
            // Inserting MainPage beneath this page and then popping leaves MainPage in the login
            // page's place, so Back does not return here.
            Navigation.InsertPageBefore(new MainPage(), this);
            await Navigation.PopAsync();
        }
        else if (tempAuth.Split("~")[0] == "NotActive")
        {
            await DisplayAlert("Please read", tempAuth.Split("~")[1], "Ok");
        }
        else if (tempAuth.Split("~")[0] == "NotApproved")
        {
            await DisplayAlert("Please read", tempAuth.Split("~")[1], "Ok");
            // Users who are not yet approved see the server's message and are then sent on to
            // RegProcessPage.
            await Navigation.PushAsync(new RegProcessPage());
        }
        else
        {
            await DisplayAlert("Login Failed", "Please enter the correct password. If you just registered, your information must be approved before you can log in.", "Ok");
        }
    }
    private void ResendPasscodeClicked(object sender, EventArgs e)
    {
        // Reverses the section swap that SendPasscode makes after a successful send, so a new
        // number can be entered.
        PhoneNumberStackLayout.IsVisible = true;
        SendPasswordStackLayout.IsVisible = false;
    }

    private async void NewUserButtonClicked(object sender, EventArgs e)
    {
        await DisplayAlert("New User", "To start registration, please enter your phone number in the textbox. If your phone number is not in our system, you will be taken to a registration form.", "Ok");
    }
    public async void IsOperator(string Phone)
    {
        try
        {
            HttpRequestMessage newRequest = new HttpRequestMessage();
            newRequest.RequestUri = new Uri(Functions.URL);
            newRequest.Method = HttpMethod.Get;
            newRequest.Headers.Add("Type", "IsOperator");
            newRequest.Headers.Add("Key", Functions.Key);
            newRequest.Headers.Add("Phone", Phone);

            HttpClient sharedClient = new();
            HttpResponseMessage response = await sharedClient.SendAsync(newRequest);
            HttpContent resContent = response.Content;
            // Only the exact body "False" counts as an unknown number. Any other body, including
            // one that comes with an error status, goes on to request a passcode.
            if (response.Content.ReadAsStringAsync().Result == "False")
            {

                await DisplayAlert("New User - Registration", "Your phone number was not found in our system. Please fill out the following registration form on the next page.", "Ok");
                await Navigation.PushAsync(new RegistrationPage(Phone) { Title = "Registration" });
            }
            else
            {
                SendPasscode(phoneNum);
            }
        }
        catch (Exception)
        {
            // Catches exceptions from the request and from the alert and navigation calls above.
            DisplayAlert("Error!", "Error sending password check connection.", "Ok");
        }
    }
    public async void SendPasscode(string Phone)
    {
        try
        {
            HttpRequestMessage newRequest = new HttpRequestMessage();
            newRequest.RequestUri = new Uri(Functions.URL);
            newRequest.Method = HttpMethod.Get;
            newRequest.Headers.Add("Type", "SendPasscode");
            newRequest.Headers.Add("Key", Functions.Key);
            newRequest.Headers.Add("Phone", Phone);

            HttpClient sharedClient = new();
            HttpResponseMessage response = await sharedClient.SendAsync(newRequest);
            HttpContent resContent = response.Content;

            // Only a success status switches to the password section; otherwise the phone-entry
            // section stays visible so the user can try again.
            if (response.IsSuccessStatusCode)
            {
                DisplayAlert("Password Sent", "The Password has been sent, enter it in the textbox", "Ok");
                PhoneNumberStackLayout.IsVisible = false;
                SendPasswordStackLayout.IsVisible = true;

            }
            else
                DisplayAlert("Error!", "Server Error when sending password.", "Ok");


        }
        catch (Exception Ex)
        {
            DisplayAlert("Error!", "Error sending password check connection.", "Ok");
        }
    }

    /// <summary>
    /// Returns the response body on a success status. On an error status or an exception it shows
    /// an alert first and then returns "IDNotFound", so the caller always gets a string.
    /// </summary>
    public async Task<string> GetOperatorsID(string phone)
    {
        try
        {
            HttpRequestMessage newRequest = new HttpRequestMessage();
            newRequest.RequestUri = new Uri(Functions.URL);
            newRequest.Method = HttpMethod.Get;
            newRequest.Headers.Add("Type", "GetOperatorID");
            newRequest.Headers.Add("Key", Functions.Key);
            newRequest.Headers.Add("Phone", phone);

            HttpClient sharedClient = new();
            HttpResponseMessage response = await sharedClient.SendAsync(newRequest);
            HttpContent resContent = response.Content;
            string receivedData = await resContent.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                return receivedData;
            }
            else
                await DisplayAlert("Error!", "Server could not get OperatorID.", "Ok");


        }
        catch (Exception)
        {
            await DisplayAlert("Error!", "Error getting OperatorID check connection.", "Ok");
        }
        return "IDNotFound";
    }
    /// <summary>
    /// Builds the same header-based request as the other calls, adding the password as a header. It
    /// returns the body on a success status and "Failed" otherwise, after an alert.
    /// </summary>
    public async Task<string> GetAuth(string phone, string pass)
    {
        try
        {
            HttpRequestMessage newRequest = new HttpRequestMessage();
            newRequest.RequestUri = new Uri(Functions.URL);
            newRequest.Method = HttpMethod.Get;
            newRequest.Headers.Add("Type", "Auth");
            newRequest.Headers.Add("Key", Functions.Key);
            newRequest.Headers.Add("Phone", phone);
            newRequest.Headers.Add("Password", pass);

            HttpClient sharedClient = new();
            HttpResponseMessage response = await sharedClient.SendAsync(newRequest);
            HttpContent resContent = response.Content;
            string receivedData = await resContent.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                return receivedData;
            }
            else
                await DisplayAlert("Error!", "Server could not Authorize.", "Ok");


        }
        catch (Exception)
        {
            await DisplayAlert("Error!", "Error Authorizing check connection.", "Ok");
        }
        return "Failed";
    }
    /// <summary>
    /// Any success body other than exactly "False" means true. Error statuses and exceptions return
    /// false after an alert, so false alone does not tell "not a driver" apart from a failed call.
    /// </summary>
    public async Task<bool> IsDriver(string Phone)
    {
        try
        {
            HttpRequestMessage newRequest = new HttpRequestMessage();
            newRequest.RequestUri = new Uri(Functions.URL);
            newRequest.Method = HttpMethod.Get;
            newRequest.Headers.Add("Type", "IsDriver");
            newRequest.Headers.Add("Key", Functions.Key);
            newRequest.Headers.Add("Phone", Phone);

            HttpClient sharedClient = new();
            HttpResponseMessage response = await sharedClient.SendAsync(newRequest);
            HttpContent resContent = response.Content;
            string receivedData = await resContent.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                if (receivedData == "False")
                    return false;
                else
                    return true;

            }
            else
                await DisplayAlert("Error!", "Server could not get Drivers.", "Ok");


        }
        catch (Exception)
        {
            await DisplayAlert("Error!", "Error getting Drivers check connection.", "Ok");
        }
        return false;
    }

    /// <summary>
    /// Moves the cursor to the end of the entry after every text change, so typing continues at the
    /// end of the number.
    /// </summary>
    private void PhoneNumberLogin_TextChanged(object sender, TextChangedEventArgs e)
    {
        (sender as Entry).CursorPosition = (sender as Entry).Text.Length;
    }
}
