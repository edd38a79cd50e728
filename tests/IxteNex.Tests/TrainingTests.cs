/*
 * Exercises the screens behind the Training menu after SignIn: requesting in-person training,
 * verifying a finished one with a code, and opening videos. Failures are staged with Offline for
 * one named backend call or Answers for a canned server reply, then cleared with Online before the
 * attempt that must succeed.
 */
namespace AppTests;

public class TrainingTests : PhoneTest
{
    [Fact]
    public void InPersonTrainingIsRequestedWithADescription()
    {
        SignIn();
        Phone.Tap("Training");
        Phone.Tap("Request Training");
        Phone.Tap("In Person Training");
        WaitForPage<RequestTrainingPage>();
        Phone.Tap("Submit Request");
        Phone.Answer("Yes");
        Assert.Equal("Enter Description", Phone.Alert().Title);
        Phone.Answer("Ok");

        Phone.Type("DescEntry", "Loader training, weekday mornings");
        // With RequestTraining offline the app shows its own Failed alert, while a reply set by
        // Answers is shown as the alert message.
        Offline("RequestTraining");
        Phone.Tap("Submit Request");
        Phone.Answer("Yes");
        Assert.Equal("Failed", Phone.Alert().Title);
        Phone.Answer("Ok");
        Answers("RequestTraining", "Server error");
        Phone.Tap("Submit Request");
        Phone.Answer("Yes");
        Assert.Equal("Server error", Phone.Alert().Message);
        Phone.Answer("Ok");
        Online();
        Phone.Tap("Submit Request");
        Phone.Answer("Yes");

        Assert.Equal("Training Request Sent", Phone.Alert().Title);
        Phone.Answer("Ok");
        // The stored Description lacks the typed comma, so the app is expected to remove commas
        // before sending.
        Assert.Equal("Loader training weekday mornings", Backend.RecordsOf("TrainingRequest").Single().Values["Description"]);
    }

    [Fact]
    public void ATrainingIsVerifiedOnlyWithTheSupervisorsCode()
    {
        SignIn();
        Phone.Tap("Training");
        Phone.Tap("Training Verification");
        Phone.Type("DescEntry", "Broom refresher");
        Phone.Type("CodeEntry", "WRONG");
        Phone.Tap("Verify Training");
        Phone.Answer("Yes");
        Assert.Equal("Failed", Phone.Alert().Title);
        Phone.Answer("Ok");

        Phone.Type("CodeEntry", "TR-2026");
        Phone.Tap("Verify Training");
        Phone.Answer("Yes");

        Assert.Equal("Training Verified", Phone.Alert().Title);
        Phone.Answer("Ok");
        // Reads the operator record in State to confirm the verification was stored, not only
        // announced.
        Assert.Equal(2, State.Operators.Single(o => o.OperatorID == "1001").Trainings.Count);
    }

    [Fact]
    public void AVideoFromTheListPlaysAndAnotherOpensItsLink()
    {
        SignIn();
        Phone.Tap("Training");
        Phone.Tap("Training Videos");
        WaitForText("Broom Basics");

        // Row 1 is a bundled asset played inside the app, while row 2 is a web link handed to the
        // launcher, which shows up only in the Printed output.
        Phone.TapRow("VideoListView", 1);

        WaitForText("video: Assets/BroomBasics.mp4 playing");
        Phone.Back();
        Phone.TapRow("VideoListView", 2);
        Assert.Contains("[launcher] open https://www.youtube.com/watch?v=snow-ops-overview", Printed);
    }

    [Fact]
    public void TheVideoMenuListsTheClockInVideos()
    {
        SignIn();
        Phone.Tap("Training");
        Phone.Tap("Video Menu");
        Phone.Tap("Clock In Videos");

        WaitForText("Clock In Safety");
        // The menu filters to clock-in videos, so a title from the general video list must be
        // absent.
        Assert.DoesNotContain("Broom Basics", Phone.Text);
    }
}
