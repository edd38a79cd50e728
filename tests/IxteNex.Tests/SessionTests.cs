/*
 * Drives sign-in, registration and session handling through the simulated phone from PhoneTest,
 * tapping and typing by control name or label and answering each alert before the next step.
 * Assertions read both the phone screen and the backend State, so a test can change server data
 * between steps and watch the app react. A second StartPhone stands for a restart of the app.
 */
using IxteNex.Backend;

namespace AppTests;

public class SessionTests : PhoneTest
{
    [Fact]
    public void StartsOnSignInWhichChecksThePhoneNumberAndThePasscode()
    {
        StartPhone();
        Assert.IsType<LoginPage>(Phone.CurrentPage);
        Assert.Contains("Enter your phone number to begin", Phone.Text);
        Phone.Tap("Next");
        Assert.Equal("Enter Phone Number", Phone.Alert().Title);
        Phone.Answer("Ok");
        // Five digits are refused as too short, while the ten-digit number below passes.
        Phone.Type("PhoneNumberLogin", "55501");
        Phone.Tap("Next");
        Assert.Equal("Phone Number Length", Phone.Alert().Title);
        Phone.Answer("Ok");

        Phone.Type("PhoneNumberLogin", "5550101001");
        Phone.Tap("Next");
        Phone.Answer("Ok");
        // Whatever Passcode returns for this number, the typed code is picked to differ from it,
        // so the login must fail and the app stays on LoginPage.
        Phone.Type("PasswordLogin", Passcode("5550101001") == "000000" ? "111111" : "000000");
        Phone.Tap("Login");

        Assert.Equal("Login Failed", Phone.Alert().Title);
        Assert.IsType<LoginPage>(Phone.CurrentPage);
    }

    [Fact]
    public void AnUnknownNumberRegistersTakesTheQuizAndIsThenKnown()
    {
        StartPhone();
        Phone.Type("PhoneNumberLogin", "5559998888");
        Phone.Tap("Next");
        Phone.Answer("Ok");
        WaitForPage<RegistrationPage>();
        Phone.Tap("Submit Registration");
        Assert.Equal("Please enter your name.", Phone.Alert().Message);
        Phone.Answer("Ok");
        Phone.Type("NameEntry", "Taylor Brooks");
        Phone.Type("AddressEntry", "5 Main St");
        Phone.Type("CityEntry", "Romulus");
        Phone.Type("ZipEntry", "48174");
        Phone.SetDate("BirthdatePicker", "5/6/1990");
        Phone.Type("DriversIDEntry", "B111-222-333");
        Phone.Tap("Take Photo");
        Phone.Type("EmailEntry", "taylor@example.com");
        Phone.Type("EmergencyContactEntry", "Max Brooks");
        Phone.Type("EmergencyPhoneEntry", "5550109999");
        Phone.Pick("CompanyPicker", "Corwell");
        Phone.Type("DriverReferenceEntry", "Friend");
        // Only SendRegistration is cut off, so the first submit shows the connection error with
        // the form still filled, and the retry after Online sends the same entries without
        // retyping.
        Offline("SendRegistration");
        Phone.Tap("Submit Registration");
        Assert.Equal("Server Error. Registration not sent, please check connection and try again", Phone.Alert().Message);
        Phone.Answer("OK");
        Online();
        Phone.Tap("Submit Registration");
        Assert.Equal("Registration submitted", Phone.Alert().Title);
        Phone.Answer("Ok");
        WaitForPage<RegQuestionsPage>();

        Phone.Tap("Start Questionnaire");
        for (int question = 0; question < 3; question++)
        {
            // The quiz shows its questions in an order the test cannot predict, so the one on
            // screen is found by matching each known question text against the page, and its
            // CorrectAnswer is tapped.
            string asked = State.Questions.Select(q => q.Text).First(text => Phone.Text.Contains(text));
            Phone.Tap(State.Questions.First(q => q.Text == asked).CorrectAnswer);
        }
        WaitForText("success");
        Phone.Tap("Ok");
        WaitForPage<RegProcessPage>();
        Phone.Tap("Ok");

        WaitForPage<LoginPage>();
        Operator registered = State.Operators.Single(o => o.Phone == "5559998888");
        Assert.Equal("Taylor Brooks", registered.Name);
        Assert.NotNull(registered.Photo);
        Assert.Equal("3 of 3", registered.QuizResult);
        // Each stored answer line has four tilde-separated fields ending in true, and the three
        // lines must differ in their second field, so no entry repeats.
        Assert.All(registered.QuizAnswers, line => Assert.Matches(@"^\d+~\d+~.+~true$", line));
        Assert.Equal(3, registered.QuizAnswers.Select(line => line.Split('~')[1]).Distinct().Count());
        Phone.Type("PhoneNumberLogin", "5559998888");
        Phone.Tap("Next");
        Assert.Equal("Password Sent", Phone.Alert().Title);
    }

    [Fact]
    public void AnOperatorWhoseRegistrationIsPendingIsSentToTheRegistrationSteps()
    {
        StartPhone();
        Phone.Type("PhoneNumberLogin", "5550101004");
        Phone.Tap("Next");
        Phone.Answer("Ok");
        // The right passcode for an operator whose registration is pending still logs in, but the
        // app sends them back to the registration steps.
        Phone.Type("PasswordLogin", Passcode("5550101004"));
        Phone.Tap("Login");

        Assert.Equal("Please read", Phone.Alert().Title);
        Phone.Answer("Ok");
        WaitForPage<RegProcessPage>();
    }

    [Fact]
    public void ARestartKeepsTheSignInAndLogOutEndsIt()
    {
        SignIn();
        // The kept sign-in must carry the restart straight to MainPage without the login form.
        StartPhone();
        WaitForPage<MainPage>();

        Phone.Tap("My Info");
        WaitForPage<ProfilePage>();
        Phone.Tap("Log Out");
        Phone.Answer("Yes");
        WaitForPage<LoginPage>();
        // After logging out, a restart must show LoginPage at once, so the stored sign-in was
        // cleared.
        StartPhone();
        Assert.IsType<LoginPage>(Phone.CurrentPage);
    }

    [Fact]
    public void ResumingReadsTheSchedulingStatusAgain()
    {
        SignIn();
        // Changes the operator's pool on the server side only; nothing on the phone is touched
        // before Resume.
        State.Operators.Single(o => o.OperatorID == "1001").Pool = "Placed";

        // Resume must fetch the scheduling status again, since the new message can only come from
        // the changed pool.
        Phone.Resume();

        WaitForText("Congrats you have a confirmed reservation!");
    }
}
