/*
 * Shows only the store-link button and label for the platform the app runs on, or both sets on any
 * other platform. Each button opens its store page through the system launcher.
 */
using Newtonsoft.Json;

namespace IxteNex;

public partial class UpdateVersionPage : ContentPage
{
	public UpdateVersionPage()
	{
		InitializeComponent();

        // Only the branch matching the device platform enables its controls. Controls not set here
        // keep the state the markup gives them.
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            AndroidButton.IsEnabled = true;
            AndroidButton.IsVisible = true;
            AndroidLabel.IsEnabled = true;
            AndroidLabel.IsVisible = true;
        }
        else if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            iOSButton.IsEnabled = true;
            iOSButton.IsVisible = true;
            iOSLabel.IsEnabled = true;
            iOSLabel.IsVisible = true;
        }
        else
        {
            AndroidButton.IsEnabled = true;
            AndroidButton.IsVisible = true;
            iOSButton.IsEnabled = true;
            iOSButton.IsVisible = true;
            AndroidLabel.IsEnabled = true;
            AndroidLabel.IsVisible = true;
            iOSLabel.IsEnabled = true;
            iOSLabel.IsVisible = true;
        }
    }

    void AppLinkButtonClickediOS(object o, EventArgs e) // Handles App Link button clicked 
    {
        // The task from OpenAsync is not awaited, so the handler returns before the store page
        // opens.
        Launcher.OpenAsync(new Uri("https://itunes.apple.com/us/app/ixtenex/id1440171989"));
    }
    void AppLinkButtonClickedAndroid(object o, EventArgs e) // Handles App Link button clicked 
    {
        Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=com.EvmeNix.IxteNex"));
    }
}
