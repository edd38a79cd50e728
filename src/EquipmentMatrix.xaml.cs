/*
 * Shows an operator's profile, status, lifetime hours and attendance pay, and lets them mark which
 * equipment they have experience with. The constructor starts a load that fetches four server
 * responses in turn, fills the labels, and then starts loading the experience flags into the
 * switches. Status, hours and label responses are '~'-separated strings read by field position.
 * Each equipment switch handler sends its new state to ExpClass.UpdateExperience under a fixed
 * key.
 */
using IxteNex.Classes;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
namespace IxteNex;

public partial class EquipmentMatrix : ContentPage
{
    public EquipmentMatrix()
    {

        InitializeComponent();
        // SetupInfo is async void, so the constructor returns before any data arrives and the
        // labels are filled in later.
        SetupInfo();
    }

    private async void SetupInfo()
    {
        // All four loads run one after another and must finish before any label is set; if one
        // cannot be sent, the labels stay as they are and the switches are not loaded.
        Classes.ProfileClass profile;
        string statusRes, hoursRes, eventLabels;
        try
        {
            profile = await Classes.ProfileClass.GetProfile();
            statusRes = await Classes.OperatorClass.GetOperatorStatus(App.OperatorUnique);
            hoursRes = await Classes.OperatorClass.GetHours(App.OperatorUnique);
            eventLabels = await GetEquipMatrixLabels(App.OperatorUnique);
        }
        catch (Exception)
        {
            await DisplayAlert("Error!", "Error getting profile check connection.", "Ok");
            return;
        }
        // SetExpInfo is not awaited, so the switches may be set after the labels below.
        SetExpInfo();
        OperatorTitleLabel.Text = profile?.Name;
        OperatorIdLabel.Text = profile?.AirportID;
        // Field 1 of the status response is shown, e.g. "x~Active" gives "Current Status: Active";
        // the hours label takes field 0.
        CurrentStatusLabel.Text = "Current Status: " + statusRes.Split("~")[1];
        LifetimeHoursLabel.Text = "Lifetime Hours: " + hoursRes.Split("~")[0];
        // The label response is read as total~perEvent~flag, e.g. "120~15~show" shows 120 and 15
        // as currency in the current culture with two decimals.
        AttendanceTotalLabel.Text = Convert.ToDouble(eventLabels.Split('~')[0]).ToString("C2");
        AttendanceEventLabel.Text = "(" + Convert.ToDouble(eventLabels.Split('~')[1]).ToString("C2") + " per event)";
        // Any third field other than "show" hides the bonus grid.
        if(eventLabels.Split('~')[2] == "show")
        {
            BonusGrid.IsVisible = true;
        }
        else
        {
            BonusGrid.IsVisible = false;
        }

    }


    public async void SetExpInfo()
    {
        try
        {
            ExpClass expInfo = await ExpClass.GetExperience();
            // A null result leaves every switch as it is, with no alert.
            if (expInfo != null)
            {
                // Detaching the handler before setting IsToggled keeps the loaded value from
                // raising Toggled and being sent straight back through UpdateExperience. The same
                // is done for each switch below.
                LargePusherSwitch.Toggled -= LargePusherSwitch_Toggled;
                // Convert.ToBoolean throws on a value it cannot convert, which ends in the alert
                // below and leaves the later switches unset.
                LargePusherSwitch.IsToggled = Convert.ToBoolean(expInfo.LargeSnowPusher);
                LargePusherSwitch.Toggled += LargePusherSwitch_Toggled;

                SmallLoaderSwitch.Toggled -= SmallLoaderSwitch_Toggled;
                SmallLoaderSwitch.IsToggled = Convert.ToBoolean(expInfo.SmallFormatLoader);
                SmallLoaderSwitch.Toggled += SmallLoaderSwitch_Toggled;

                BroomMultiSwitch.Toggled -= BroomMultiSwitch_Toggled;
                BroomMultiSwitch.IsToggled = Convert.ToBoolean(expInfo.Broom);
                BroomMultiSwitch.Toggled += BroomMultiSwitch_Toggled;

                HaulTruckSwitch.Toggled -= HaulTruckSwitch_Toggled;
                HaulTruckSwitch.IsToggled = Convert.ToBoolean(expInfo.Trucking);
                HaulTruckSwitch.Toggled += HaulTruckSwitch_Toggled;

                MelterSwitch.Toggled -= MelterSwitch_Toggled;
                MelterSwitch.IsToggled = Convert.ToBoolean(expInfo.Melter);
                MelterSwitch.Toggled += MelterSwitch_Toggled;

                SnowblowerSwitch.Toggled -= SnowblowerSwitch_Toggled;
                SnowblowerSwitch.IsToggled = Convert.ToBoolean(expInfo.SnowBlower);
                SnowblowerSwitch.Toggled += SnowblowerSwitch_Toggled;

                ForemanSwitch.Toggled -= ForemanSwitch_Toggled;
                ForemanSwitch.IsToggled = Convert.ToBoolean(expInfo.Foreman);
                ForemanSwitch.Toggled += ForemanSwitch_Toggled;

            }


        }
        catch (Exception ex)
        {
            ex.ToString();
            await DisplayAlert("Error!", "Error getting profile check connection.", "Ok");
        }
    }


