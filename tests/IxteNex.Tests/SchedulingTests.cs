/*
 * Tests the scheduling flows against the hourly slots in State. They cover the event offer at
 * sign-in for operator 1002, shift placement and its denial, the countdown before scheduling
 * opens, the hub and its buttons, booking hours on the table, the summary, generated shifts,
 * availability and time buckets. A slot belongs to an operator when its UserID holds that
 * operator's ID and is free when it holds None. Tests therefore seed and check bookings by
 * rewriting and counting UserIDs. Failures are staged with Offline and Answers before Online lets
 * the retry succeed.
 */
using IxteNex.Backend;

namespace AppTests;

public class SchedulingTests : PhoneTest
{
    /// <summary>
    /// Looks the operator up each time, so a test reads what the app last stored.
    /// </summary>
    static Operator Op(string id) => State.Operators.Single(o => o.OperatorID == id);

    /// <summary>
    /// Start of the hour fromNow hours away from the current one. At 14:35, Hour(-1) is today
    /// 13:00.
    /// </summary>
    static DateTime Hour(int fromNow) => DateTime.Today.AddHours(DateTime.Now.Hour + fromNow);

    /// <summary>
    /// Operator 1002 is offered the event at sign-in, and the tests wait for the question before
    /// answering it.
    /// </summary>
    void SignInToTheEvent()
    {
        SignIn("5550101002");
        WaitForText("Do You Want to Work this Event?");
    }

    [Fact]
    public void ASingleShiftIsFoundAndAccepted()
    {
        SignInToTheEvent();
        Phone.Tap("Yes");
        // The single shift books eight B-101 slots for 1002, and the second Yes marks the pool as
        // Accepted.
        Phone.Tap("Single 8 Hours");
        WaitForText("Congrats you have a confirmed reservation!");
        Assert.Contains("Unit: B-101", Phone.Text);
        Assert.Contains("(8 HR Shift)", Phone.Text);

        Phone.Tap("Yes");

        WaitForText("Great! We will see you in");
        Assert.Equal("Accepted", Op("1002").Pool);
        Assert.Equal(8, State.Slots.Count(s => s.UserID == "1002" && s.Barcode == "B-101"));
        Phone.Tap("Got it!");
        WaitForText("<⌚ Scheduling>");
    }

    [Fact]
    public void ADeniedDoubleShiftIsReplacedByOneAtOtherHours()
    {
        SignInToTheEvent();
        Phone.Tap("Yes");
        Phone.Tap("Double 16 Hours");
        WaitForText("Unit: B-102");
        Assert.Contains("(16 HR Shift)", Phone.Text);
        // Keeps the first offer's start, so the test can show that the replacement starts at
        // another time.
        DateTime firstStart = Op("1002").PoolStart.Value;
        Phone.Tap("No");
        WaitForText("Please tell me why that one did not work");
        Phone.Tap("Get New Shift");
        Assert.Equal("Please select an option why that last shift did not work", Phone.Alert().Message);
        Phone.Answer("Ok");

        // A reason must be picked before a new shift is searched. This reason leads to a new
        // placement that again takes sixteen slots.
        Phone.Tap("I cannot make those hours");
        Phone.Tap("Get New Shift");

        WaitForText("Congrats you have a confirmed reservation!");
        Assert.Equal("Placed", Op("1002").Pool);
        Assert.NotEqual(firstStart, Op("1002").PoolStart);
        Assert.Equal(16, State.Slots.Count(s => s.UserID == "1002"));
    }

    [Fact]
    public void DecliningTheEventNeedsAReasonAndOtherNeedsItsText()
    {
        SignInToTheEvent();
        Phone.Tap("No");
        Phone.Tap("Send");
        Assert.Equal("Select Reason", Phone.Alert().Title);
        Phone.Answer("Ok");
        Phone.Tap("Other (please give reason)");
        Phone.Tap("Send");
        Assert.Equal("Other Reason", Phone.Alert().Title);
        Phone.Answer("Ok");

        Phone.Type("Please enter more information here", "Car trouble");
        // If the reason cannot be sent no dialog appears, and the later Send goes through.
        Offline("SendSchedulingReason");
        Phone.Tap("Send");
        Phone.Settle();
        Assert.Null(Phone.OpenDialog);
        Online();
        Phone.Tap("Send");

        Assert.Equal("Feedback Sent", Phone.Alert().Title);
        Phone.Answer("Ok");
        WaitForText("<⌚ Scheduling>");
        // The Other reason is stored as "Other - " followed by the typed text, and the operator's
        // pool becomes Declined.
        Assert.Equal("Other - Car trouble", Backend.RecordsOf("SchedulingReason").Single().Values["Reason"]);
        Assert.Equal("Declined", Op("1002").Pool);
    }

