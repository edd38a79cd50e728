/*
 * Drives the app through a simulated phone to check the foreman pages and the help topics. The
 * foreman pages cover a password gate that is asked once and then skipped, schedule views built
 * from the shared State slots, crew and operator lists, incident and chemical forms, and
 * summertime equipment checks. Most tests first edit State and sign in with phone number
 * 5550101003 through OpenForemanAccess. They then read Phone.Text or the open alert, and finally
 * check what reached State or Backend. Offline and Answers make one backend call fail so its error
 * alert can be checked, and Online lets the retry pass.
 */
using IxteNex.Backend;

namespace AppTests;

public class ForemanTests : PhoneTest
{
    /// <summary>
    /// Start of an hour counted from the current hour, matching the hourly slot times. At 14:35,
    /// Hour(2) is today 16:00 and Hour(-1) is 13:00. Minutes and seconds are dropped because it
    /// builds on DateTime.Today.
    /// </summary>
    static DateTime Hour(int fromNow) => DateTime.Today.AddHours(DateTime.Now.Hour + fromNow);

    /// <summary>
    /// Signs in, enters the password that opens the page, and waits until the access page is shown
    /// so the following taps land on it.
    /// </summary>
    void OpenForemanAccess()
    {
        SignIn("5550101003");
        Phone.Tap("Foreman Access Page");
        Phone.Answer("plow2026");
        WaitForPage<ForemanAccessPage>();
    }

    [Fact]
    public void TheForemanPasswordIsCheckedThenRemembered()
    {
        SignIn("5550101003");
        Phone.Tap("Foreman Access Page");
        Phone.Answer("plow");
        // A wrong password leaves a Wrong Password alert, which must be answered before the next
        // tap.
        Assert.Equal("Wrong Password", Phone.Alert().Title);
        Phone.Answer("Ok");
        Phone.Tap("Foreman Access Page");
        Phone.Answer("plow2026");
        WaitForPage<ForemanAccessPage>();
        Phone.Back();

        // After the right password has been entered once, reopening the page shows it with no
        // prompt, which the null OpenDialog proves.
        Phone.Tap("Foreman Access Page");

        WaitForPage<ForemanAccessPage>();
        Assert.Null(Phone.OpenDialog);
    }

    [Fact]
    public void ScheduledClockInsShowWhoStartsInEachHourForAllCrewsOrOne()
    {
        // Gives operator 1002 the B-102 slots from two to five hours ahead, both ends included.
        // The crew picks below show this worker under South Ramp and not under North Ramp.
        State.Slots.Where(s => s.Barcode == "B-102" && s.Time >= Hour(2) && s.Time <= Hour(5)).ToList().ForEach(s => s.UserID = "1002");
        OpenForemanAccess();
        Phone.Tap("Scheduled Clock Ins");

        WaitForText("Sam Lee");
        Assert.Contains(Hour(2).ToString("htt") + "\n[4] list of 1 rows:\n    1. Sam Lee", Phone.Text);
        Phone.Pick("CrewPicker", "North Ramp");
        // WaitFor polls the page text until the name is gone after the crew changes.
        Phone.WaitFor(() => !Phone.Text.Contains("Sam Lee"), what: "the North Ramp columns");
        Phone.Pick("CrewPicker", "South Ramp");
        WaitForText("Sam Lee");
    }

    [Fact]
    public void TheCrewScheduleListsTheSupervisorsWorkersByHour()
    {
        State.Slots.Where(s => s.Barcode == "B-102" && s.Time >= Hour(2) && s.Time <= Hour(5)).ToList().ForEach(s => s.UserID = "1002");
        OpenForemanAccess();
        Phone.Tap("Show Schedule");
        WaitForText("North Ramp | South Ramp | Runway 3L");

        // The picker named 1 chooses the crew. The rows list operator IDs, and 1002 appears only
        // in the hours the test assigned.
        Phone.Pick("1", "South Ramp");

        WaitForText("Now\n[2] list of 2 rows:\n    1. 1001\n    2. 1003");
        Assert.Contains(Hour(2).ToString("htt") + "\n[4] list of 3 rows:\n    1. 1001\n    2. 1002\n    3. 1003", Phone.Text);
        Assert.DoesNotContain("ListView", Phone.Text);
        // The next schedule query answers with status 500, and no assertion follows, so the test
        // only needs the page to settle after another crew is picked.
        Answers("/QueryScheduleTable.php", "Server error", 500);
        Phone.Pick("1", "North Ramp");
        Phone.Settle();
    }

    [Fact]
    public void ActiveOperatorsOfACrewAreListedAndDialed()
    {
        // Moves operator 1003's first clock-in to one hour ago, so the crew counts one active
        // operator.
        State.Operators.Single(o => o.OperatorID == "1003").ClockIns[0].In = DateTime.Now.AddHours(-1);
        OpenForemanAccess();
        Phone.Tap("Active Operators");
        Phone.Pick("CrewPicker", "South Ramp");
        WaitForText("D Cruz(1)");
        Assert.Contains("Operators On Crew: \n1", Phone.Text);

        // Tapping the first crew row dials that operator, and the dialer prints the ten-digit
        // number with +1 in front.
        Phone.TapRow("CrewInfoListView", 1);

        Assert.Contains("[dialer] call +15550101003", Printed);
    }

