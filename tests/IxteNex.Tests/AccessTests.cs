/*
 * Drives the badge and access pages on PhoneTest's simulated phone. Each test signs in, taps
 * buttons by their text and answers alerts, then checks the alert wording, the shared State, the
 * records in Backend and the launcher and dialer lines in Printed. Answers and Offline change what
 * one request type returns before the next tap, so the same button is run once on the normal path
 * and once on the failing one. SignIn with no argument signs in operator 1001, as the State checks
 * after it show; a phone number signs in another operator.
 */
using IxteNex.Backend;

namespace AppTests;

public class AccessTests : PhoneTest
{
    [Fact]
    public void TheBadgeStepsOpenLinksSendRequestsAndAPicture()
    {
        SignIn();
        Phone.Tap("Badging");
        Phone.Tap("Fill Out App");
        Phone.Tap("Pick Up Signed App");
        Phone.Answer("Ok");
        Assert.Equal("Your request was sent. We will let you know when your signed application can be picked up.", Phone.Alert().Message);
        Phone.Answer("Ok");
        Phone.Tap("Schedule Appointment");
        Phone.Tap("Check Badge Status");
        Phone.Answer("Ok");
        Assert.Equal("Your badge is not ready yet. Please call the office with any questions.", Phone.Alert().Message);
        Phone.Answer("Ok");
        Phone.Tap("Badge Office Directions");
        Phone.Tap("Send Badge Picture");

        Assert.Equal("Upload Complete", Phone.Alert().Title);
        Phone.Answer("Ok");
        // From here each request type is made to return "Server error", and that text is expected
        // unchanged as the alert message; a failed upload must not leave the picture button
        // disabled.
        Answers("PickUpAppRequest", "Server error");
        Phone.Tap("Pick Up Signed App");
        Phone.Answer("Ok");
        Assert.Equal("Server error", Phone.Alert().Message);
        Phone.Answer("Ok");
        Answers("CheckBadgeRequest", "Server error");
        Phone.Tap("Check Badge Status");
        Phone.Answer("Ok");
        Assert.Equal("Server error", Phone.Alert().Message);
        Phone.Answer("Ok");
        Answers("SendBadgePicture", "Server error");
        Phone.Tap("Send Badge Picture");
        Assert.Equal("Server error", Phone.Alert().Message);
        Phone.Answer("Ok");
        Assert.DoesNotContain("Send Badge Picture> (disabled)", Phone.Text);
        // Only the first, successful pick-up counts: the later failing request leaves the status
        // at PickUpRequested, and there is one BadgePicture record although the upload was tapped
        // twice.
        Assert.Equal("PickUpRequested", State.Operators.Single(o => o.OperatorID == "1001").BadgeStatus);
        Assert.Single(Backend.RecordsOf("BadgePicture"));
        // The dialer line comes from the not-ready badge check, as the next test shows: when the
        // badge is ready nothing is dialled.
        Assert.Contains("[launcher] open https://badges.example/apply", Printed);
        Assert.Contains("[launcher] open https://badgeappointments.example/schedule.php", Printed);
        Assert.Contains("[launcher] open https://www.google.com/maps/place/100+Main+St,+Anytown,+ST+00000", Printed);
        Assert.Contains("[dialer] call +15555550100", Printed);
    }

    [Fact]
    public void AReadyBadgeIsToldWithoutCallingTheOffice()
    {
        // Signing in with this number opens W2or1099Page instead of the home page, so Back is
        // needed before Badging can be tapped.
        SignIn("5550101006");
        WaitForPage<W2or1099Page>();
        Phone.Back();
        Phone.Tap("Badging");
        Phone.Tap("Check Badge Status");
        Phone.Answer("Ok");

        Assert.Equal("Your badge is ready to be picked up. Please schedule an appointment.", Phone.Alert().Message);
        Phone.Answer("Ok");
        Assert.DoesNotContain("[dialer]", Printed);
    }

    /// <summary>
    /// Shared start of the C badge and vehicle tests; waiting for AccessControlPage makes sure the
    /// page is built before its buttons are tapped.
    /// </summary>
    void OpenAccessControl()
    {
        SignIn();
        Phone.Tap("Access");
        WaitForPage<AccessControlPage>();
    }

