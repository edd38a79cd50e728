/*
 * Loads and shows the signed-in operator's assigned equipment, crew, bus, tablet code and clock-in
 * state, and lets them like or unlike the equipment. The constructor shows the activity indicator
 * and starts GetPreferredInfo and GetIsClockedIn without waiting for either. Each request goes to
 * the same URL with a Type header naming the operation, plus the Key and operator ID headers.
 * GetPreferredInfo fills the equipment part, keeps the barcode in equipmentID and then starts
 * GetInfo for crew, bus and code. The heart button's text doubles as the liked state, and its
 * click handler sends the change using the stored barcode.
 */
using IxteNex.Classes;
using Newtonsoft.Json;

namespace IxteNex;

/// <summary>
/// This page will show the operator their current equipment assigned, current crew and Bus, along with the image and code of the equipment
/// <br></br>
/// This will also show if they are currently clocked in or not
/// </summary>
public partial class PreferredEquipmentPage : ContentPage
{

    /// <summary>
    /// Barcode of the assigned equipment, set by GetPreferredInfo; while it is still empty, a heart
    /// click changes only the button text.
    /// </summary>
    string equipmentID = "";

    public PreferredEquipmentPage()
    {
        InitializeComponent();

        // Only the end of GetPreferredInfo hides this indicator, so it can stop before
        // GetIsClockedIn or GetInfo have filled their labels.
        ActInd.IsVisible = true;
        ActInd.IsRunning = true;

        // Both methods are async void, so the constructor returns at once and the two requests
        // finish in no fixed order.
        GetPreferredInfo();

        GetIsClockedIn();
    }


    private async void GetPreferredInfo()
    {
        try
        {
            HttpRequestMessage Myhttprequest = new HttpRequestMessage();
            Myhttprequest.RequestUri = new Uri(Functions.URL);
            Myhttprequest.Method = HttpMethod.Get;

            // The server picks the operation from this Type header; the other methods differ from
            // this request only in that value.
            Myhttprequest.Headers.Add("Type", "GetPreferredInfo");
            Myhttprequest.Headers.Add("Key", Functions.Key);
            Myhttprequest.Headers.Add("ID", App.OperatorUnique);

            HttpClient httpClient = new HttpClient();
            // Caps the buffered body at 25,600,000 bytes; a larger body makes the read fail and
            // lands in the catch below, which can hold the picture bytes.
            httpClient.MaxResponseContentBufferSize = 25600000;

            HttpResponseMessage MyResponse = await httpClient.SendAsync(Myhttprequest);

            var jsonString = await MyResponse.Content.ReadAsStringAsync();
         
            // Only the first element is used; text that is not a JSON list throws here and skips
            // to the end of the method.
            List<PreferredInfoClass> result = JsonConvert.DeserializeObject<List<PreferredInfoClass>>(jsonString);
            if (result.Count > 0)
            {
                ImageLabel.IsVisible = true;
                PreferredEquipmentLabel.Text = result[0].Info;
                PreferredEquipmentLabel.TextColor = Color.FromArgb("#006F13");

                // Started without awaiting; it overwrites the crew, bus and code labels, which the
                // empty branch below sets itself instead.
                GetInfo();

                HeartButton.IsVisible = true;

                // These exact strings must match the one HeartButton_Clicked compares against, as
                // the handler reads its state back from the text.
                if(result[0].LikedMachine)
                {
                    HeartButton.Text = "❤\uFE0F";
                }
                else
                {
                    HeartButton.Text = "🤍";
                }

                equipmentID = result[0].Barcode;

                if (result[0].Picture != null)
                {
                    // The picture arrives as a byte array; with no picture the image is left unset
                    // and the label explains why.
                    var StreamGet = new MemoryStream(result[0].Picture);
                    EquipmentPicture.Source = ImageSource.FromStream(() => StreamGet);
                }
                else
                {
                    ImageLabel.Text = "No Image of Equipment!";
                }
            }
            else
            {
                PreferredEquipmentLabel.Text = "No Equipment Assigned";
                PreferredEquipmentLabel.TextColor = Color.FromArgb("#A30000");

                CrewLabel.Text = "No Crew Assigned";
                CrewLabel.TextColor = Color.FromArgb("#A30000");

                BusLabel.Text = "No Bus Assigned";
                BusLabel.TextColor = Color.FromArgb("#A30000");

                CodeLabel.Text = "No Equipment Assigned";
                CodeLabel.TextColor = Color.FromArgb("#A30000");

                HeartButton.IsVisible = false;
                
            }

        }
        catch (Exception)
        {
        }

        // Reached after success and after a swallowed exception alike, so the indicator stops once
        // this request is over.
        ActInd.IsVisible = false;
        ActInd.IsRunning = false;
    }

