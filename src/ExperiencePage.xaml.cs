/*
 * Shows and edits a user's equipment experience as seven Yes/No switches, each with a label,
 * backed by a server. The constructor starts GetExpInfo, which fetches one experience record with
 * a GET request, sets every switch from it and then writes the matching label. Each switch's
 * Toggled handler calls a SetHave or SetNo pair, which updates the label and switch and then
 * starts an Update method that posts the new value. Every request goes to the same Functions.URL
 * and is told apart only by its Type header, with Key and App.OperatorUnique sent alongside.
 * Turning Trucking on first asks the server whether the user has a CDL.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using IxteNex.Classes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;


namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ExperiencePage : ContentPage
{
    /// <summary>
    /// InitializeComponent runs first so the switch and label fields exist before GetExpInfo writes
    /// to them. GetExpInfo is async void, so the constructor returns before the server answers and
    /// the page shows its XAML defaults until then.
    /// </summary>
    public ExperiencePage()
    {
        InitializeComponent();
        GetExpInfo();
    }
    /// <summary>
    /// Loads the saved experience into the switches and labels. No exception leaves this method: a
    /// non-success status shows one alert, and any exception shows a different one.
    /// </summary>
    public async void GetExpInfo()
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetExperience");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            var phone = App.UserPhone;

            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var content = response.Content;

            // The body is parsed before the status is checked. An error response whose body does
            // not parse as an ExpClass object throws here and ends in the catch alert, not the
            // status alert. The single record is wrapped in a list, so the loop below runs once. A
            // body of null deserializes to a null item, which throws in the loop and also lands in
            // the catch.
            var experience = new List<ExpClass> { JsonConvert.DeserializeObject<ExpClass>(await content.ReadAsStringAsync()) };
            if (response.IsSuccessStatusCode)
            {
                foreach (var item in experience)
                {
                    // Changing IsToggled raises the switch's Toggled event, so any handler
                    // attached to a switch runs for each switch whose value changes here. The
                    // handlers in this page would then post that value back to the server, and
                    // Trucking would also check the CDL.
                    TruckingSwitch.IsToggled = Convert.ToBoolean(item.Trucking);
                    BroomSwitch.IsToggled = Convert.ToBoolean(item.Broom);
                    LoaderPlowSwitch.IsToggled = Convert.ToBoolean(item.LoaderPlow);
                    LoadingLoaderSwitch.IsToggled = Convert.ToBoolean(item.LoadingLoader);
                    SnowblowerSwitch.IsToggled = Convert.ToBoolean(item.SnowBlower);
                    DozerSwitch.IsToggled = Convert.ToBoolean(item.Dozer);
                    ChemTruckSwitch.IsToggled = Convert.ToBoolean(item.ChemicalTruck);

                }
                // Labels are set from the switches after the loop. This covers switches whose
                // value did not change and so raised no Toggled event. For example, a switch that
                // is already off and is reported false by the server never reaches its handler.
                if (TruckingSwitch.IsToggled) { TruckingLabel.Text = "Yes"; }
                else { TruckingLabel.Text = "No"; }

                if (BroomSwitch.IsToggled) { BroomLabel.Text = "Yes"; }
                else { BroomLabel.Text = "No"; }

                if (LoaderPlowSwitch.IsToggled) { LoaderPlowLabel.Text = "Yes"; }
                else { LoaderPlowLabel.Text = "No"; }

                if (LoadingLoaderSwitch.IsToggled) { LoadingLoaderLabel.Text = "Yes"; }
                else { LoadingLoaderLabel.Text = "No"; }

                if (SnowblowerSwitch.IsToggled) { SnowblowerLabel.Text = "Yes"; }
                else { SnowblowerLabel.Text = "No"; }

                if (DozerSwitch.IsToggled) { DozerLabel.Text = "Yes"; }
                else { DozerLabel.Text = "No"; }

                if (ChemTruckSwitch.IsToggled) { ChemTruckLabel.Text = "Yes"; }
                else { ChemTruckLabel.Text = "No"; }
            }
            else
            {
                // Reached only when the record parsed but the status was not a success code.
                await DisplayAlert("Error!", "Server could not get your Experience.", "Ok");
            }

        }
        catch (Exception e)
        {
            e.ToString();
            await DisplayAlert("Error!", "Error getting profile check connection.", "Ok");
        }
    }
    /// <summary>
    /// Asks the server whether the current user has a CDL. The method returns true only when the
    /// body is exactly "Ok", compared case-sensitively with no trimming. Any other body, whatever
    /// the status, returns false, and so does any exception. A network failure therefore reads the
    /// same as having no CDL.
    /// </summary>
    private async Task<bool> HasCDL()
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "HasCDL");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);

            var client = new HttpClient();
            var response = await client.SendAsync(request);

            // Result blocks until the body text is read. The status code is never looked at, only
            // this text.
            var responseString = response.Content.ReadAsStringAsync().Result;

            if (responseString == "Ok")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// Only turning Trucking on is gated. Turning it off posts false without any check.
    /// </summary>
    private async void TruckingSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (TruckingSwitch.IsToggled)
        {
            if (!await HasCDL())
            {
                await DisplayAlert("No CDL!", "You must have a CDL to have trucking experience. If you do have a CDL, please update your profile by going to the My Info button on the main page.", "Ok");
                // With no CDL, no update is posted and the page is left. The switch stays on in
                // this page instance, and the user returns to the navigation root.
                await Navigation.PopToRootAsync();
            }
            else
            {
                // SetHaveTrucking sets IsToggled to true while it is already true. That raises no
                // new Toggled event, so this handler is not re-entered.
                SetHaveTrucking();
            }
        }
        else
        {
            SetNoTrucking();
        }
}
    /// <summary>
    /// The label and switch change at once. UpdateTrucking is async void and not awaited, so a
    /// failed post only shows an alert and the UI keeps the new value.
    /// </summary>
    private void SetHaveTrucking()
    {
        TruckingLabel.Text = "Yes";
        TruckingSwitch.IsToggled = true;
        UpdateTrucking(true);
    }
    private void SetNoTrucking()
    {
        TruckingLabel.Text = "No";
        TruckingSwitch.IsToggled = false;
        UpdateTrucking(false);
    }
    /// <summary>
    /// Posts the trucking value in the isCert header, where bool.ToString gives "True" or "False".
    /// Unlike the other Update methods, it counts the call as done only when the body is exactly
    /// "Ok", whatever the status code.
    /// </summary>
    private async void UpdateTrucking(bool isCert)
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateTrucking");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            request.Headers.Add("isCert", isCert.ToString());

            var client = new HttpClient();
            var response = await client.SendAsync(request);

            // Result blocks until the body is read. An exception while reading it goes to the
            // catch alert.
            var responseString = response.Content.ReadAsStringAsync().Result;

            if (responseString != "Ok")
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
        }
    }
    /// <summary>
    /// Broom and the five switches below it share this pattern: nothing is checked first, on calls
    /// SetHave and off calls SetNo.
    /// </summary>
    private void BroomSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (BroomSwitch.IsToggled)
        {
            SetHaveBroom();
        }
        else
        {
            SetNoBroom();
        }
    }
    /// <summary>
    /// The assignment below does not raise Toggled again, because the switch already holds that
    /// value.
    /// </summary>
    private void SetHaveBroom()
    {
        BroomLabel.Text = "Yes";
        BroomSwitch.IsToggled = true;
        UpdateBroom(true);
    }
    private void SetNoBroom()
    {
        BroomLabel.Text = "No";
        BroomSwitch.IsToggled = false;
        UpdateBroom(false);
    }
    /// <summary>
    /// Posts Type UpdateBroom with isCert set to "True" or "False". An exception while building or
    /// sending the request shows the same alert as a failed status.
    /// </summary>
    private async void UpdateBroom(bool isCert)
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateBroom");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            request.Headers.Add("isCert", isCert.ToString());

            var client = new HttpClient();
            var response = await client.SendAsync(request);

            // Only the status code is checked here; the body is not used.
            if (!response.IsSuccessStatusCode)
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
        }
    }
    private void LoaderPlowSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (LoaderPlowSwitch.IsToggled)
        {
            SetHaveLoaderPlow();
        }
        else
        {
            SetNoLoaderPlow();
        }
    }
    private void SetHaveLoaderPlow()
    {
        LoaderPlowLabel.Text = "Yes";
        LoaderPlowSwitch.IsToggled = true;
        // UpdateLoadingPlow is the method that sends Type UpdateLoaderPlow.
        UpdateLoadingPlow(true);
    }
    private void SetNoLoaderPlow()
    {
        LoaderPlowLabel.Text = "No";
        LoaderPlowSwitch.IsToggled = false;
        UpdateLoadingPlow(false);
    }
    /// <summary>
    /// Posts the loader-plow value as isCert. Like UpdateBroom, it judges success only by the
    /// status code.
    /// </summary>
    private async void UpdateLoadingPlow(bool isCert)
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateLoaderPlow");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            request.Headers.Add("isCert", isCert.ToString());

            var client = new HttpClient();
            var response = await client.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
        }
    }
    private void LoadingLoaderSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (LoadingLoaderSwitch.IsToggled)
        {
            SetHaveLoadingLoader();
        }
        else
        {
            SetNoLoadingLoader();
        }
    }
    /// <summary>
    /// The label and switch update before the post is sent, and they are not rolled back if it
    /// fails.
    /// </summary>
    private void SetHaveLoadingLoader()
    {
        LoadingLoaderLabel.Text = "Yes";
        LoadingLoaderSwitch.IsToggled = true;
        UpdateLoadingLoader(true);
    }
    private void SetNoLoadingLoader()
    {
        LoadingLoaderLabel.Text = "No";
        LoadingLoaderSwitch.IsToggled = false;
        UpdateLoadingLoader(false);
    }
    /// <summary>
    /// Posts Type UpdateLoadingLoader. A non-success status and an exception both show the same
    /// alert.
    /// </summary>
    private async void UpdateLoadingLoader(bool isCert)
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateLoadingLoader");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            request.Headers.Add("isCert", isCert.ToString());

            var client = new HttpClient();
            var response = await client.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
        }
    }
    private void SnowblowerSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (SnowblowerSwitch.IsToggled)
        {
            SetHaveSnowblower();
        }
        else
        {
            SetNoSnowblower();
        }
    }
    /// <summary>
    /// The label is written before the post; UpdateSnowblower is started without being awaited.
    /// </summary>
    private void SetHaveSnowblower()
    {
        SnowblowerLabel.Text = "Yes";
        SnowblowerSwitch.IsToggled = true;
        UpdateSnowblower(true);
    }
    private void SetNoSnowblower()
    {
        SnowblowerLabel.Text = "No";
        SnowblowerSwitch.IsToggled = false;
        UpdateSnowblower(false);
    }
    /// <summary>
    /// Posts Type UpdateSnowblower with isCert set to "True" or "False" and checks only the status
    /// code.
    /// </summary>
    private async void UpdateSnowblower(bool isCert)
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateSnowblower");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            request.Headers.Add("isCert", isCert.ToString());

            var client = new HttpClient();
            var response = await client.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
        }
    }
    private void DozerSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (DozerSwitch.IsToggled)
        {
            SetHaveDozer();
        }
        else
        {
            SetNoDozer();
        }
    }
    /// <summary>
    /// The switch assignment is a no-op when called from DozerSwitch_Toggled, since the switch
    /// already holds the value.
    /// </summary>
    private void SetHaveDozer()
    {
        DozerLabel.Text = "Yes";
        DozerSwitch.IsToggled = true;
        UpdateDozer(true);
    }
    private void SetNoDozer()
    {
        DozerLabel.Text = "No";
        DozerSwitch.IsToggled = false;
        UpdateDozer(false);
    }
    /// <summary>
    /// Posts Type UpdateDozer. Failures produce the alert only and leave the UI in the new state.
    /// </summary>
    private async void UpdateDozer(bool isCert)
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateDozer");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            request.Headers.Add("isCert", isCert.ToString());

            var client = new HttpClient();
            var response = await client.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
        }
    }
    private void ChemTruckSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (ChemTruckSwitch.IsToggled)
        {
            SetHaveChemTruck();
        }
        else
        {
            SetNoChemTruck();
        }
    }
    /// <summary>
    /// Sets the label, then starts UpdateChemTruck without awaiting it.
    /// </summary>
    private void SetHaveChemTruck()
    {
        ChemTruckLabel.Text = "Yes";
        ChemTruckSwitch.IsToggled = true;
        UpdateChemTruck(true);
    }
    private void SetNoChemTruck()
    {
        ChemTruckLabel.Text = "No";
        ChemTruckSwitch.IsToggled = false;
        UpdateChemTruck(false);
    }
    /// <summary>
    /// Posts Type UpdateChemTruck with isCert set to "True" or "False". Success is judged by the
    /// status code alone, and the body is not read.
    /// </summary>
    private async void UpdateChemTruck(bool isCert)
    {
        try
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);

            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateChemTruck");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            request.Headers.Add("isCert", isCert.ToString());

            var client = new HttpClient();
            var response = await client.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
        }
    }
}