    [Fact]
    public void ACBadgeIsBorrowedAndReturned()
    {
        OpenAccessControl();
        Phone.Tap("C Badge Access");
        Phone.Tap("Request C Badge");
        Assert.Equal("Your AssetID is: C-01. The location in the key box is spot: 3. The code to get into the keybox is: 4409", Phone.Alert().Message);
        Phone.Answer("Ok");
        // The page is reopened from Access for the return step, and the test waits for the
        // held-badge text before it taps Return C Badge.
        Assert.Equal("1001", State.CBadges[0].HolderID);

        Phone.Tap("Access");
        Phone.Tap("C Badge Access");
        WaitForText("You currently have a C Badge");
        Phone.Tap("Return C Badge");
        Phone.Answer("Ok");

        Assert.Null(State.CBadges[0].HolderID);
    }

    [Fact]
    public void AVehicleKeyIsBorrowedAndReturned()
    {
        OpenAccessControl();
        Phone.Tap("Vehicle Access");
        Phone.Tap("Request Vehicle");
        Assert.Contains("Your AssetID is: V-11.", Phone.Alert().Message);
        Phone.Answer("Ok");

        Phone.Tap("Access");
        Phone.Tap("Vehicle Access");
        WaitForText("You currently have a Vehicle");
        Phone.Tap("Return Vehicle");
        Phone.Answer("Ok");

        Assert.Null(State.Vehicles[0].HolderID);
        // The last round makes CheckIfHasVehicle say a vehicle is still held, so the Return button
        // is offered again, and makes ReturnVehicle reply "Nothing", which must come back word for
        // word as the alert message.
        Answers("CheckIfHasVehicle", "True");
        Answers("ReturnVehicle", "Nothing");
        Phone.Tap("Access");
        Phone.Tap("Vehicle Access");
        Phone.Tap("Return Vehicle");
        Assert.Equal("Nothing", Phone.Alert().Message);
    }

    [Fact]
    public void ATruckIsSwappedWithTheCodeOfTheDriverClockingOut()
    {
        // Two operators take turns. 5550101003, who is clocked in, gets the code by choosing
        // Clocking Out and then logs out, and 1001 enters that code while choosing Clocking In.
        SignIn("5550101003");
        Phone.Tap("Access");
        Phone.Tap("Truck Swap");
        // With GetSwapCode offline, choosing Clocking Out gives an error alert. Picking Clocking
        // In first makes the next pick of Clocking Out a change again, so the code is asked for
        // once more.
        Offline("GetSwapCode");
        Phone.Pick("SwapPicker", "I am Clocking Out");
        Assert.Equal("Swap Code Error", Phone.Alert().Title);
        Phone.Answer("Ok");
        Online();
        Phone.Pick("SwapPicker", "I am Clocking In");
        Phone.Pick("SwapPicker", "I am Clocking Out");
        WaitForText("Give this code to the other driver:");
        // Takes the line that follows the prompt in the page text; for lines "Give this code to
        // the other driver:" and "AB12" the code is "AB12".
        string code = Phone.Text.Split('\n').SkipWhile(l => l != "Give this code to the other driver:").ElementAt(1);
        Phone.Back();
        Phone.Back();
        Phone.Tap("My Info");
        Phone.Tap("Log Out");
        Phone.Answer("Yes");

        SignIn();
        Phone.Tap("Access");
        Phone.Tap("Truck Swap");
        Phone.Pick("SwapPicker", "I am Clocking In");
        // Tapping Enter with no code typed gives an Error alert before any swap is sent.
        Phone.Tap("Enter Truck Swap Code");
        Assert.Equal("Error", Phone.Alert().Title);
        Phone.Answer("Ok");
        Phone.Type("CodeEntry", code);
        Phone.Tap("Enter Truck Swap Code");

        Assert.Equal("Swap Trucks Complete", Phone.Alert().Title);
        Phone.Answer("Ok");
        // The single TruckSwap record links the receiver 1001 to the giver 1003 and the truck
        // T-401. After the swap 1003 is clocked out, 1001's latest clock-in carries that truck,
        // and the home page offers Request Clock Out.
        var swap = Backend.RecordsOf("TruckSwap").Single();
        Assert.Equal(("1001", "1003", "T-401"), (swap.OperatorID, swap.Values["From"], swap.Values["Barcode"]));
        WaitForText("<⏰ Request Clock Out>");
        Assert.False(State.Operators.Single(o => o.OperatorID == "1003").ClockedIn);
        Assert.Equal("T-401", State.Operators.Single(o => o.OperatorID == "1001").ClockIns.Last().Barcode);
    }

    [Fact]
    public void TheClockInTrailerCodeIsGivenToAClockedInOperator()
    {
        SignIn("5550101003");
        Phone.Tap("Access");
        Phone.Tap("Request Clock In Trailer Access");

        // A clocked-in operator gets the trailer code straight away in one alert.
        Assert.Equal("The code to the clock in trailer is: 4521", Phone.Alert().Message);
    }
}
