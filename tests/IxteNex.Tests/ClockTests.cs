/*
 * Covers clock in and clock out and the equipment, bus pass, call and leave pages on the simulated
 * phone, checking the UI text against the shared State and the records the Backend stores. Several
 * tests take one request offline, expect its error alert, come back online and tap again, so each
 * action runs on both paths. ReachTheChecklist and ClockIn are the shared route to a clock-in.
 * ClockOutFromTheOffice posts straight to the backend to change state without the phone.
 * Environment variables set before sign-in change the phone's reported position or culture.
 */
using IxteNex.Backend;

namespace AppTests;

public class ClockTests : PhoneTest
{
    /// <summary>
    /// Finds one operator in State by ID; Single throws when the ID is missing or repeated, and
    /// that fails the test.
    /// </summary>
    static Operator Op(string id) => State.Operators.Single(o => o.OperatorID == id);

    /// <summary>
    /// From the home page through the safety video, its question and the checklist.
    /// </summary>
    void ReachTheChecklist(bool signIn = true)
    {
        if (signIn)
        {
            SignIn();
        }
        Phone.Tap("Request Clock In");
        // The one video marked ClockIn supplies the question and answers, so the test follows
        // whatever State holds. A wrong answer must give Wrong! before the correct one gives
        // Correct!.
        Video video = State.Videos.Single(v => v.ClockIn);
        WaitForText(video.Question);
        Phone.Tap(video.WrongAnswers[0]);
        Assert.Equal("Wrong!", Phone.Alert().Title);
        Phone.Answer("Ok");
        Phone.Tap(video.CorrectAnswer);
        Assert.Equal("Correct!", Phone.Alert().Title);
        Phone.Answer("Ok");
        WaitForText("Your Start Time Will Be: ");
        foreach (string box in new[] { "ScehduledTimeCheckBox", "EquipmentCheckBox", "LocationCheckBox", "BusCheckBox" })
        {
            Phone.Tap(box);
        }
    }

    /// <summary>
    /// Sends the request from the checklist, confirms with Yes, and after the Success alert waits
    /// for PreferredEquipmentPage. Pass signIn false when the phone is already signed in, as after
    /// StartPhone.
    /// </summary>
    void ClockIn(bool signIn = true)
    {
        ReachTheChecklist(signIn);
        Phone.Tap("Send Clock In Request");
        Phone.Answer("Yes");
        Assert.Equal("Success", Phone.Alert().Message);
        Phone.Answer("Ok");
        WaitForPage<PreferredEquipmentPage>();
    }