    [Fact]
    public void WhoIsScheduledListsTheCrewsHours()
    {
        OpenForemanAccess();
        Phone.Tap("Who Is Scheduled");
        Phone.Pick("CrewPicker", "North Ramp");

        // The North Ramp crew lists seven operators, including 1001's name but not 1003's.
        WaitForText("Operators On Crew: \n7");
        Assert.Contains("Alex Rivera", Phone.Text);
        Assert.DoesNotContain("Dana Cruz", Phone.Text);
    }

    [Fact]
    public void AnIncidentNeedsItsFieldsAndIsRecorded()
    {
        OpenForemanAccess();
        Phone.Tap("Report Incident");
        // An empty form reports only the first missing field, and the checks run operator first,
        // then location.
        Phone.Tap("Submit Report");
        Assert.Equal("Select an Operator", Phone.Alert().Title);
        Phone.Answer("Ok");
        Phone.Pick("OperatorNamePicker", "Alex Rivera");
        Phone.Tap("Submit Report");
        Assert.Equal("Enter a Location", Phone.Alert().Title);
        Phone.Answer("Ok");

        Phone.Type("LocationEntry", "Gate B4");
        Phone.Type("EquipmentEntry", "B-101");
        Phone.Type("RequestEntry", "Clipped a cone, no damage.");
        // Only InsertIncident fails, so the typed entries stay and the same tap succeeds after
        // Online without retyping.
        Offline("InsertIncident");
        Phone.Tap("Submit Report");
        Assert.Equal("Server Error. Incident not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("Ok");
        Online();
        Phone.Tap("Submit Report");

        Assert.Equal("Incident Submitted", Phone.Alert().Title);
        Phone.Answer("Ok");
        var incident = Backend.RecordsOf("Incident").Single();
        // The record names operator 1001 and the signed-in foreman 1003, and the stored
        // description has lost the typed comma.
        Assert.Equal(("1001", "1003", "Clipped a cone no damage."), (incident.OperatorID, incident.Values["Foreman"], incident.Values["Description"]));
    }

    [Fact]
    public void ChemicalUsageIsAddedForTheCrew()
    {
        // Adds a second liquid chemical for crew 20, so the liquid list must show it next to the
        // one already in State.
        State.Chems.Add(new Chem { CrewPK = "20", MatterType = "Liquid", ChemType = "Glycol Blend", PayRateAmount = "1.30" });
        OpenForemanAccess();
        Phone.Tap("Chem Usage");
        Phone.Tap("Liquid");
        WaitForText("Potassium Acetate");
        Assert.Contains("Glycol Blend", Phone.Text);
        Phone.Tap("LiquidAddChemButton");
        // The first Ok answers a prompt shown before validation, and the alert after it carries
        // the validation message.
        Phone.Answer("Ok");
        Assert.Equal("Enter a Start Amount!", Phone.Alert().Message);
        Phone.Answer("Ok");

        Phone.Type("LiquidChemAmountStartEntry", "120");
        // A comma decimal followed by a unit makes the end amount not a number, so the add is
        // refused.
        Phone.Type("LiquidChemAmountEndEntry", "155,5 gal");
        Phone.Type("LiquidAreaAppliedEntry", "Taxiway K");
        Phone.Pick("LiquidChemTypePicker", "Potassium Acetate");
        Phone.Tap("LiquidAddChemButton");
        Phone.Answer("Ok");
        Assert.Equal("Enter the amounts as numbers!", Phone.Alert().Message);
        Phone.Answer("Ok");
        Phone.Type("LiquidChemAmountEndEntry", "155.5");
        Phone.Tap("LiquidAddChemButton");
        Phone.Answer("Ok");

        Assert.Equal("Success!", Phone.Alert().Title);
        Phone.Answer("Ok");
        var entry = Backend.RecordsOf("ChemEntry").Single().Values;
        // The stored amount is end minus start, 155.5 - 120 = 35.5, saved with the picked chemical
        // and crew 20.
        Assert.Equal(("35.5", "Potassium Acetate", "20"), (entry["Amount"], entry["Chem"], entry["Crew"]));
    }

    [Fact]
    public void ASummertimeCheckIsStoredAndShownAgain()
    {
        OpenForemanAccess();
        Phone.Tap("Summertime Maintenance");
        WaitForText("Select Equipment Here");
        // Before a machine is picked, tapping a check item opens no dialog.
        Phone.Tap("GarbageRemoval");
        Phone.Settle();
        Assert.Null(Phone.OpenDialog);
        Phone.Tap("GarbageRemoval");
        Phone.Pick("BarcodePicker", "B-101");
        // With B-101 picked, the tap completes the check and stores it in that machine's
        // CheckList.
        Phone.Tap("GarbageRemoval");
        Assert.Equal("Completed", Phone.Alert().Title);
        Phone.Answer("Ok");
        Phone.Back();

        Phone.Tap("Summertime Maintenance");
        Phone.Pick("BarcodePicker", "B-101");

        // Reopening the page and picking B-101 again shows the item ticked, read back from the
        // stored check list.
        WaitForText("Garbage Removed\n[2] checkbox [x]");
        Assert.True(State.Equipment.Single(u => u.Barcode == "B-101").CheckList["GarbageRemoval"]);
    }

    [Fact]
    public void HelpShowsTheTopicsOfTheMenu()
    {
        SignIn();
        Phone.Tap("Help");
        // A topic toggles its text: the first tap shows it and the second hides it.
        Phone.Tap("Request Clock In");
        WaitForText("This page is where you request to be clocked in.");

        Phone.Tap("Request Clock In");

        Assert.DoesNotContain("This page is where you request to be clocked in.", Phone.Text);
    }
}
