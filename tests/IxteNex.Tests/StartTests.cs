namespace AppTests;

public class StartTests : PhoneTest
{
    [Fact]
    public void StartsOnTheSignInPageWhenNoSignInIsSaved()
    {
        StartPhone();

        Assert.IsType<LoginPage>(Phone.CurrentPage);
        Assert.Contains("Enter your phone number to begin", Phone.Text);
    }
}
