/*
 * Runs the operator's scheduling hub. Setup makes a chain of server checks (the operator's status,
 * the overall equipment schedule, enrollment, then the operator's own slots) and shows the outcome
 * in StatusLabel, returning early on most failures. It calls AllowScheduleButtons to decide which
 * scheduling buttons to unlock only after all those checks, so an early return leaves Add, Simple
 * and Generate disabled and gray. The click handlers push related pages onto the navigation stack,
 * and Refresh re-runs Setup from its reset state.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using IxteNex.Classes;
using Newtonsoft.Json.Linq;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using System.IO.Compression;
using Newtonsoft.Json;
using System.Web;
using CommunityToolkit.Mvvm.Input;

namespace IxteNex;

public partial class OperatorSchedulingPage1 : ContentPage
{
    public OperatorSchedulingPage1()
    {
        InitializeComponent();
        // Setup is async void and is not awaited, so the constructor returns at once and the label
        // and buttons change as each server call completes.
        Setup();
    }
    public async void Setup()
    {
        CurrentScheduleButton.IsEnabled = true;

        // These buttons are locked at the start of every run, so a Refresh that stops early cannot
        // leave them enabled from an earlier run.
        AddScheduleButton.IsEnabled = false;
        SimplecheduleButton.IsEnabled = false;
        GeneratecheduleButton.IsEnabled = false;

        AddScheduleButton.TextColor = Colors.Gray;
        SimplecheduleButton.TextColor = Colors.Gray;
        GeneratecheduleButton.TextColor = Colors.Gray;


        StatusLabel.Text = "Checking Status...";

        //Check operator ID
        string result = await OperatorClass.CheckUserIDSchStatus(App.OperatorUnique);

        if (result != "Ok")
        {
            StatusLabel.TextColor = Colors.Red;
            StatusLabel.Text = result;
            return;
        }

        List<EquipmentClass> theEvents = await EquipmentClass.GetCompleteEquipmentSchedule();

        if (theEvents == null || theEvents.Count == 0)
        {
            StatusLabel.TextColor = Colors.Blue;
            StatusLabel.Text = "No Events!";
            return;
        }

        // After the ascending sort, Last() is the latest slot across all equipment, and the page
        // continues only while that slot is not yet past.
        theEvents = (theEvents.OrderBy(x => x.AvailableTime)).ToList();

        DateTime theFinal = theEvents.Last().AvailableTime;

        if (DateTime.Now.ToLocalTime() > theFinal)
        {
            StatusLabel.TextColor = Colors.Blue;
            StatusLabel.Text = "No Upcoming Events!";
            return;
        }

        List<EquipmentClass> pEvents = await EquipmentClass.GetPreferredOperatorInfo(App.OperatorUnique);

        // Enrollment is checked only when the operator has no preferred-operator entries. With
        // entries, the page continues even when enrollment is closed. Any reply other than "true",
        // ignoring case, stops here.
        if (pEvents == null || pEvents.Count == 0)
        {
            string enrollment = await EquipmentClass.IsEnrollmentOpen();

            if(enrollment.ToLower() != "true") 
            {
                StatusLabel.TextColor = Colors.Blue;
                StatusLabel.Text = "Open Enrollment Closed!";
                return;
            }
        }

        List<EquipmentClass> userEvents = await EquipmentClass.GetUserEquipmentSchedule(App.OperatorUnique);

        if (userEvents == null || userEvents.Count == 0)
        {
            StatusLabel.TextColor = Colors.Blue;
            // There is no return here, so the scheduling buttons can still be unlocked for an
            // operator with no slots.
            StatusLabel.Text = "Event Open, Not On Schedule";


        }
        else
        {
            // The slots are used in the order the server returns them, so Last() and ElementAt(0)
            // are taken as the last and first slot.
            DateTime last = userEvents.Last().AvailableTime;

            // When the last slot is past, this text stays; the shift check below leaves it.
            if (DateTime.Now.ToLocalTime() > last)
            {
                StatusLabel.TextColor = Colors.Blue;
                StatusLabel.Text = "No Schedule";
                
            }

            // The seed date only gives the first slot something to compare against, so the first
            // slot normally opens a run of 1.
            DateTime lastDT = Convert.ToDateTime("1/1/2000");
            int days = 1;

            foreach (EquipmentClass ev in userEvents)
            {

                // For slots at 8, 9 and 10 o'clock, days goes 1, 2, 3. A following slot counts
                // only if it is exactly one hour after the previous one.
                if (ev.AvailableTime == lastDT.AddHours(1))
                {
                    days += 1;
                }
                // A gap starts a new run, unless an earlier run was already over 16 hours.
                else if (days <= 16)
                {
                    days = 1;
                }

                lastDT = ev.AvailableTime;

            }

            // The number counts one run of back-to-back hourly slots at a time (held once a run
            // passes 16), so two separate 9-hour shifts do not add up.
            if (days > 16 && DateTime.Now.ToLocalTime() <= last)
            {
                StatusLabel.TextColor = Colors.Red;
                StatusLabel.Text = "Alert! Shift longer than 16 hours!";
                
            }
            else if (DateTime.Now.ToLocalTime() <= last)
            {
                DateTime first = userEvents.ElementAt(0).AvailableTime;

                StatusLabel.TextColor = Colors.Green;
                // The "htt" format prints the hour without minutes, followed by the AM/PM
                // designator, for example 9AM.
                StatusLabel.Text = "See you " + userEvents.ElementAt(0).AvailableTime.ToString("M/d/yyyy") + " @ " + userEvents.ElementAt(0).AvailableTime.ToString("htt") + "!";


            }

        }

        CurrentScheduleButton.IsEnabled = true;


        var enableSch = await OperatorSchedulingPage1.AllowScheduleButtons();
        // The reply holds fields separated by "~". The first field controls Add and Simple, and
        // the second controls Generate. "Ok~Ok" unlocks all three buttons, while "Ok" alone
        // unlocks only the first two.
        var splitSch = enableSch.Split(new string[] { "~" }, StringSplitOptions.None);

        if (splitSch[0] == "Ok")
        {
            AddScheduleButton.IsEnabled = true;
            SimplecheduleButton.IsEnabled = true;

            AddScheduleButton.TextColor = Colors.White;
            SimplecheduleButton.TextColor = Colors.White;
        }

        // The length check keeps a one-field reply from throwing an index error.
        if (splitSch.Length > 1 && splitSch[1] == "Ok")
        {
            GeneratecheduleButton.IsEnabled = true;

            GeneratecheduleButton.TextColor = Colors.White;
        }


    }
    private void CurrentScheduleButtonClicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new OperatorShowSchedulePage());
    }
    private void RefreshButtonClicked(object sender, EventArgs e)
    {
        Setup();
    }

    private void NewSchedulingButtonClicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new OperatorSchedulingPage2("normal"));
    }
    private void SimpleSchedulingButtonClicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new OperatorSchedulingPage2("simple"));
    }

    private void GeneratecheduleButtonClicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new GenerateSchPage());
    }

    private void MyScheduleButtonClicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new MySchedulePage() { Title = "My Availability" });
    }

    private void TimeBucketsButtonClicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new TimeBucketsPage() { Title = "Time Buckets" });
    }

    /// <summary>
    /// On platforms other than iOS and Android, the button does nothing.
    /// </summary>
    private async void ClockInDirectionsButtonClicked(object sender, EventArgs e)
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            await Launcher.OpenAsync("https://maps.apple.com/?q=45.000000,-90.000000");
        }
        else if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            await Launcher.OpenAsync("https://maps.google.com/?q=45.000000,-90.000000");
        }
    }

    /// <summary>
    /// Sends a GET to Functions.URL with the request type and key in headers. It returns the body
    /// without checking the status code, so error text simply fails to match "Ok" in Setup.
    /// </summary>
    public static async Task<string> AllowScheduleButtons()
    {

        var request = new HttpRequestMessage();
        request.RequestUri = new Uri(Functions.URL);
        request.Method = HttpMethod.Get;

        request.Headers.Add("Type", "AllowScheduleButtons");
        request.Headers.Add("Key", Functions.Key);

        // A new HttpClient is created on each call and is not disposed here.
        HttpClient client = new HttpClient();

        HttpResponseMessage response = await client.SendAsync(request);

        return await response.Content.ReadAsStringAsync();
    }

    
}
