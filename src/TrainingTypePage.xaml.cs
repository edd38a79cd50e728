// File: IxteNex/Pages/Training/TrainingTypePage.xaml.cs
// Data: 12/22/23
// Purpose: This page will allow the user to select which type of training they would like to request:
// in person training or online training.

namespace IxteNex;

public partial class TrainingTypePage : ContentPage
{
    public TrainingTypePage()
    {
        InitializeComponent();
    }
    private async void OnlineRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        var radioButton = (RadioButton)sender;
        if (radioButton.IsChecked)
        {
            // Clearing the check before navigating lets the same option fire CheckedChanged again
            // on return; the reset itself raises the event, which the IsChecked test ignores.
            radioButton.IsChecked = false;
            await Navigation.PushAsync(new VideoPage("All"));
        }
    }

    private async void InPersonRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        var radioButton = (RadioButton)sender;
        if (radioButton.IsChecked)
        {
            radioButton.IsChecked = false;
            // In-person requests use the form; online goes to the videos instead.
            await Navigation.PushAsync(new RequestTrainingPage());
        }
    }
}
