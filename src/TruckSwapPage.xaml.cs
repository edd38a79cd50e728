namespace IxteNex;

public partial class TruckSwapPage : ContentPage
{
	public TruckSwapPage()
	{
        
        InitializeComponent();

        // The order of these entries sets the indices 0, 1 and 2 that
        // SwapPicker_SelectedIndexChanged branches on, so reordering them changes which branch
        // each choice runs.
        SwapPicker.Items.Add("Make a selection here!");
        SwapPicker.Items.Add("I am Clocking Out");
        SwapPicker.Items.Add("I am Clocking In");
        SwapPicker.SelectedIndex = 0;

	}

    private void GetSwapCode_Clicked(object sender, EventArgs e)
    {

    }

    private async void EnterSwapCode_Clicked(object sender, EventArgs e)
    {
        string swapCode = CodeEntry.Text;
        
       
        // The comparison is exact and case-sensitive, so a reply like "ok", or "Ok" with trailing
        // whitespace, takes the error branch.
        if(await SendSwapTruck(swapCode) == "Ok")
        {
            await DisplayAlert("Swap Trucks Complete", "Swap Trucks process now complete. Thank you.", "Ok");
            // Popping to the root leaves the whole swap flow, not just this page.
            await Navigation.PopToRootAsync();
            
        }
        else
        {
            await DisplayAlert("Error", "There was an error trying to swap trucks. Make sure you entered the correct code and try again.", "Ok");
        }
    }

    private async void SwapPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (SwapPicker.SelectedIndex == 0)
        {
            GetSwapCodeButton.IsEnabled = false;
            GetSwapCodeButton.IsVisible = false;
           

            EnterSwapCodeStack.IsVisible = false;
            EnterSwapCodeStack.IsEnabled = false;


            CodeLabel.IsEnabled = false;
            CodeLabel.IsVisible = false;
            InfoLabel.IsEnabled = false;
            InfoLabel.IsVisible = false;


        }
        else if (SwapPicker.SelectedIndex == 1)
        {
            string swapCode = await GetSwapCode();
            // "0" is the fallback reply passed to Send in GetSwapCode, so it marks a request that
            // could not be sent, not a code.
            if(swapCode == "0")
            {
                await DisplayAlert("Swap Code Error", "There was a problem getting your truck swap code. Please check your data/wifi connection and try again", "Ok");
            }
            else
            {
                CodeLabel.Text = swapCode;
            }
            // The labels are shown even after the error alert; the code label then keeps whatever
            // text it had before.
            CodeLabel.IsEnabled = true;
            CodeLabel.IsVisible = true;
            InfoLabel.IsEnabled = true;
            InfoLabel.IsVisible = true;

            EnterSwapCodeStack.IsVisible = false;
            EnterSwapCodeStack.IsEnabled = false;
        }
        else if (SwapPicker.SelectedIndex == 2)
        {
            // Clocking in hides the fetched-code display and shows only the entry area used by
            // EnterSwapCode_Clicked.
            GetSwapCodeButton.IsEnabled = false;
            GetSwapCodeButton.IsVisible = false;

            CodeLabel.IsEnabled = false;
            CodeLabel.IsVisible = false;
            InfoLabel.IsEnabled = false;
            InfoLabel.IsVisible = false;

            EnterSwapCodeStack.IsVisible = true;
            EnterSwapCodeStack.IsEnabled = true;
        }

    }

    /// <summary>
    /// Builds a GET whose headers carry the action, key and ReturnID, and returns the reply body as
    /// the code text.
    /// </summary>
    async Task<string> GetSwapCode()
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "GetSwapCode");
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("ReturnID", App.OperatorUnique);

        HttpClient client = new HttpClient();
        // Unsent: the failure reply, so the caller asks to check the connection.
        var swapCode = await Classes.Functions.Send(client, request, "0");
        return await swapCode.Content.ReadAsStringAsync();
    }

    async Task<string> SendSwapTruck(string swapCode)
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Post;
        request.Headers.Add("Type", "SwapTruck");
        request.Headers.Add("Key", Classes.Functions.Key);
        // This post identifies the operator with a RecID header, while the GET in GetSwapCode uses
        // ReturnID.
        request.Headers.Add("RecID", App.OperatorUnique);
        request.Headers.Add("SwapCode", swapCode);

        HttpClient client = new HttpClient();
        // Unsent: an empty reply, which like any text but "Ok" takes the caller's error branch.
        var returnMsg = await Classes.Functions.Send(client, request);
        return await returnMsg.Content.ReadAsStringAsync();

    }
}
