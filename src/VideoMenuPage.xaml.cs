/*
 * Menu page whose two buttons each push a VideoPage onto the navigation stack, passing "All" or
 * "ClockIn" to pick which video list it loads.
 */
using IxteNex.Classes;

namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VideoMenuPage : ContentPage
{
	public VideoMenuPage()
	{
		InitializeComponent();
	}

    async void VideoButtonClicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new VideoPage("All"));
    }

    async void ClockInVideoButtonClicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new VideoPage("ClockIn"));
    }
}