    private async void GetOnFirstCall()
    {
        HttpRequestMessage Myhttprequest = new HttpRequestMessage();
        Myhttprequest.RequestUri = new Uri(Functions.URL);
        Myhttprequest.Method = HttpMethod.Get;

        Myhttprequest.Headers.Add("Type", "GetOnFirstCall");
        Myhttprequest.Headers.Add("Key", Functions.Key);
        Myhttprequest.Headers.Add("ID", App.OperatorUnique);

        HttpClient httpClient = new HttpClient();
        HttpResponseMessage MyResponse = await httpClient.SendAsync(Myhttprequest);
        string theData = await MyResponse.Content.ReadAsStringAsync();
        string[] splitData = theData.Split("~");
      
        if (splitData[0] == "A")
        {
        
        }
        else if (splitData[0] == "B")
        {
            
        }
    }

    /// <summary>
    /// This function will check to see if the current operator is clocked in or not
    /// <br></br>The result is shown on the clock in status label
    /// </summary>
    public async void GetIsClockedIn()
    {
        HttpRequestMessage Myhttprequest = new HttpRequestMessage();
        Myhttprequest.RequestUri = new Uri(Functions.URL);
        Myhttprequest.Method = HttpMethod.Get;

        Myhttprequest.Headers.Add("Type", "IsClockedIn");
        Myhttprequest.Headers.Add("Key", Functions.Key);
        Myhttprequest.Headers.Add("ID", App.OperatorUnique);

        HttpClient httpClient = new HttpClient();
        string theData;
        try
        {
            HttpResponseMessage MyResponse = await httpClient.SendAsync(Myhttprequest);
            theData = await MyResponse.Content.ReadAsStringAsync();
        }
        catch (Exception)
        {
            // Unreachable: the label keeps its text, as GetPreferredInfo does on an error.
            return;
        }


        // Only the exact body "False" counts as clocked out; any other text, even an empty one,
        // shows clocked in.
        if(theData == "False")
        {
            ClockInStatusLabel.Text = "Currently Clocked Out ❌";
            ClockInStatusLabel.TextColor = Color.FromArgb("#A30000");
        }
        else
        {
            ClockInStatusLabel.Text = "Currently Clocked In ✅";
            ClockInStatusLabel.TextColor = Color.FromArgb("#006F13");
        }
    }

    public async void GetInfo()
    {
        HttpRequestMessage Myhttprequest = new HttpRequestMessage();
        Myhttprequest.RequestUri = new Uri(Functions.URL);
        Myhttprequest.Method = HttpMethod.Get;

        Myhttprequest.Headers.Add("Type", "GetCrew");
        Myhttprequest.Headers.Add("Key", Functions.Key);
        Myhttprequest.Headers.Add("ID", App.OperatorUnique);

        HttpClient httpClient = new HttpClient();
        List<PreferredInfoClass> result;
        try
        {
            HttpResponseMessage MyResponse = await httpClient.SendAsync(Myhttprequest);

            var jsonString = await MyResponse.Content.ReadAsStringAsync();

            result = JsonConvert.DeserializeObject<List<PreferredInfoClass>>(jsonString);
        }
        catch (Exception)
        {
            // Unreachable or unreadable: the labels keep their texts.
            return;
        }
        // Only the first element is read; an empty list sets the same red texts GetPreferredInfo
        // uses when no equipment is assigned.
        if (result.Count > 0)
        {

            CrewLabel.Text = result[0].Info;
            CrewLabel.TextColor = Color.FromArgb("#006F13");

            // The bus label is filled from ClockInNotes and the code label from TabletCode of the
            // same record.
            BusLabel.Text = result[0].ClockInNotes;
            BusLabel.TextColor = Color.FromArgb("#006F13");

            CodeLabel.Text = result[0].TabletCode;
            CodeLabel.TextColor = Color.FromArgb("#006F13");
        }
        else
        {
            CrewLabel.Text = "No Crew Assigned";
            CrewLabel.TextColor = Color.FromArgb("#A30000");

            BusLabel.Text = "No Bus Assigned";
            BusLabel.TextColor = Color.FromArgb("#A30000");

            CodeLabel.Text = "No Equipment Assigned";
            CodeLabel.TextColor = Color.FromArgb("#A30000");
        }
    }

    private async void HeartButton_Clicked(object sender, EventArgs e)
    {
        bool like = false;

        // The current text decides the new state: with "🤍" shown, like becomes true and the red
        // heart is shown; with the red heart shown, like becomes false.
        if (HeartButton.Text == "❤\uFE0F")
        {
            like = false;
            HeartButton.Text = "🤍";
        }
        else
        {
            like = true;
            HeartButton.Text = "❤\uFE0F";
        }

        // The button flips before the server call, and the call's outcome is not reflected back on
        // the button here.
        if(equipmentID != "")
        {
            await EquipmentClass.LikeEquipment(equipmentID, App.OperatorUnique, like);
        }
    }
}
