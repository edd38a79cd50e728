// File: IxteNex/Pages/Training/TrainingMenuPage.xaml.cs
// This is the main menu page for Training.  From here a user will be able to access the Training Videos Pages or the
// Training Request Pages.

namespace IxteNex;

public partial class TrainingMenuPage : ContentPage
{
    public TrainingMenuPage()
    {
        InitializeComponent();
    }

	private async void VideoButtonClicked(object sender, EventArgs e)
    {
        // Passes "All" as the video filter, the same value the online choice on TrainingTypePage
        // uses, so both routes open the same video list.
        await Navigation.PushAsync(new VideoPage("All"));
    }

    private async void RequestButtonClicked(object sender, EventArgs e)
    {
        // Goes through the type choice page rather than straight to the request form, so the user
        // can pick online videos instead.
        await Navigation.PushAsync(new TrainingTypePage());
    }

    private async void VerificationButtonClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new VerifyTrainingPage());
    }

    private async void VideoMenuButtonClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new VideoMenuPage());
    }
}
