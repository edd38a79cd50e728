/*
 * Tests the operator's own pages, reached at sign-in or from My Info. These are the profile fields
 * and their edits, account deletion, direct deposit, photos and documents, the equipment matrix,
 * experience switches, past hours with pay, pay rates, the full info form and the W2 or 1099
 * choice. Each test signs in, mostly as operator 1001, and acts through Phone. It then checks the
 * operator entry in State or the records in Backend. Offline, Answers and Online make a chosen
 * call fail or answer oddly, so the error alert is seen before a retry succeeds.
 */
using IxteNex.Backend;

namespace AppTests;

public class ProfileTests : PhoneTest
{
    static Operator Alex => State.Operators.Single(o => o.OperatorID == "1001");

    /// <summary>
    /// Waits for the stored email to appear, which shows the profile has loaded before TapEdit
    /// reads rows from Phone.Text.
    /// </summary>
    void OpenProfile(string phoneNumber = "5550101001")
    {
        SignIn(phoneNumber);
        Phone.Tap("My Info");
        WaitForText("alex@example.com");
    }

    /// <summary>
    /// Taps the "+" of the profile row that starts with the label.
    /// </summary>
    void TapEdit(string label)
    {
        // Finds the line equal to the label, then the first line from there that ends with the <+>
        // button. The label must stand alone on its own line for IndexOf to find it.
        var lines = Phone.Text.Split('\n').ToList();
        TapLine(lines.Skip(lines.IndexOf(label)).First(l => l.EndsWith("<+>")));
    }

