/*
 * Fills the page's header labels from operator lookups, asks for always-on location permission
 * and, on Android, logs location-service messages to the console. Whenever the page appears or the
 * app resumes, CheckUserStatus fetches a status string and calls the matching Show method. Clock
 * and machine events leave the screen unchanged. Each Show method makes its own stack layout
 * visible and hides the other eight, so the last call decides what is on screen. The countdown
 * loop uses the countdownRun field to stop once a newer countdown starts or another layout
 * replaces it.
 */
using IxteNex.Classes;
using CommunityToolkit.Mvvm.Messaging;

namespace IxteNex;

public partial class MainPage : ContentPage {
    String cannotMakeItReason = "";
    /// <summary>
    /// Hours passed to RequestShift each time the waiting layout is shown; starts at 1.
    /// </summary>
    int requestedShiftLength = 1;
    CancellationTokenSource findSchCts = new CancellationTokenSource();
    /// <summary>
    /// Generation counter: each countdown takes the next value, and a loop whose value is no longer
    /// current stops.
    /// </summary>
    int countdownRun;
    public MainPage() {
        App.IsUserLoggedIn = true;
        App.IsUserLoggedInSave = true;
        InitializeComponent();
        // Resuming the app runs the same status check that OnAppearing runs.
        MessagingService.AppResumed += OnAppResumed;
        // SetupAppName has no await and finishes here, while SetupDefault runs only to its first
        // await and fills its labels later.
        SetupAppName();
        SetupDefault();
        try
        {
            // Only on Android are the three location-service messages logged, each handler moving
            // to the page dispatcher before writing. A failed registration is swallowed, so
            // construction still completes.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                WeakReferenceMessenger.Default.Register<LocationMessage>(this, (r, m) =>
                {
                    Dispatcher.Dispatch(() =>
                    {
                        System.Console.WriteLine($"{m.Latitude}, {m.Longitude}, {DateTime.Now.ToLongTimeString()}");
                    });
                });
                WeakReferenceMessenger.Default.Register<StopServiceMessage>(this, (r, m) =>
                {
                    Dispatcher.Dispatch(() =>
                    {
                        System.Console.WriteLine("Location Service has been stopped!");
                    });
                });
                WeakReferenceMessenger.Default.Register<LocationErrorMessage>(this, (r, m) =>
                {
                    Dispatcher.Dispatch(() =>
                    {
                        System.Console.WriteLine("There was an error updating location!");
                    });
                });
            }
        }
        catch (Exception) { }
        // Started last and not awaited, so the constructor does not wait for the user to answer
        // the permission alerts.
        CheckLocationBackgroundPermission();
    }
    void OnAppResumed(object sender, EventArgs e)
    {
        CheckUserStatus();
    }
    async void SetupAppName()
    {
        String appName = App.AppName;
        // App.AppName must contain a space, or indexing the second part throws. For "Ab Cd Ef" the
        // label reads "Ab🌨Cd", and any word after the second is dropped.
        TitleLabel.Text = appName.Split(' ')[0] + "🌨" + appName.Split(' ')[1];
        this.Title = appName;
    }
    async void CheckLocationBackgroundPermission()
    {
        var status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
        // The alert is shown before the system request. If the request is still not granted, the
        // same alert is shown again and nothing else happens.
        if (status != PermissionStatus.Granted)
        {
            await DisplayAlert("Location Always On", "The SnowHub App collects location data when clocked in even when the app is closed or not in use. Please allow the location permission always on to clock in.", "OK");
            if (await Permissions.RequestAsync<Permissions.LocationAlways>() != PermissionStatus.Granted)
            {
                await DisplayAlert("Location Always On", "The SnowHub App collects location data when clocked in even when the app is closed or not in use. Please allow the location permission always on to clock in.", "OK");
            }
        }
    }
    async void SetupDefault()
    {
        try
        {
            String osp = await OperatorClass.GetOSP(App.OperatorUnique);
            OPSLabel.Text = osp + "%";
            // The label appears only when the count comes back as the exact string "0".
            if (await OperatorClass.GetTrainingCount(App.OperatorUnique) == "0") { NoTrainingLabel.IsVisible = true; }
            else { NoTrainingLabel.IsVisible = false; }
            String hours = await OperatorClass.GetHours(App.OperatorUnique);
            // GetHours returns two parts joined by "~": the first is passed to GetEmpPayInfo, and
            // the second is shown as the level.
            LevelLabel.Text = hours.Split("~")[1];
            String rate = await OperatorClass.GetEmpPayInfo(hours.Split("~")[0]);
            // The pay reply is also split on "~", and only its second part is shown.
            PayRateLabel.Text = "$" + rate.Split("~")[1] + "/hr";
        }
        catch  
        { }
        // Reached whether or not the lookups above threw; a failure leaves the later labels unset.
        CheckCurrentVersion();
        VersionLabel.Text = "Version " + App.UserVersion;
    }

    async void OnScheduleCheck()
    {
        var sch = await EquipmentClass.GetUserEquipmentSchedule(App.OperatorUnique);
        if (sch != null && sch.Count > 0)
        {
            // The sentinel date keeps the first entry from counting as a continuation, so every
            // run begins with a reset to 1.
            DateTime startTime = Convert.ToDateTime("1/1/2000");
            int lengthOfShift = 1;
            foreach (var entry in sch)
            {
                // Consecutive hours are judged by list order, so entries must arrive sorted by
                // time. For example, 6AM, 7AM and 8AM give a run of 3.
                if (entry.AvailableTime == startTime.AddHours(1))
                {
                    lengthOfShift += 1;
                }
                // A gap starts a new run, unless an earlier run was already over 16 hours.
                else if (lengthOfShift <= 16)
                {
                    lengthOfShift = 1;
                }
                startTime = entry.AvailableTime;
            }

            // The label appears only if no run of back-to-back hourly entries went past 16. With
            // 17 consecutive hours the count reaches 17, never resets, and the label is left as it
            // was.
            if (lengthOfShift <= 16)
            {
                SchLabel.IsVisible = true;
                // Uses the first entry's time, formatted like "6PM".
                SchLabel.Text = "Scheduled to start: " + sch.ElementAt(0).AvailableTime.ToString("M/d/yyyy") + " @ " + sch.ElementAt(0).AvailableTime.ToString("htt");
            }
        }
    }
    protected override async void OnAppearing() 
    {
        base.OnAppearing();
        CheckUserStatus();
    }
    async void CheckUserStatus()
    {
        try
        {
            // Cancelled before every status fetch; any callback exception is swallowed.
            findSchCts.Cancel(true);
        }
        catch { }
        var uStatus = await OperatorClass.GetUserStatus(App.OperatorUnique);

        // Each scheduling status shows its layout and the exit button. A clock-in, clock-out,
        // enterMachine or exitMachine status, or one containing "missing", leaves the current
        // layout alone, and any other status falls back to the original layout.
        if (uStatus == "all") { ShowOriginal(); }
        else if (uStatus == "schstart") 
        { 
            ShowSchedulingStart(); 
            ExitSchedulingButton.IsVisible = true; 
        }
        else if (uStatus == "schNo") 
        { 
            ShowSchedulingNo();
            ExitSchedulingButton.IsVisible = true;
        }
        else if (uStatus == "schShiftType")
        {
            ShowSchedulingShiftType();
            ExitSchedulingButton.IsVisible = true;
        }
        else if (uStatus == "schWaiting")
        {
            ShowSchedulingWaiting();
            ExitSchedulingButton.IsVisible = true;
        }
        else if (uStatus == "schFound")
        {
            ShowSchedulingFound();
            ExitSchedulingButton.IsVisible = true;
        }
        else if (uStatus.Contains("schCountdown"))
        {
            // The status carries seconds after "~", so "schCountdown~90" starts a 90-second
            // countdown. A status without that part throws here.
            ShowSchedulingCountDown(Convert.ToInt32(uStatus.Split('~')[1]));
            ExitSchedulingButton.IsVisible = true;
        }
        else if (uStatus == "schNewShift")
        {
            ShowSchedulingNewShift();
            ExitSchedulingButton.IsVisible = true;
        }
        else if (uStatus == "schAccepted")
        {
            ShowSchedulingAccepted();
            ExitSchedulingButton.IsVisible = true;
        }
        else if (uStatus == "clockin" || uStatus == "clockout" || uStatus == "enterMachine" || uStatus == "exitMachine") { }
        else if (uStatus == "noEvent") { ShowOriginal(); }
        else if (uStatus.Contains("missing")) { }
        else { ShowOriginal(); }
    }
    async void ShowSchedulingStart()
    {
        SchedulingStartStackLayout.IsVisible = true;
        SchedulingCancelStackLayout.IsVisible = false;
        SchedulingShiftTypeStackLayout.IsVisible = false;
        OriginalStackLayout.IsVisible = false;
        SchedulingWaitingStackLayout.IsVisible = false;
        SchedulingFoundStackLayout.IsVisible = false;
        SchedulingCountdownStackLayout.IsVisible = false;
        SchedulingNewShiftStackLayout.IsVisible = false;
        SchedulingAcceptedLayout.IsVisible = false;

        var sch = await ScheduleClass.GetScheduleStartTime();
        DateTime startTime = sch;
        var scheduleEndTimeLocal = await ScheduleClass.GetScheduleEndTime();
        DateTime endTime = scheduleEndTimeLocal;
        // A start 3.4 hours away shows "(3 hours from now)"; a start at or before now shows that
        // the event has started.
        double hoursFromNow = (startTime - DateTime.Now.ToLocalTime()).TotalHours;
        if (hoursFromNow > 0) { TimeFromNowLabel.Text = "(" + hoursFromNow.ToString("F0") + " hours from now)"; }
        else { TimeFromNowLabel.Text = "(Event already started)"; }
        DayTimeLabel.Text = startTime.DayOfWeek.ToString() + " at " + startTime.ToString("h tt");
        // One hour is added because the end time marks the start of the last hour. A 6 PM start
        // and an 11 PM end show "6 hours".
        EventLengthLabel.Text = ((endTime - startTime).TotalHours + 1).ToString("F0") + " hours";
        SetTitle(1);
    }
    private void ShowSchedulingNo()
    {
        SchedulingCancelStackLayout.IsVisible = true;
        SchedulingStartStackLayout.IsVisible = false;
        SchedulingShiftTypeStackLayout.IsVisible = false;
        OriginalStackLayout.IsVisible = false;
        SchedulingWaitingStackLayout.IsVisible = false;
        SchedulingFoundStackLayout.IsVisible = false;
        SchedulingCountdownStackLayout.IsVisible = false;
        SchedulingNewShiftStackLayout.IsVisible = false;
        SchedulingAcceptedLayout.IsVisible = false;

        SetTitle(1);
    }
    private void ShowSchedulingShiftType()
    {
        SchedulingShiftTypeStackLayout.IsVisible = true;
        SchedulingCancelStackLayout.IsVisible = false;
        SchedulingStartStackLayout.IsVisible = false;
        OriginalStackLayout.IsVisible = false;
        SchedulingWaitingStackLayout.IsVisible = false;
        SchedulingFoundStackLayout.IsVisible = false;
        SchedulingCountdownStackLayout.IsVisible = false;
        SchedulingNewShiftStackLayout.IsVisible = false;
        SchedulingAcceptedLayout.IsVisible = false;

        SetTitle(1);
    }
    private void ShowSchedulingWaiting()
    {
        SchedulingWaitingStackLayout.IsVisible = true;
        SchedulingShiftTypeStackLayout.IsVisible = false;
        SchedulingCancelStackLayout.IsVisible = false;
        SchedulingStartStackLayout.IsVisible = false;
        OriginalStackLayout.IsVisible = false;
        SchedulingFoundStackLayout.IsVisible = false;
        SchedulingCountdownStackLayout.IsVisible = false;
        SchedulingNewShiftStackLayout.IsVisible = false;
        SchedulingAcceptedLayout.IsVisible = false;

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ShiftActivityIndicator.Color = Colors.DarkGray;
            ShiftActivityIndicator.Scale = 3;
        }
        // The shift request is sent each time this layout is shown, including every resume that
        // returns schWaiting.
        RequestShift(requestedShiftLength);
        SetTitle(1);
    }
    async void ShowSchedulingFound()
    {
        EquipmentPicture.IsVisible = false;
        ImageLabel.IsVisible = true;
        ImageLabel.Text = "Loading equipment image";
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            EquipPictureActivityIndicator.Color = Colors.DarkGray;
            EquipPictureActivityIndicator.Scale = 2;
        }

        SchedulingFoundStackLayout.IsVisible = true;
        SchedulingWaitingStackLayout.IsVisible = false;
        SchedulingShiftTypeStackLayout.IsVisible = false;
        SchedulingCancelStackLayout.IsVisible = false;
        SchedulingStartStackLayout.IsVisible = false;
        OriginalStackLayout.IsVisible = false;
        SchedulingCountdownStackLayout.IsVisible = false;
        SchedulingNewShiftStackLayout.IsVisible = false;
        SchedulingAcceptedLayout.IsVisible = false;
        EquipPictureActivityIndicator.IsVisible = true;
        EquipPictureActivityIndicator.IsRunning = true;

        // The labels and picture are updated only when the schedule has entries; with an empty
        // list only the spinner is stopped.
        List<EquipmentClass> equipmentSch = await EquipmentClass.GetUserEquipmentSchedule(App.OperatorUnique);
        if (equipmentSch.Count != 0)
        {
            TypeLabel.Text = "Type: " + equipmentSch[0].EquipmentType;
            EquipmentLabel.Text = "Equipment: " + equipmentSch[0].MakeModel;
            UnitLabel.Text = "Unit: " + equipmentSch[0].Barcode;
            ShiftDateLabel.Text = equipmentSch[0].AvailableTime.ToString("MM/dd/yy");
            // The last entry marks the start of the final hour. Entries at 6PM, 7PM and 8PM give
            // an end of 9PM and "3 HR Shift".
            DateTime endTime = equipmentSch[equipmentSch.Count - 1].AvailableTime.AddHours(1);
            TimeSpan shiftLength = endTime - equipmentSch[0].AvailableTime;
            ShiftTimesLabel.Text = equipmentSch[0].AvailableTime.ToString("htt") + " - " + endTime.ToString("htt") + "(" + shiftLength.TotalHours.ToString("F0") + " HR Shift)";
            // The picture is fetched on a thread-pool thread, and the UI updates resume after the
            // await.
            byte[] picture = await Task.Run(() => {return EquipmentClass.GetEquipmentPic(equipmentSch[0].Barcode);}); 
            if (picture != null)
            {
                System.IO.Stream stream = new MemoryStream(picture);
                // The factory returns the same stream object each time it is called.
                EquipmentPicture.Source = ImageSource.FromStream(() => { return stream; });
                EquipmentPicture.IsVisible = true;
                ImageLabel.IsVisible = false;
            }
            else
            {
                ImageLabel.Text = "No Image of Equipment!";
                EquipmentPicture.IsVisible = false;
                ImageLabel.IsVisible = true;
            }
        }
        // The spinner stops in every case, whether or not a picture was found.
        EquipPictureActivityIndicator.IsVisible = false;
        EquipPictureActivityIndicator.IsRunning = false;
        SetTitle(1);
    }
    async void ShowSchedulingCountDown(int timeLeft)
    {
        SchedulingCountdownStackLayout.IsVisible = true;
        SchedulingFoundStackLayout.IsVisible = false;
        SchedulingWaitingStackLayout.IsVisible = false;
        SchedulingShiftTypeStackLayout.IsVisible = false;
        SchedulingCancelStackLayout.IsVisible = false;
        SchedulingStartStackLayout.IsVisible = false;
        OriginalStackLayout.IsVisible = false;
        SchedulingNewShiftStackLayout.IsVisible = false;
        SchedulingAcceptedLayout.IsVisible = false;
        // A later countdown or another layout ends this one.
        int run = ++countdownRun;
        // The loop exits when time runs out, when a newer countdown has taken the counter, or when
        // another layout has hidden this one.
        while(timeLeft > 0 && run == countdownRun && SchedulingCountdownStackLayout.IsVisible)
        { 
            // Formats minutes and seconds, so 90 shows "01:30". Counts of an hour or more lose
            // their hours part.
            CountdownLabel.Text = TimeSpan.FromSeconds(timeLeft).ToString(@"mm\:ss");
            await Task.Delay(1000);
            timeLeft -= 1;
        }
        // A loop that was superseded or hidden returns here without changing the layout.
        if (run != countdownRun || !SchedulingCountdownStackLayout.IsVisible)
        {
            return;
        }
        // Only a countdown that reaches zero while still current moves back to the start layout.
        ShowSchedulingStart();
        SetTitle(1);
    }
    void ShowOriginal()
    {
        SetClockInOutButtons();
        // The schedule check is not awaited; SchLabel is updated once it completes.
        OnScheduleCheck();

        ExitSchedulingButton.IsVisible = false;
        OriginalStackLayout.IsVisible = true;
        SchedulingFoundStackLayout.IsVisible = false;
        SchedulingWaitingStackLayout.IsVisible = false;
        SchedulingShiftTypeStackLayout.IsVisible = false;
        SchedulingCancelStackLayout.IsVisible = false;
        SchedulingStartStackLayout.IsVisible = false;
        SchedulingCountdownStackLayout.IsVisible = false;
        SchedulingNewShiftStackLayout.IsVisible = false;
        SchedulingAcceptedLayout.IsVisible = false;

        // The original layout uses title mode 0, while every scheduling layout uses 1.
        SetTitle(0);
    }
}
