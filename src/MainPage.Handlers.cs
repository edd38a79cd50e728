/*
 * Drives the main page: menu buttons push other pages, startup checks ask the server about the app
 * version and badge renewal, and a scheduling flow walks the operator through panels by toggling
 * which StackLayout is visible. Server calls are HTTP requests whose Type header picks the action
 * and whose plain-text reply is a keyword, Ok, or a title~message pair shown in an alert. Shift
 * requests poll the server every 30 seconds until it answers Ok and share the findSchCts token
 * with the exit button, which cancels the wait. Panels are switched by the Show methods, each of
 * which hides every other panel so only one is visible.
 */
using IxteNex.Classes;
using System.Linq.Expressions;

namespace IxteNex;

public partial class MainPage : ContentPage
{
    // scheduling
    #region scheduling
    private void ShowSchedulingNewShift()
    {
        // Both reasons are cleared so that a choice made for an earlier declined shift is not sent
        // again by SendDenyButton_Clicked.
        CannotHoursRB.IsChecked = false;
        CannotRunRB.IsChecked = false;
        SchedulingNewShiftStackLayout.IsVisible = true;
        OriginalStackLayout.IsVisible = false;
        SchedulingFoundStackLayout.IsVisible = false;
        SchedulingWaitingStackLayout.IsVisible = false;
        SchedulingShiftTypeStackLayout.IsVisible = false;
        SchedulingCancelStackLayout.IsVisible = false;
        SchedulingStartStackLayout.IsVisible = false;
        SchedulingCountdownStackLayout.IsVisible = false;
        SchedulingAcceptedLayout.IsVisible = false;

        SetTitle(1);
    }

    /// <summary>
    /// Shows how long until the operator's first scheduled equipment slot, then switches to the
    /// accepted panel; the panel swap happens only after the server call returns, and callers do
    /// not wait for it because the method is async void.
    /// </summary>
    private async void ShowSchedulingAccepted()
    {
        List<EquipmentClass> sch = await EquipmentClass.GetUserEquipmentSchedule(App.OperatorUnique);
        // With no schedule entries the label keeps whatever text it already had.
        if(sch.Count != 0)
        {
            // Only the first entry is used. Example: AvailableTime 1 day, 3 hours and 20 minutes
            // ahead gives Days 1 and the text "1 day 3 hours and 20 mins"; Days holds only whole
            // days, so 26 hours shows as 1 day 2 hours.
            TimeSpan ts = sch[0].AvailableTime - DateTime.Now.ToLocalTime();
            if (ts.Days == 0)
            {
                AcceptedShiftTitleLabel.Text = $"{ts.Hours} hours and {ts.Minutes} mins";
            }
            else if (ts.Days == 1)
            {
                AcceptedShiftTitleLabel.Text = $"{ts.Days} day {ts.Hours} hours and {ts.Minutes} mins";
            }
            else if (ts.Days > 1)
            {
                AcceptedShiftTitleLabel.Text = $"{ts.Days} days {ts.Hours} hours and {ts.Minutes} mins";
            }
        }
        

        SchedulingAcceptedLayout.IsVisible = true;
        SchedulingNewShiftStackLayout.IsVisible = false;
        OriginalStackLayout.IsVisible = false;
        SchedulingFoundStackLayout.IsVisible = false;
        SchedulingWaitingStackLayout.IsVisible = false;
        SchedulingShiftTypeStackLayout.IsVisible = false;
        SchedulingCancelStackLayout.IsVisible = false;
        SchedulingStartStackLayout.IsVisible = false;
        SchedulingCountdownStackLayout.IsVisible = false;

        SetTitle(1);

    }

    /// <summary>
    /// 0 gives the plain app name and 1 appends " - Scheduling"; any other value leaves the title
    /// as it is.
    /// </summary>
    private void SetTitle(int titleType)
    {
        if (titleType == 0)
        {
            this.Title = App.AppName;
        }
        else if (titleType == 1)
        {
            this.Title = App.AppName + " - Scheduling";
        }
    }

