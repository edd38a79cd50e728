/*
 * Lets an operator request or return a C badge through a single web endpoint. On construction the
 * page asks the server whether the operator already holds a badge, then shows either the request
 * button or the return button. Every server call is a GET to Classes.Functions.URL whose Type
 * header picks the operation, with the shared Key and App.OperatorUnique as ID. Request and return
 * replies carry an asset ID, key-box spot and code separated by tildes, which are shown in an
 * alert before navigation pops to the root page.
 */
namespace IxteNex;

public partial class CBadgePage : ContentPage
{
    public CBadgePage()
	{
		InitializeComponent();
        // AssetCheck is async void and is not awaited, so the constructor returns before the
        // server answers and the buttons get their state only when the check completes.
        AssetCheck();

    }
    /// <summary>
    /// Sets both IsEnabled and IsVisible on each button, so only one action is offered once the
    /// check finishes.
    /// </summary>
    public async void AssetCheck()
    {
        bool hasBadge = await CheckIfHasBadge();
        if (hasBadge)
        {
            RequestBadgeBtn.IsEnabled = false;
            RequestBadgeBtn.IsVisible = false;
            ReturnBadgeBtn.IsEnabled = true;
            ReturnBadgeBtn.IsVisible = true;
            StatusLabel.Text = "You currently have a C Badge, please click the button below to return it.";
        }
        else
        {
            RequestBadgeBtn.IsEnabled = true;
            RequestBadgeBtn.IsVisible = true;
            ReturnBadgeBtn.IsEnabled = false;
            ReturnBadgeBtn.IsVisible = false;
            StatusLabel.Text = "Please click the button below to request a C Badge.";
        }

    }
    private async void CBadgeRequest_Clicked(object sender, EventArgs e)
    {
        string output = await GetCBadgeRequest();
        // A reply of "Nothing" means no badge is free; any other reply is parsed as three fields.
        if (output == "Nothing")
        {
            await DisplayAlert("C Badge Request", "There are currently no badges available.", "Ok");
            return;
        }
        // A reply such as "A7~3~5512" yields asset A7, spot 3 and code 5512; a reply with fewer
        // than three tilde fields throws IndexOutOfRangeException in these lines.
        string assetid = output.Split("~")[0];
        string box = output.Split("~")[1];
        string code = output.Split("~")[2];
        await DisplayAlert("C Badge Request", "Your AssetID is: " + assetid + ". The location in the key box is spot: " + box + ". The code to get into the keybox is: " + code, "Ok");
        await Navigation.PopToRootAsync();
    }
    private async void CBadgeReturn_Clicked(object sender, EventArgs e)
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "ReturnBadge");
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("ID", App.OperatorUnique);
        HttpClient client = new HttpClient();
        var response = await client.SendAsync(request);
        string output = await response.Content.ReadAsStringAsync();
        // There is no "Nothing" check on this path, so every reply is split as asset~spot~code.
        string assetid = output.Split("~")[0];
        string box = output.Split("~")[1];
        string code = output.Split("~")[2];
        await DisplayAlert("Return C Badge", "Your AssetID is: " + assetid + ". The location in the key box is spot: " + box + ". The code to get into the keybox is: " + code, "Ok");
        await Navigation.PopToRootAsync();
    }

    private async Task<string> GetCBadgeRequest()
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "GetCBadge");
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("ID", App.OperatorUnique);
        HttpClient client = new HttpClient();
        var response = await client.SendAsync(request);
        return await response.Content.ReadAsStringAsync();
    }

    private async Task<bool> CheckIfHasBadge()
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "CheckIfHasBadge");
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("ID", App.OperatorUnique);
        HttpClient client = new HttpClient();
        var response = await client.SendAsync(request);
        string output = await response.Content.ReadAsStringAsync();
        // "True" from CheckIfHasBadge means the worker holds a badge, so this returns true and
        // AssetCheck shows the return button.
        if (output == "True")
        {
            return true;
        }
        return false;
    }
}