    [Fact]
    public void EachFieldsEditIsStoredAndShownWhenTheProfileOpensAgain()
    {
        OpenProfile();
        // The first edit fails offline and shows the connection error, and the same address is
        // then stored on the loop's first pass.
        Offline("UpdateAddress");
        TapEdit("Address:");
        Phone.Answer("99 Snow Rd");
        Assert.Equal("Server Error. Update not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        // Each row pairs a label, the answer typed into its prompt, and how to read the stored
        // value back from the operator.
        var edits = new (string Label, string Value, Func<Operator, string> Stored)[]
        {
            ("Address:", "99 Snow Rd", o => o.Address),
            ("City:", "Wayne", o => o.City),
            ("State:", "OH", o => o.State),
            ("Zip:", "48184", o => o.Zip),
            ("Drivers ID:", "R000-111-222", o => o.DriversID),
            ("Social Security:", "123456789", o => o.SS),
            ("Emergency Contact:", "Sam Rivera", o => o.EmergencyContact),
            ("Emergency Phone:", "5550107777", o => o.EmergencyContactNumber),
            ("Email:", "alex.r@example.com", o => o.Email),
        };
        foreach (var edit in edits)
        {
            TapEdit(edit.Label);
            Phone.Answer(edit.Value);
            Assert.Equal("Success!", Phone.Alert().Title);
            Phone.Answer("Ok");
            // A successful edit returns to the main page, so My Info is reopened to check the new
            // value.
            WaitForPage<MainPage>();
            Phone.Tap("My Info");
            WaitForText("alex");
            Assert.Equal(edit.Value, edit.Stored(Alex));
            // Every value except the social security number must appear on the reopened page, and
            // that number is checked only in State.
            Assert.True(edit.Label == "Social Security:" || Phone.Text.Contains(edit.Value));
        }

        // An empty list from GetProfileInfo makes the reopened profile show a load error.
        Answers("GetProfileInfo", "[]");
        Phone.Back();
        Phone.Tap("My Info");
        Assert.Equal("Server could not get your profile.", Phone.Alert().Message);
        Phone.Answer("Ok");
        Phone.Settle();
        // The operator's CDL flag in State is still set after the failed load.
        Assert.True(Alex.HaveCDL);
    }

    [Fact]
    public void ChangingThePrimaryPhoneSignsOut()
    {
        OpenProfile();
        TapEdit("Primary Phone:");
        // The second Ok answers a follow-up alert. The app then shows the login page, and State
        // holds the new number.
        Phone.Answer("5550102222");
        Phone.Answer("Ok");

        WaitForPage<LoginPage>();
        Assert.Equal("5550102222", Alex.Phone);
    }

    [Fact]
    public void DeletingTheAccountRemovesItAndSignsOut()
    {
        OpenProfile();
        Phone.Tap("Delete My Account");
        // Confirming with Yes removes operator 1001 from State and returns to the login page.
        Phone.Answer("Yes");

        WaitForPage<LoginPage>();
        Assert.DoesNotContain(State.Operators, o => o.OperatorID == "1001");
    }

    [Fact]
    public void DirectDepositNeedsItsFieldsAndIsStored()
    {
        OpenProfile();
        Phone.Tap("Update Direct Deposit");
        // An empty form stops at the bank name, the first field checked.
        Phone.Tap("Submit");
        Assert.Equal("Please enter the name of the bank for this account", Phone.Alert().Message);
        Phone.Answer("Ok");

        Phone.Type("BankNameEntry", "First Lakes Bank");
        Phone.Type("RoutingNumberEntry", "072000326");
        Phone.Type("AccountNumberEntry", "123456789");
        Phone.Pick("AccountTypePicker", "Savings Account");
        Phone.Pick("AcceptPicker", "Yes");
        Phone.Tap("Submit");

        Assert.Equal("Direct Deposit Updated", Phone.Alert().Message);
        Phone.Answer("OK");
        // The picked account type is stored under the AcctType key of the operator's direct
        // deposit data.
        Assert.Equal("Savings Account", Alex.DirectDeposit["AcctType"]);
    }

    [Fact]
    public void BirthdateAndCompanyAreUpdated()
    {
        OpenProfile();
        TapEdit("Birthdate:");
        // The date is set before going offline, so the retry sends the same date.
        Phone.SetDate("BirthdatePicker", "7/8/1989");
        Offline("UpdateBirthdate");
        Phone.Tap("Update Birthdate");
        Assert.Equal("Server Error. Update not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Tap("Update Birthdate");
        Phone.Answer("Ok");
        Phone.Tap("My Info");
        TapEdit("Company:");
        WaitForText("Alderton");
        Phone.Tap("Update Company");
        // Updating with no company picked shows a Select Company alert.
        Assert.Equal("Select Company", Phone.Alert().Title);
        Phone.Answer("Ok");
        Phone.Pick("CompanyPicker", "Elmsby");
        Phone.Tap("Update Company");
        Phone.Answer("Ok");

        Phone.Tap("My Info");
        // Both updates show when the profile is opened again.
        WaitForText("7/8/1989");
        Assert.Contains("Elmsby", Phone.Text);
    }

    [Fact]
    public void AProfilePictureAndADocumentAreTakenAndStored()
    {
        // With no photo, sign-in shows an alert and then the photo page.
        Alex.Photo = null;
        SignIn();
        Phone.Answer("Ok");
        WaitForPage<UpdateDriverPhotoIDPage>();
        Phone.Tap("Submit Profile Picture");
        Assert.Equal("Please take a clear picture", Phone.Alert().Message);
        Phone.Answer("Ok");
        Phone.Tap("Take Photo");
        Offline("UpdateDriversPhoto");
        Phone.Tap("Submit Profile Picture");
        Assert.Equal("Server Error. Photo not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Tap("Submit Profile Picture");
        Phone.Answer("Ok");
        // The stored photo must equal camera.png in base64, so Take Photo must have produced
        // exactly that file's bytes.
        string camera = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "camera.png")));
        Assert.Equal(camera, Alex.Photo);

        Phone.Tap("My Info");
        Phone.Tap("Requested Documents");
        Phone.Tap("Take Picture");
        // A plain-text server answer becomes the alert message, while an unreachable call gives
        // the connection message instead.
        Answers("UpdateDocuments", "Server error");
        Phone.Tap("Send");
        Assert.Equal("Server error", Phone.Alert().Message);
        Phone.Answer("OK");
        Offline("UpdateDocuments");
        Phone.Tap("Send");
        Assert.Equal("Server Error. Documents not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Tap("Send");
        Assert.Equal("Your document was received.", Phone.Alert().Message);
        Phone.Answer("Ok");
        // The document record holds the same base64 image as the profile photo.
        Assert.Equal(camera, Backend.RecordsOf("Document").Single().Values["Picture"]);
    }

    [Fact]
    public void TheW4LinkOpensAndTheLocationIsReset()
    {
        OpenProfile();
        Phone.Tap("Update W4 Form");
        // The launcher opens the W4 link, which shows up in Printed.
        Assert.Contains("[launcher] open https://forms.example/w4", Printed);

        Phone.Tap("Location Reset");
        Phone.Answer("Ok");
        Assert.Equal("Location has been reset", Phone.Alert().Message);
    }

    [Fact]
    public void TheEquipmentMatrixShowsTheOperatorAndStoresItsSwitches()
    {
        OpenProfile();
        Offline("GetOperatorStatus");
        Phone.Tap("Equipment Matrix");
        // When GetOperatorStatus is unreachable the matrix shows an error, and Back lets the test
        // reopen it online.
        Assert.Equal("Error getting profile check connection.", Phone.Alert().Message);
        Phone.Answer("Ok");
        Online();
        Phone.Back();
        Phone.Tap("Equipment Matrix");
        WaitForText("Current Status: Preferred Operator");
        Assert.Contains("A-7781", Phone.Text);
        Assert.Contains("Lifetime Hours: 330", Phone.Text);
        Assert.Contains("$2,000.00", Phone.Text);

        Phone.Toggle("MelterSwitch");
        // The stored switch is polled in State rather than read once, so the store can finish
        // after the toggle.
        Phone.WaitFor(() => Alex.Experience.GetValueOrDefault("Melter"), what: "the stored switch");

        Phone.Tap("Request Training");
        WaitForPage<RequestTrainingPage>();
    }

    [Fact]
    public void ExperienceIsShownAndTruckingNeedsACdl()
    {
        // Turns off the CDL and the trucking experience, so toggling trucking runs into the CDL
        // check.
        Alex.HaveCDL = false;
        Alex.Experience["Trucking"] = false;
        OpenProfile();
        Phone.Tap("Experience");
        WaitForText("Loader With Plow");
        Phone.Toggle("DozerSwitch");
        Phone.WaitFor(() => Alex.Experience.GetValueOrDefault("Dozer"), what: "the stored switch");
        Offline("UpdateBroom");
        Phone.Toggle("BroomSwitch");
        Assert.Equal("Server Error. Update not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();

        // Without a CDL the switch is refused, and Trucking stays false in State.
        Phone.Toggle("TruckingSwitch");

        Assert.Equal("No CDL!", Phone.Alert().Title);
        Phone.Answer("Ok");
        Assert.False(Alex.Experience["Trucking"]);
    }

    [Fact]
    public void APastClockInOpensItsPayBreakdown()
    {
        var clockIn = Alex.ClockIns[0];
        (clockIn.In, clockIn.Out) = (DateTime.Today.AddHours(-28), DateTime.Today.AddHours(-18));
        OpenProfile();
        Offline("GetClockInOutInfo");
        Phone.Tap("Past Hours");
        Assert.Equal("Server Error. Clock ins not loaded, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Back();
        Phone.Tap("Past Hours");
        WaitForText("B-101 Oshkosh HT Broom");
        Assert.Contains("Level 2", Phone.Text);

        // The first row opens the pay breakdown of that clock-in.
        Phone.TapRow("TimesListView", 1);

        WaitForPage<PayBreakDownPage>();
        WaitForText("$20.00");
        Assert.Contains("8:00 PM - 6:00 AM", Phone.Text);
        Assert.Contains("10:00:00", Phone.Text);
        Assert.Contains("$240.00", Phone.Text);
    }

    [Fact]
    public void PayRatesAreListed()
    {
        OpenProfile();
        Phone.Tap("Pay Rates");

        WaitForText("$25.00");
        Assert.Contains("1000", Phone.Text);
    }

    [Fact]
    public void OneFormUpdatesAllTheInfo()
    {
        OpenProfile();
        Phone.Tap("Update All My Info");
        // The form checks the name first and, once every entry is filled, the company.
        Phone.Tap("Update Profile");
        Assert.Equal("Please enter your name.", Phone.Alert().Message);
        Phone.Answer("Ok");
        foreach (var (entry, text) in new[] { ("NameEntry", "Alex J Rivera"), ("AddressEntry", "1 Lake Dr"), ("CityEntry", "Novi"), ("StateEntry", "MI"), ("ZipEntry", "48375"), ("AirportIDEntry", "A-1"), ("DriversIDEntry", "R9"), ("PrimaryPhoneEntry", "5550101009"), ("SecPhoneEntry", "5550108888"), ("EmergencyContactEntry", "Jo"), ("EmergencyPhoneEntry", "5550109001") })
        {
            Phone.Type(entry, text);
        }
        Phone.SetDate("BirthdatePicker", "4/12/1988");
        Phone.Tap("Update Profile");
        Assert.Equal("Please select a company", Phone.Alert().Message);
        Phone.Answer("Ok");

        Phone.Pick("CompanyPicker", "Brisbury");
        Phone.Tap("Update Profile");

        Assert.Equal("Success!", Phone.Alert().Title);
        Phone.Answer("Ok");
        Assert.Equal("Alex J Rivera", Alex.Name);
        Assert.Equal("Brisbury", Alex.CompanyName);
        // Both phone numbers typed into the form are stored on the operator.
        Assert.Equal(("5550101009", "5550108888"), (Alex.Phone, Alex.SecondaryPhone));
    }

    [Fact]
    public void TheW2Or1099ChoiceOpensTheW4OrCallsTheOffice()
    {
        // Signing in with this number opens the W2 or 1099 page instead of the home menu.
        SignIn("5550101006");
        WaitForPage<W2or1099Page>();

        Phone.Tap("Accept W2");
        Assert.Contains("[launcher] open https://forms.example/w4", Printed);
        Phone.Tap("Call Office");
        Assert.Contains("[dialer] call +15555550100", Printed);
        // Both buttons hand off to the launcher and the dialer, and the page stays open.
        Assert.IsType<W2or1099Page>(Phone.CurrentPage);
    }
}