    [Fact]
    public void BeforeSchedulingOpensACountdownIsShown()
    {
        // With opening 70 seconds away, the regex only accepts a countdown between 01:00 and 01:09
        // once the text has appeared.
        State.Event.Opens = DateTime.Now.AddSeconds(70);

        SignIn("5550101002");

        WaitForText("Scheduling will be open in");
        Assert.Matches(@"\n01:0\d\n", Phone.Text);

        // The event is called off; on resume the home menu shows and the countdown stops.
        State.Event.Opens = DateTime.Now.AddSeconds(4);
        Phone.Resume();
        State.Event = null;
        Phone.Resume();
        WaitForText("<⌚ Scheduling>");
        // Waiting past the four seconds set above checks that the home menu stays up.
        Phone.Wait(5);
        Assert.Contains("<⌚ Scheduling>", Phone.Text);
    }

    [Fact]
    public void ExitSchedulingLeavesASearchForANewShift()
    {
        SignInToTheEvent();
        Phone.Tap("Yes");
        Phone.Tap("Single 8 Hours");
        WaitForText("Unit: B-101");
        Phone.Tap("No");
        // Gives every free slot to 1005, so the search for a new shift has no free slot to offer.
        State.Slots.Where(s => s.UserID == "None").ToList().ForEach(s => s.UserID = "1005");
        Phone.Tap("I don't want to run that type of machine");
        Phone.Tap("Get New Shift");

        Phone.Tap("Exit Scheduling");
        // After Exit Scheduling and a one-second wait, the home menu is shown and the search
        // message is gone.
        Phone.Wait(1);

        Assert.Contains("<⌚ Scheduling>", Phone.Text);
        Assert.DoesNotContain("Our AI engine is working hard to place you", Phone.Text);
    }

    /// <summary>
    /// Marks 1002 as Declined before sign-in, then opens the hub. Tests that pass 1002's number
    /// then tap Scheduling at once without answering the event question.
    /// </summary>
    void OpenScheduling(string phoneNumber = "5550101001")
    {
        Op("1002").Pool = "Declined";
        SignIn(phoneNumber);
        Phone.Tap("Scheduling");
    }

    [Fact]
    public void TheSchedulingHubShowsTheStatusAndAllowsItsButtons()
    {
        // A second shift of 10 hours after a gap: neither shift is longer than 16 hours.
        var secondShift = State.Slots.Where(s => s.Barcode == "B-102" && s.Time >= Hour(9) && s.Time <= Hour(18)).ToList();
        // Hours 9 to 18, both ends included, are ten hourly slots, and the count confirms the
        // seeded slots the test relies on.
        Assert.Equal(10, secondShift.Count);
        secondShift.ForEach(s => s.UserID = "1001");

        OpenScheduling();

        // The hub greets with the start of the operator's booking, one hour before the current
        // hour.
        WaitForText("See you " + Hour(-1).ToString("M/d/yyyy") + " @ " + Hour(-1).ToString("htt") + "!");
        Assert.DoesNotContain("Create Schedule> (disabled)", Phone.Text);
        Assert.DoesNotContain("Generate Schedule> (disabled)", Phone.Text);

        // Only past hours left, and the buttons' answer without its second part.
        State.Slots.Where(s => s.UserID == "1001" && s.Time >= Hour(0)).ToList().ForEach(s => s.UserID = "None");
        Answers("AllowScheduleButtons", "Ok");
        Phone.Back();
        Phone.Tap("Scheduling");
        WaitForText("No Schedule");
        Assert.Contains("Generate Schedule> (disabled)", Phone.Text);
    }

    [Fact]
    public void WithoutTrainingTheSchedulingButtonsStayLocked()
    {
        // Without trainings the hub shows the training message and keeps Create Schedule disabled.
        Op("1001").Trainings.Clear();

        OpenScheduling();

        WaitForText("You need a training event before you can schedule.");
        Assert.Contains("Create Schedule> (disabled)", Phone.Text);
    }