    /// <summary>
    /// Both buttons sit in the same grid row, so the server's clocked-out answer makes exactly one
    /// of them visible.
    /// </summary>
    public async void SetClockInOutButtons()
    {
        bool clockedOut = await OperatorClass.IsClockedOut();
        if (clockedOut == true)
        {
            ClockInButton.IsVisible = true;
            ClockOutButton.IsVisible = false;
        }
        else if (clockedOut == false)
        {
            ClockInButton.IsVisible = false;
            ClockOutButton.IsVisible = true;
        }
    }
    #endregion
    /// <summary>
    /// Acts on the keyword the server returns for this app version and phone. Branches that replace
    /// the main page insert the new page beneath this one and then pop, so Back cannot return here;
    /// branches that only prompt push on top instead.
    /// </summary>
    public async void CheckCurrentVersion()
    {

        string version = await CurrentVersion(App.UserVersion);

        try
        {
            if (version == "NeedsUpdate")
            {
                Navigation.InsertPageBefore(new UpdateVersionPage() { Title = "Version Out of Date" }, this);
                await Navigation.PopAsync();
            }
            else if (version == "Current")
            {
            }
            else if (version == "UpdateProfilePic")
            {
                await DisplayAlert("Update Profile Picture", "For this new update, we are requiring a new profile picture from all operators. You will now be directed to a page to update your profile picture. Please take a clear picture of your face from the shoulders up on the next page.", "Ok");
                await Navigation.PushAsync(new UpdateDriverPhotoIDPage() { Title = "Update Profile Picture" });
            }
            else if (version == "StartMatrix")
            {
                await DisplayAlert("Update Equipment Matrix", "Your equipment matrix has no equipment selected. You will not be scheduled until you have completed it. You will now be redirected to your equiment matrix.", "Ok");
                await Navigation.PushAsync(new EquipmentMatrix());
            }
            else if(version == "UpdateW2")
            {
                await Navigation.PushAsync(new W2or1099Page());
            }
            else if (version == "temp")
            {
                // The saved phone, operator id, login flag and foreman password are all cleared
                // before the login page replaces this one.
                App.RemoveUserPhone();
                App.RemoveOperatorUniqueSave();

                App.IsUserLoggedInSave = false;
                App.RemoveForemanAccessPassword();
                Navigation.InsertPageBefore(new LoginPage() { Title = "Login Page" }, this);
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Error", "Error Checking Version. Please update to the latest version", "Ok");
            }
        }
        catch(Exception v)
        {
            await DisplayAlert("Exception Caught", "Exception caught, Error Checking Version. Please update to the latest version", "Ok");
        }
    }
    private async void RefreshPage()
    {
        // After the push, the page two below the top of the stack is this instance; removing it
        // swaps in a fresh MainPage without changing the stack depth.
        await Navigation.PushAsync(new MainPage() { Title = App.AppName });
        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
    }