    private void RequestTrainingButton_Clicked(object sender, EventArgs e)
    {
        // The push is not awaited; the handler returns as soon as navigation starts.
        Navigation.PushAsync(new RequestTrainingPage());
    }

    private void ReferralInfoButton_Clicked(object sender, EventArgs e)
    {

    }

    private void LargePusherSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        bool value = false;
        if (LargePusherSwitch.IsToggled)
        {
            value = true;
        }
        else { value = false; }
        // The switch state is sent under the key "largePusher"; each handler below does the same
        // with its own key.
        Classes.ExpClass.UpdateExperience("largePusher", value);
    }

    private void SmallLoaderSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        bool value = false;
        if (SmallLoaderSwitch.IsToggled)
        {
            value = true;
        }
        else { value = false; }
        Classes.ExpClass.UpdateExperience("smallLoader", value);
    }

    private void BroomMultiSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        bool value = false;
        if (BroomMultiSwitch.IsToggled)
        {
            value = true;
        }
        else { value = false; }
        Classes.ExpClass.UpdateExperience("broom", value);
    }

    private void HaulTruckSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        bool value = false;
        if (HaulTruckSwitch.IsToggled)
        {
            value = true;
        }
        else { value = false; }
        Classes.ExpClass.UpdateExperience("trucking", value);
    }

    private void MelterSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        bool value = false;
        if (MelterSwitch.IsToggled)
        {
            value = true;
        }
        else { value = false; }
        Classes.ExpClass.UpdateExperience("melter", value);
    }

    private void SnowblowerSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        bool value = false;
        if (SnowblowerSwitch.IsToggled)
        {
            value = true;
        }
        else { value = false; }
        Classes.ExpClass.UpdateExperience("snowblower", value);
    }

    private void ForemanSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        // Unlike the other switches, this one sends nothing to the server. Toggling it only shows
        // this alert, and the switch keeps the position the user gave it.
        DisplayAlert("Foreman", "Please contact snow operations to request to be a foreman.", "Ok");
    }

    /// <summary>
    /// Sends a GET to Functions.URL with the request type, key and operator id carried in headers
    /// rather than in the query string, using a new HttpClient on each call.
    /// </summary>
    public static async Task<string> GetEquipMatrixLabels(string id)
    {
        HttpRequestMessage message = new HttpRequestMessage();
        message.RequestUri = new Uri(Functions.URL);
        message.Method = HttpMethod.Get;
        message.Headers.Add("Type", "GetEquipMatrixLabels");
        message.Headers.Add("Key", Functions.Key);
        message.Headers.Add("id", id);
        HttpClient client = new HttpClient();
        // The body is returned whatever the HTTP status code. If the request cannot be sent, the
        // exception reaches the caller, where SetupInfo catches it and shows its alert.
        return await (await client.SendAsync(message)).Content.ReadAsStringAsync();
    }
}