    /// <summary>
    /// Posts RequestClockOut to Backend.Url with the Type, Key and ID headers, as the office would,
    /// and expects a reply that starts with "1~". Result blocks until the body arrives, so the
    /// state has changed before the test goes on.
    /// </summary>
    static void ClockOutFromTheOffice(string operatorID)
    {
        var clockOut = new HttpRequestMessage(HttpMethod.Post, Backend.Url);
        clockOut.Headers.Add("Type", "RequestClockOut");
        clockOut.Headers.Add("Key", Backend.Key);
        clockOut.Headers.Add("ID", operatorID);
        Assert.StartsWith("1~", new HttpClient().Send(clockOut).Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void ClocksInAfterTheVideoItsQuestionAndTheChecklist()
    {
        ReachTheChecklist();
        Offline("RequestClockIn");
        Phone.Tap("Send Clock In Request");
        Phone.Answer("Yes");
        Assert.Equal("Server Error. Clock in request not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Tap("Send Clock In Request");
        Phone.Answer("Yes");
        Assert.Equal("Success", Phone.Alert().Message);
        Phone.Answer("Ok");

        Assert.True(Op("1001").ClockedIn);
        WaitForText("Currently Clocked In ✅");
        Assert.Contains("[android] service AndroidLocationService created", Printed);
        Phone.Back();
        Phone.Back();
        WaitForText("<⏰ Request Clock Out>");

        // The office clocks the operator out, the phone restarts, and the next clock-in starts
        // the location service again.
        ClockOutFromTheOffice("1001");
        StartPhone();
        ClockIn(signIn: false);
        // Printed keeps its lines across the restart, so two "created" lines show the service was
        // created a second time by the new clock-in.
        Assert.Equal(2, Printed.Split('\n').Count(line => line == "[android] service AndroidLocationService created"));
    }

    [Fact]
    public void FarFromTheYardTheClockInButtonStaysOff()
    {
        // A position this far from the yard makes the checklist show a distance and leaves the
        // send button disabled.
        Environment.SetEnvironmentVariable("IXTENEX_POSITION", "42.3300,-83.0400");

        ReachTheChecklist();

        Assert.Contains("m away", Phone.Text);
        Assert.Contains("<🕕 Send Clock In Request> (disabled)", Phone.Text);
    }

    [Fact]
    public void WhileClockedInThePhoneSendsItsPositionEveryMinute()
    {
        // Under de-DE a decimal would print with a comma. Expecting "42.2162" and an en-US
        // month-first 12-hour time shows that both values are written independently of the phone's
        // culture.
        Environment.SetEnvironmentVariable("IXTENEX_CULTURE", "de-DE");
        ClockIn();

        // 75000 leaves room beyond the one-minute interval for the first Location record of 1001
        // to arrive.
        Phone.WaitFor(() => Backend.RecordsOf("Location").Any(r => r.OperatorID == "1001"), 75000, "a stored position");
        var position = Backend.RecordsOf("Location").First();
        Assert.Equal("42.2162", position.Values["Latitude"]);
        Assert.True(DateTime.TryParseExact(position.Values["Time"], "MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.GetCultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out _));

        Phone.Back();
        Phone.Back();
        Phone.Tap("Request Clock Out");
        Phone.Tap("Send Clock Out Request");
        Phone.Answer("Yes");
        Phone.Answer("Ok");
        Assert.Contains("[android] service AndroidLocationService destroyed", Printed);
        // Clocking out stops the location service and stores the last position as one
        // latitude,longitude pair.
        Assert.Equal("42.2162,-83.3554", Backend.RecordsOf("ClockOutLocation").Single().Values["Location"]);
    }

    [Fact]
    public void ClocksOutAndChecksTheClockOutStatus()
    {
        SignIn("5550101003");
        Phone.Tap("Request Clock Out");
        // With GetClockOutColor offline the status page is only left to settle and then closed,
        // with no alert expected. Once online, an operator still clocked in sees You Are Clocked
        // In!.
        Offline("GetClockOutColor");
        Phone.Tap("Check Clock Out Status");
        Phone.Settle();
        Phone.Back();
        Online();
        Phone.Tap("Check Clock Out Status");
        WaitForText("You Are Clocked In!");
        Phone.Back();

        Offline("RequestClockOut");
        Phone.Tap("Send Clock Out Request");
        Phone.Answer("Yes");
        Assert.Equal("Server Error. Clock out request not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Tap("Send Clock Out Request");
        Phone.Answer("Yes");
        Assert.StartsWith("You were clocked out at", Phone.Alert().Message);
        Phone.Answer("Ok");

        WaitForText("<⏰ Request Clock In>");
        Assert.False(Op("1003").ClockedIn);
    }

    [Fact]
    public void TheClockOutCheckShowsTheColourOnceClockedOutFromAnotherDevice()
    {
        SignIn("5550101003");
        Phone.Tap("Request Clock Out");
        ClockOutFromTheOffice("1003");

        // Once the office has clocked 1003 out, the status page shows a background colour instead
        // of the clocked-in text. Any of the three colours is accepted because the test does not
        // fix which one appears.
        Phone.Tap("Check Clock Out Status");

        Phone.WaitFor(() => Phone.Text.Contains("background: #"), what: "the clock-out colour");
        Assert.Matches("background: #(FF0000|008000|FFFF00)", Phone.Text);
        Assert.DoesNotContain("You Are Clocked In!", Phone.Text);
    }

    [Fact]
    public void YourEquipmentShowsTheUnitCrewAndBusAndKeepsTheHeart()
    {
        SignIn();
        // With IsClockedIn and GetCrew offline the page must still show the unit. Once online, it
        // also shows the crew location, the bus and the clocked-out status.
        Offline("IsClockedIn", "GetCrew");
        Phone.Tap("Your Equipment");
        WaitForText("B-101 Oshkosh HT Broom");
        Online();
        Phone.Back();
        Phone.Tap("Your Equipment");
        WaitForText("B-101 Oshkosh HT Broom");
        Assert.Contains("North Ramp", Phone.Text);
        Assert.Contains("Bus 4", Phone.Text);
        Assert.Contains("Currently Clocked Out ❌", Phone.Text);

        // Tapping the white heart likes the unit. Reopening the page shows the red heart with its
        // variation selector, and State keeps B-101 in LikedEquipment.
        Phone.Tap("🤍");
        Phone.Back();
        Phone.Tap("Your Equipment");

        WaitForText("❤\uFE0F");
        Assert.Contains("B-101", Op("1001").LikedEquipment);
    }

    [Fact]
    public void TheBusPassIsShownOnlyWhenClockedIn()
    {
        SignIn("5550101003");
        Phone.Tap("Bus Pass");
        // The day's colours come from the day of year modulo the list length, so day 45 with 7
        // entries picks entry 3; each entry is background~text.
        string[] colours = State.BusPassColors[DateTime.Now.DayOfYear % State.BusPassColors.Count].Split('~');
        WaitForText("T-401 Mack Granite Plow Truck   (text: " + colours[1] + ")");
        Assert.Contains("background: " + colours[0], Phone.Text);
        Assert.Contains("Dana Cruz   (text: " + colours[1] + ")", Phone.Text);
        Phone.Back();

        // Clocking the operator out in State directly, without the backend, makes the next tap
        // give a Clocked Out alert and go back to MainPage.
        Op("1003").ClockedIn = false;
        Phone.Tap("Bus Pass");
        Assert.Equal("Clocked Out", Phone.Alert().Title);
        Phone.Answer("Ok");
        WaitForPage<MainPage>();
    }

    [Fact]
    public void TheCallPageDialsTheNumbersItLooksUp()
    {
        SignIn();
        Phone.Tap("Call Page");
        WaitForPage<CallPage>();
        // ToList reads the lines before any tap, since a tap can open a dialog and change
        // Phone.Text. Every line starting with "[" is tapped as a button, and only the one that
        // shows a number in an alert needs answering.
        foreach (string button in Phone.Text.Split('\n').Where(line => line.StartsWith("[")).ToList())
        {
            TapLine(button);
            if (Phone.OpenDialog != null)
            {
                Assert.Equal("The phone number is: (555) 010-0200", Phone.Alert().Message);
                Phone.Answer("Ok");
            }
        }

        foreach (string number in new[] { "5550100200", "5550101003", "5550100300", "5550100400", "5550100500" })
        {
            Assert.Contains("[dialer] call +1" + number, Printed);
        }
    }

    [Fact]
    public void LeaveTimeNeedsAChoiceAndIsStored()
    {
        SignIn();
        Phone.Tap("Leave Time");
        // Submitting with no hours chosen gives Select Hours and stores nothing, as the Single
        // check on LeaveTime below confirms.
        Phone.Tap("Submit");
        Assert.Equal("Select Hours", Phone.Alert().Title);
        Phone.Answer("Ok");

        Phone.Pick("LeaveTimePicker", "3 Hours");
        Phone.Tap("Submit");

        Assert.Equal("Success!", Phone.Alert().Title);
        Phone.Answer("Ok");
        WaitForPage<MainPage>();
        // The bounds are taken after submitting. A pick at 10:00 stores 13:00, which lies between
        // now plus 2.9 hours and now plus 3 hours, so the stored time must be the moment of the
        // pick plus 3 hours.
        DateTime leave = DateTime.Parse(Backend.RecordsOf("LeaveTime").Single().Values["LeaveTime"]);
        Assert.InRange(leave, DateTime.Now.AddHours(2.9), DateTime.Now.AddHours(3));
    }
}