    [Fact]
    public void TheGroupsShowHowFullTheyAre()
    {
        OpenScheduling();
        Phone.Tap("Create Schedule");

        // The fill percentages come from the seeded slots, and no group may show NaN.
        WaitForText("Brooms 18% full");
        Assert.Contains("Trucks 36% full", Phone.Text);
        Assert.DoesNotContain("NaN", Phone.Text);
    }

    /// <summary>
    /// Taps the hour button of a machine on the scheduling table.
    /// </summary>
    void TapHour(string barcode, DateTime hour)
    {
        // Finds the machine's line by its barcode followed by a space. It then takes the lines
        // below it that start with "[" and taps the one holding the hour as <htt>, such as <4PM>
        // for 16:00 in an English culture.
        var lines = Phone.Text.Split('\n').ToList();
        var row = lines.Skip(lines.FindIndex(l => l.StartsWith(barcode + " ")) + 1).TakeWhile(l => l.StartsWith("["));
        TapLine(row.First(l => l.Contains("<" + hour.ToString("htt") + ">")));
    }

    [Fact]
    public void HoursAreBookedOnTheTableAndAppliedFromFour()
    {
        // Sets IXTENEX_CULTURE to de-DE before sign-in, so booking and applying run with that
        // value set.
        Environment.SetEnvironmentVariable("IXTENEX_CULTURE", "de-DE");
        OpenScheduling("5550101002");
        Phone.Tap("Create Schedule");
        Phone.Tap("Brooms");
        WaitForText("B-102 Oshkosh HT Broom");

        TapHour("B-102", Hour(2));
        Phone.Tap("Apply Schedule");
        // A single hour is below the minimum, so Apply is refused.
        Assert.Equal("Minimum Hours Needed", Phone.Alert().Title);
        Phone.Answer("Ok");
        TapHour("B-102", Hour(3));
        TapHour("B-102", Hour(4));
        TapHour("B-102", Hour(5));
        TapHour("B-101", Hour(6));
        TapHour("B-101", Hour(-1));
        // B-101 and the past hour were tapped as well, yet only the four B-102 hours from Hour(2)
        // end up booked, in that order.
        Phone.Tap("Apply Schedule");

        Assert.Equal("Schedule Applied", Phone.Alert().Title);
        Phone.Answer("Ok");
        WaitForPage<MainPage>();
        var booked = State.Slots.Where(s => s.UserID == "1002").Select(s => (s.Barcode, s.Time)).ToList();
        Assert.Equal(new[] { ("B-102", Hour(2)), ("B-102", Hour(3)), ("B-102", Hour(4)), ("B-102", Hour(5)) }, booked);

        // Before open enrollment the table lists the preferred machines; the first has no hours.
        State.EnrollmentOpen = false;
        // Removing M-601's slots leaves the first preferred machine with no hours, and the page
        // must still show Apply Schedule.
        State.Slots.RemoveAll(s => s.Barcode == "M-601");
        Op("1002").PreferredEquipment = new List<string> { "M-601", "B-102" };
        Phone.Tap("Scheduling");
        Phone.Tap("Create Schedule");
        Phone.Tap("Brooms");
        WaitForText("Event Starting");
        Assert.Contains("<Apply Schedule>", Phone.Text);
    }

    [Fact]
    public void TheSummaryShowsTheBookedHoursAndClearsThem()
    {
        OpenScheduling();
        Phone.Tap("My Current Summary");
        WaitForText("B-101 Oshkosh HT Broom");
        // The summary shows 1001's booked span from one hour ago to seven hours ahead in M/d htt
        // form.
        Assert.Contains(Hour(-1).ToString("M/d htt") + " - " + Hour(7).ToString("M/d htt"), Phone.Text);

        Phone.Tap("Clear Schedule");
        Phone.Answer("Yes");

        Assert.Equal("6 hours were removed from your schedule.", Phone.Alert().Message);
        Phone.Answer("Ok");
        Assert.Equal(2, State.Slots.Count(s => s.UserID == "1001"));
    }