    #region Button Clicked Methods
    private void ClockInButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new ClockInPage() { Title = "Request Clock In" });
    }

    private void ClockOutButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new ClockOutPage() { Title = "Request Clock Out" });
    }
    
    private void NewSchedulingButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new OperatorSchedulingPage1());
    }

    private void LeaveTimeButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new LeaveTimePage() { Title = "Request Time to Leave" });
    }

    private void PreferredEquipmentButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new PreferredEquipmentPage() { Title = "Equipment Status" });
    }

    private void BadgingInfoButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new BadgeInfoPage() { Title = "Badging Information" });
    }

    private void AccessControlButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new AccessControlPage() { Title = "Access Control" });
    }

    private void HelpButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new HelpPage() { Title = "Help" });
    }

    private void ProfileButtonClicked(object sender, EventArgs e)
    {
        this.Navigation.PushAsync(new ProfilePage() { Title = "My Profile" });
    }

    private async void ForemanAccessButtonClicked(object sender, EventArgs e)
    {
        // The password is fetched from the server on every click, so a changed password no longer
        // matches the cached App.ForemanAccessPassword and forces the prompt again.
        String foremanPassword = await OperatorClass.GetForemanPassword(App.OperatorUnique);

        if (App.ForemanAccessPassword == foremanPassword)
        {
            await Navigation.PushAsync(new ForemanAccessPage() { Title = "Foreman Access" });
        }
        else
        {
            string result = await DisplayPromptAsync("Enter Foreman Password", "Enter the foreman password to access this page.", "Submit", "Cancel", "Enter Foreman Password");

            // A null result means the user pressed Cancel, and nothing further happens.
            if (result != null)
            {
                if (foremanPassword == result)
                {
                    // Stored both in the saved setting and in memory, so later clicks skip the
                    // prompt for as long as the server value stays the same.
                    App.ForemanAccessPasswordSave = foremanPassword;
                    App.ForemanAccessPassword = foremanPassword;

                    await Navigation.PushAsync(new ForemanAccessPage() { Title = "Foreman Access" });
                }
                else
                {

                    await DisplayAlert("Wrong Password", "Please enter the correct password", "Ok");

                }
            }
        }
    }

    private async void CallPageButtonClicked(object sender, EventArgs e)
    {
        await this.Navigation.PushAsync(new CallPage());
    
    }
    private async void TrainingButtonClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new TrainingMenuPage());
    }

    private async void BusPassButtonClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new BusPassPage());
    }

    private void RefreshButtonClicked(object sender, EventArgs e)
    {
    }
    #endregion
    /// <summary>
    /// Sends a GET whose Type header selects the version check, with the app version and the saved
    /// phone as headers. It returns the body only for a success status, and any exception during
    /// sending or reading is swallowed.
    /// </summary>
    private async Task<String> CurrentVersion(String userVersion)
    {
        try
        {
            // Accepted Types: AppVersionAuth
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            // add headers here
            request.Headers.Add("Type", "AppVersionAuth");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("AppVersion", userVersion);
            request.Headers.Add("Phone", App.UserPhone);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);

            HttpContent content = response.Content;

            String responseString = await content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                return responseString;
            }
        }
        catch (ArgumentOutOfRangeException v)
        {

        }
        catch (Exception v)
        {
            v.ToString();
        }

        // A failed check is no answer; the caller shows it as an error checking the version.
        return "";

    }

    /// <summary>
    /// Shows a reminder when the server's renewal month equals the current month. The comparison is
    /// on text, so the reply must be the month number without a leading zero: in March only "3"
    /// matches, not "03".
    /// </summary>
    private async void CheckRenewalMonth()
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Functions.URL);
        request.Method = HttpMethod.Get;
        // add headers here
        request.Headers.Add("Type", "GetBadgeRenewalMonth");
        request.Headers.Add("Key", Functions.Key);
        request.Headers.Add("ID", App.OperatorUnique);

        HttpClient client = new HttpClient();
        // Unreachable: the empty reply gives no reminder this time.
        HttpResponseMessage response = await Functions.Send(client, request);

        String responseString = await response.Content.ReadAsStringAsync();

        if (responseString == DateTime.Now.Month.ToString())
        {
            await DisplayAlert("Badge Renewal", "Your badge must be renewed this month! ", "Ok");
        }
    }

    // Scheduling button click start

    private async void YesButton_Clicked(object sender, EventArgs e)
    {
        this.ShowSchedulingShiftType();
    }

    private void NoButton_Clicked(object sender, EventArgs e)
    {
        this.ShowSchedulingNo();
    }

    private void SingleShift_Clicked(object sender, EventArgs e)
    {
        // The requested hours are kept in requestedShiftLength, 8 here and 16 for a double.
        requestedShiftLength = 8;
        this.ShowSchedulingWaiting();
    }

    private void DoubleShift_Clicked(object sender, EventArgs e)
    {
        requestedShiftLength = 16;
        this.ShowSchedulingWaiting();
    }

    /// <summary>
    /// Keeps asking the server to reserve a shift of the given length until it answers Ok, then
    /// shows the found panel. Example: two error replies followed by Ok show the panel about 60
    /// seconds after the first call.
    /// </summary>
    private async void RequestShift(int length)
    {
        // Each request gets a new source, and ExitSchedulingButton_Clicked cancels whichever
        // source this field holds, so starting another request replaces the one the exit button
        // can stop.
        findSchCts = new CancellationTokenSource();
        // Returns either Ok or error code
        String response = await ScheduleClass.ReserveShift(length, App.OperatorUnique);

        if (response != "Ok")
        {
            while (response != "Ok")
            {
                // Catches a cancel that arrived while ReserveShift was being awaited, since that
                // call takes no token.
                if (findSchCts.Token.IsCancellationRequested)
                {
                    Console.WriteLine("Task was cancelled");
                    return;
                }
                // A cancel during the 30-second delay makes Task.Delay throw, and the catch takes
                // that as the exit path and disposes the source; an exception thrown by
                // ReserveShift also ends the loop here.
                try
                {
                    // offset to check for
                    await Task.Delay(30000, findSchCts.Token);
                    response = await ScheduleClass.ReserveShift(length, App.OperatorUnique);
                }
                catch
                {
                    Console.WriteLine("Task was succesfully cancelled");
                    findSchCts.Dispose();
                    return;
                }
            }
        }

        this.ShowSchedulingFound();
    }

    /// <summary>
    /// Runs the same polling loop as RequestShift but sends the decline reason ("hours" or
    /// "machine") and ends on the waiting panel instead of the found panel.
    /// </summary>
    private async void RequestNewShift(string reason)
    {
        findSchCts = new CancellationTokenSource();
        // Returns either Ok or error code
        String response = await ScheduleClass.ReserveNewShift(reason, App.OperatorUnique);

        if (response != "Ok")
        {
            while (response != "Ok")
            {
                if (findSchCts.Token.IsCancellationRequested)
                {
                    Console.WriteLine("Task was cancelled");
                    return;
                }
                try
                {
                    // offset to check for
                    await Task.Delay(30000, findSchCts.Token);
                    response = await ScheduleClass.ReserveNewShift(reason, App.OperatorUnique);
                }
                catch
                {
                    Console.WriteLine("Task was succesfully cancelled");
                    findSchCts.Dispose();
                    return;
                }
            }
        }

        this.ShowSchedulingWaiting();
    }

    // Scheduling button clicks END

    private void CantMakeIt_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // Runs for both checking and unchecking, since e.Value is not read; OtherEntry visibility
        // comes from OtherRB itself, so it is right whichever button raised the event.
        RadioButton rb = (RadioButton)sender;

        if (rb.Content != null)
        {
            // The button's label text becomes the reason sent to the server.
            this.cannotMakeItReason = rb.Content.ToString();

            if (this.OtherRB.IsChecked == true)
            {
                this.OtherEntry.IsVisible = true;
            }
            else
            {
                this.OtherEntry.IsVisible = false;
            }
        }
    }

    /// <summary>
    /// Checks the chosen reason, sends it, and on an Ok reply shows the server's message and
    /// returns to the main menu. The activity indicator is hidden on every exit path, including the
    /// early return when the Other text is empty.
    /// </summary>
    private async void SendReasonButton_Clicked(object sender, EventArgs e)
    {
        this.SendReasonActInd.IsVisible = true;
        this.SendReasonActInd.IsRunning = true;

        if(this.cannotMakeItReason != "")
        {
            string tempReason = "";
            
            if (this.OtherRB.IsChecked)
            {
                
                if(this.OtherEntry.Text == null || this.OtherEntry.Text == "")
                {
                    
                    await DisplayAlert("Other Reason", "Please let us know the reason you can't make it in the textbox", "Ok");
                    this.SendReasonActInd.IsVisible = false;
                    this.SendReasonActInd.IsRunning = false;
                    return;
                }
                else
                {
                    // Example: typing "car broke down" sends "Other - car broke down".
                    tempReason = "Other - " + this.OtherEntry.Text;
                }

            }
            else
            {
                tempReason = this.cannotMakeItReason;
            }

            // Unsent, the empty reply is handled as any reply other than Ok.
            String s = await SendSchedulingReason(tempReason, App.OperatorUnique);

            // The reply is a pair split on '~': "Ok~Thanks" shows "Thanks" under the title
            // Feedback Sent, while any other first part leaves this panel open with no alert.
            String[] split = s.Split('~');

            if (split[0] == "Ok")
            {
                await DisplayAlert("Feedback Sent", split[1], "Ok");
                this.ShowOriginal();
            }
        }
        else
        {
            await DisplayAlert("Select Reason", "Please select the reason you can't make it to this event.", "Ok");
        }

        this.SendReasonActInd.IsVisible = false;
        this.SendReasonActInd.IsRunning = false;
    }

    /// <summary>
    /// POSTs the reason and operator id as headers with no body and returns the raw reply text
    /// whatever the status code.
    /// </summary>
    private async Task<String> SendSchedulingReason(String reason, String operatorID)
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Functions.URL);
        request.Method = HttpMethod.Post;
        // add headers here
        request.Headers.Add("Type", "SendSchedulingReason");
        request.Headers.Add("Key", Functions.Key);

        request.Headers.Add("operatorID", operatorID);
        request.Headers.Add("reason", reason);

        HttpClient client = new HttpClient();
        HttpResponseMessage response = await Functions.Send(client, request);

        String responseString = await response.Content.ReadAsStringAsync();

        return responseString;
    }

    private void ExitSchedulingButton_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Stops a running RequestShift or RequestNewShift loop; the catch covers a source that
            // was already disposed or never created.
            this.findSchCts.Cancel(true);
        }
        catch
        {
            ;
        }

        this.ShowOriginal();
    }

    /// <summary>
    /// An Ok reply shows the accepted panel; any other reply is read as title~message and shown as
    /// an alert.
    /// </summary>
    private async void AcceptShiftButton_Clicked(object sender, EventArgs e)
    {
        String s = await ScheduleClass.SetSchedulePoolAccepted(App.OperatorUnique);

        if(s == "Ok")
        {
            this.ShowSchedulingAccepted();
        }
        else
        {
            await DisplayAlert(s.Split('~')[0], s.Split('~')[1], "Ok");
        }
    }

    /// <summary>
    /// Declining leads to the panel that asks why, and SendDenyButton_Clicked sends that answer
    /// through RequestNewShift.
    /// </summary>
    private async void DenyShiftButton_Clicked(object sender, EventArgs e)
    {
        String s = await ScheduleClass.OperatorDeniedPool(App.OperatorUnique);

        if (s == "Ok")
        {
            this.ShowSchedulingNewShift();
        }
        else
        {
            await DisplayAlert(s.Split('~')[0], s.Split('~')[1], "Ok");
        }
    }

    private void CannotRunRB_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {

    }

    private void CannotHoursRB_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {

    }

    /// <summary>
    /// Leaves the accepted panel and returns to the main menu.
    /// </summary>
    private void ShiftConfirmedButton_Clicked(object sender, EventArgs e)
    {
        this.ShowOriginal();
    }

    private async void SendDenyButton_Clicked(object sender, EventArgs e)
    {
        // The two reasons map to the codes "hours" and "machine"; with neither checked, only the
        // alert is shown and nothing is sent.
        if(CannotHoursRB.IsChecked)
        {
            this.RequestNewShift("hours");
        }
        else if (CannotRunRB.IsChecked)
        {
            this.RequestNewShift("machine");
        }
        else
        {
            await this.DisplayAlert("Alert", "Please select an option why that last shift did not work", "Ok");
        }
    }
}
