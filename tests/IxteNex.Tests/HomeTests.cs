/*
 * Checks the home page and the version check done at sign-in, using operator 1001 from the shared
 * State. The tests cover which figures and buttons show, the warning for an operator with no
 * training, and which page each version answer opens.
 */
using IxteNex.Backend;

namespace AppTests;

public class HomeTests : PhoneTest
{
    /// <summary>
    /// Looks the operator up on every access, so the changes a test makes land on the State entry
    /// the app reads.
    /// </summary>
    static Operator Alex => State.Operators.Single(o => o.OperatorID == "1001");

    [Fact]
    public void HomeShowsTheOperatorsFiguresAndNextShift()
    {
        SignIn();

        WaitForText("Scheduled to start: ");
        Assert.Contains("96%", Phone.Text);
        Assert.Contains("Experience Level: \n2", Phone.Text);
        Assert.Contains("Version 3.7", Phone.Text);
        Assert.DoesNotContain("You currently have no training events.", Phone.Text);
        Assert.Contains("<⏰ Request Clock In>", Phone.Text);
        Assert.DoesNotContain("<⏰ Request Clock Out>", Phone.Text);
    }

    [Fact]
    public void AnOperatorWithoutTrainingIsWarned()
    {
        Alex.Trainings.Clear();

        SignIn();

        WaitForText("You currently have no training events.");
    }

    /// <summary>
    /// Pairs each answer of the version check with the page it must open. The switch in the test
    /// produces each answer by changing operator 1001.
    /// </summary>
    public static TheoryData<string, Type> VersionAnswers => new()
    {
        { "StartMatrix", typeof(EquipmentMatrix) },
        { "temp", typeof(LoginPage) },
    };

    [Theory]
    [MemberData(nameof(VersionAnswers))]
    public void TheVersionCheckLeadsToThePageItNames(string answer, Type page)
    {
        switch (answer)
        {
            case "StartMatrix": Alex.Experience.Clear(); break;
            case "temp": Alex.Temporary = true; break;
        }

        SignIn();
        // With the experience cleared, an alert comes first and must be answered before the matrix
        // page opens.
        if (answer == "StartMatrix")
        {
            Phone.Answer("Ok");
        }

        Phone.WaitFor(() => Phone.CurrentPage.GetType() == page, what: page.Name);
    }

    [Fact]
    public void AVersionCheckThatCannotBeSentIsAnErrorNotAnUpdate()
    {
        // When the version call cannot be sent, the app shows an error and stays on the main page
        // rather than opening the update page.
        Offline("AppVersionAuth");

        SignIn();

        Phone.WaitFor(() => Phone.OpenDialog?.Title == "Error", what: "the version error");
        Assert.StartsWith("Error Checking Version.", Phone.Alert().Message);
        Phone.Answer("Ok");
        Assert.IsType<MainPage>(Phone.CurrentPage);
    }

    [Fact]
    public void AnOutOfDateAppLinksToTheStore()
    {
        // A newer version in State than the 3.7 the home page shows makes sign-in open the update
        // page.
        State.AppVersion = "3.8";
        SignIn();
        WaitForPage<UpdateVersionPage>();

        Phone.Tap("Android IxteNex Page");

        Assert.Contains("[launcher] open https://play.google.com/store/apps/details?id=com.EvmeNix.IxteNex", Printed);
    }
}