    [Fact]
    public void AGeneratedShiftIsAddedToTheSchedule()
    {
        OpenScheduling("5550101002");
        Phone.Tap("Generate Schedule");
        Phone.Tap("Generate New Shift");
        // Generating with no hours entered asks for the shift length first.
        Assert.Equal("Shift Length", Phone.Alert().Title);
        Phone.Answer("Ok");

        Phone.Type("HoursEntry", "4");
        Phone.Tap("Generate New Shift");
        Phone.Answer("Yes");
        WaitForText("Available Shift");
        Phone.Tap("Add to Schedule");
        Phone.Answer("Accept");

        Assert.Equal("Success!", Phone.Alert().Title);
        Phone.Answer("Ok");
        // After the confirmation and Accept, 1002 holds four slots, one for each hour entered.
        Assert.Equal(4, State.Slots.Count(s => s.UserID == "1002"));
    }

    [Fact]
    public void AvailabilityNeedsItsDaysAndIsStored()
    {
        OpenScheduling();
        Phone.Tap("My Availability");
        Phone.Tap("Submit");
        // Submitting with no days picked shows an error once the confirmation is answered.
        Phone.Answer("Yes");
        Assert.Equal("Error", Phone.Alert().Title);
        Phone.Answer("OK");

        Phone.Pick("DayPickerStart", "Today");
        Phone.SetDate("TimePickerStart", "20:00");
        Phone.Pick("DayPickerEnd", "Tomorrow");
        Phone.SetDate("TimePickerEnd", "04:00");
        // From 20:00 today to 04:00 tomorrow counts as 8 hours, because the end day carries the
        // end past midnight.
        Assert.Contains("Total Expected Hours: \n8", Phone.Text);
        Offline("SubmitTimes");
        Phone.Tap("Submit");
        Phone.Answer("Yes");
        Assert.Equal("Upload Error. Information not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Tap("Submit");
        Phone.Answer("Yes");

        Assert.Equal("Success", Phone.Alert().Title);
        Phone.Answer("OK");
        var stored = Backend.RecordsOf("Availability").Single().Values;
        Assert.Equal(DateTime.Today.AddHours(20), DateTime.Parse(stored["Start"]));
        // The stored times parse to today at 20:00 and today plus 28 hours, which is tomorrow at
        // 04:00.
        Assert.Equal(DateTime.Today.AddHours(28), DateTime.Parse(stored["End"]));
    }

    [Fact]
    public void ATimeBucketIsJoinedAndLeftButAFullOneIsRefused()
    {
        OpenScheduling();
        Offline("GetBuckets");
        Phone.Tap("Time Buckets");
        Assert.Equal("Server Error. Time buckets not loaded, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Back();
        // Open spots answer with status 500. The list still loads, but joining the first bucket is
        // refused and no member is added.
        Answers("GetBucketOpenSpots", "Server error", 500);
        Phone.Tap("Time Buckets");
        WaitForText("Available Spots:");
        Phone.TapRow("BucketsListView", 1);
        Phone.Answer("Yes");
        Assert.Equal("You have not been assigned to a bucket. Please try again.", Phone.Alert().Message);
        Phone.Answer("OK");
        Assert.Empty(State.Buckets[0].Members);
        Online();
        Phone.Back();
        Phone.Tap("Time Buckets");
        WaitForText("Available Spots:");
        // The second bucket is full and refuses the join.
        Phone.TapRow("BucketsListView", 2);
        Phone.Answer("Yes");
        Assert.Equal("Bucket Full", Phone.Alert().Title);
        Phone.Answer("Ok");

        Phone.TapRow("BucketsListView", 1);
        Phone.Answer("Yes");
        Assert.Equal("Bucket Assigned!", Phone.Alert().Title);
        Phone.Answer("Ok");
        // Joining the first bucket adds 1001 to its members in State.
        Assert.Contains("1001", State.Buckets[0].Members);

        Phone.Tap("Scheduling");
        Phone.Tap("Time Buckets");
        // GetAssignedBuckets goes offline after the bucket page has opened, so only the view of
        // the operator's own buckets fails.
        Offline("GetAssignedBuckets");
        Phone.Tap("View/Delete My Time Buckets");
        Assert.Equal("Server Error. Time buckets not loaded, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Phone.Back();
        Online();
        Phone.Tap("View/Delete My Time Buckets");
        WaitForText("Select A Time Bucket To Delete");
        Phone.TapRow("MyBucketsListView", 1);
        // Deleting the assigned bucket removes 1001 and leaves the bucket empty.
        Phone.Answer("Delete");
        Assert.Equal("Bucket Deleted!", Phone.Alert().Title);
        Phone.Answer("Ok");
        Assert.Empty(State.Buckets[0].Members);
    }
}
