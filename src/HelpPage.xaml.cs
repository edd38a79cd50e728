/*
 * Code-behind for a help screen built from compiled XAML. Each click handler flips the visibility
 * of one named element, so the first click shows its text and the next hides it. One handler
 * passes a fixed web address to the system launcher instead. The handlers share no state beyond
 * the elements that InitializeComponent creates.
 */
using Microsoft.Maui.Controls.Xaml;

namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HelpPage : ContentPage
{
    public HelpPage()
    {
        // This must run before any handler, because it creates the labels and the stack that the
        // handlers toggle.
        InitializeComponent();
    }

    void ClockInClicked(object sender, EventArgs e)
    {
        // Every click flips the current state, whatever visibility the XAML set at start.
        if (ClockInLabel.IsVisible == false)
        {
            ClockInLabel.IsVisible = true;
        }
        else
        {
            ClockInLabel.IsVisible = false;
        }
    }
    void BucketsClicked(object sender, EventArgs e)
    {
        if (BucketLabel.IsVisible == false)
        {
            BucketLabel.IsVisible = true;
        }
        else
        {
            BucketLabel.IsVisible = false;
        }
    }
    void HoursClicked(object sender, EventArgs e)
    {
        if (HoursLabel.IsVisible == false)
        {
            HoursLabel.IsVisible = true;
        }
        else
        {
            HoursLabel.IsVisible = false;
        }
    }
    void StatusClicked(object sender, EventArgs e)
    {
        if (StatusLabel.IsVisible == false)
        {
            StatusLabel.IsVisible = true;
        }
        else
        {
            StatusLabel.IsVisible = false;
        }
    }
    void ControlCenterClicked(object sender, EventArgs e)
    {
        if (ControlLabel.IsVisible == false)
        {
            ControlLabel.IsVisible = true;
        }
        else
        {
            ControlLabel.IsVisible = false;
        }
    }
    void MyInfoClicked(object sender, EventArgs e)
    {
        if (MyInfoLabel.IsVisible == false)
        {
            MyInfoLabel.IsVisible = true;
        }
        else
        {
            MyInfoLabel.IsVisible = false;
        }
    }
    void BadgeInfoClicked(object sender, EventArgs e)
    {
        if (BadgeInfoLabel.IsVisible == false)
        {
            BadgeInfoLabel.IsVisible = true;
        }
        else
        {
            BadgeInfoLabel.IsVisible = false;
        }
    }
    void VideoTutorialsClicked(object sender, EventArgs e)
    {
        // This hides or shows the whole ScheduleStack container rather than a single label.
        if(ScheduleStack.IsVisible == false)
        {
            ScheduleStack.IsVisible = true;
        }
        else
        {
            ScheduleStack.IsVisible = false;
        }
    }
    void MyScheduleClicked(object sender, EventArgs e)
    {
        // The open task is not awaited, so the handler returns at once.
        Launcher.OpenAsync("https://youtu.be/AmxlBjP2qSo");
    }
}
