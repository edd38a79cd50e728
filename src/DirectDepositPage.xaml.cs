/*
 * A page that collects a bank name, routing number, account number and account type, then posts
 * them to the server. The submit handler checks the three text fields in order and shows an alert
 * for the first empty one. It also requires the terms picker to read Yes. Only then does it call
 * SendData, which reports the server's reply.
 */
namespace IxteNex;

public partial class DirectDepositPage : ContentPage
{
    public DirectDepositPage()
	{
		InitializeComponent();
        AccountTypePicker.Items.Add("Checking Account");
        AccountTypePicker.Items.Add("Savings Account");
        AccountTypePicker.SelectedIndex = 0;
        AcceptPicker.Items.Add("No");
        AcceptPicker.Items.Add("Yes");
        // Both pickers start at index 0, so the terms picker reads No until the user changes it.
        AcceptPicker.SelectedIndex = 0;
    }
    private async void SubmitDirectDepositButtonClicked(object sender, EventArgs e)
    {
        
        if (string.IsNullOrEmpty(BankNameEntry.Text))
        {
            await DisplayAlert("Error", "Please enter the name of the bank for this account", "Ok");
        }
        else if (string.IsNullOrEmpty(RoutingNumberEntry.Text))
        {
            await DisplayAlert("Error", "Please enter your routing number", "Ok");
        }
        else if (string.IsNullOrEmpty(AccountNumberEntry.Text))
        {
            await DisplayAlert("Error", "Please enter your account number", "Ok");
        }
        else
        {
            // The check matches the exact text added in the constructor, so renaming that item
            // would block every submit.
            if (AcceptPicker.SelectedItem.ToString() == "Yes")
            {
                // SendData is not awaited, so this handler returns before the request finishes.
                SendData();
            }
            else
            {
                await DisplayAlert("Accept Terms", 
                    "Please select yes if you agree with the terms above and want to continue.", "Ok");
            }
            
        }
        
    }
    async void SendData()
    {
        HttpRequestMessage request = new HttpRequestMessage();
        request.RequestUri = new Uri(Classes.Functions.URL);
        request.Method = HttpMethod.Post;
        // Every field goes as a header, and Type names the operation for the server.
        request.Headers.Add("Type", "UpdateDirectDeposit");
        request.Headers.Add("Key", Classes.Functions.Key);
        request.Headers.Add("userID", App.OperatorUnique);
        request.Headers.Add("BankName", BankNameEntry.Text);
        request.Headers.Add("RoutingNumber", RoutingNumberEntry.Text);
        request.Headers.Add("AccountNumber", AccountNumberEntry.Text);
        request.Headers.Add("AcctType", AccountTypePicker.SelectedItem.ToString());
        HttpClient client = new HttpClient();
        HttpResponseMessage response = await Classes.Functions.Send(client, request);
        // The update succeeds only if the body is exactly "Ok". Any other text, even a different
        // casing, shows the error alert.
        if(response.Content.ReadAsStringAsync().Result == "Ok")
        {
            await DisplayAlert("Success", "Direct Deposit Updated", "OK");
            // After success, the page returns to the root of the navigation stack.
            await Navigation.PopToRootAsync(true);
        }
        else
        {
            await DisplayAlert("Error", "Server Error. Direct Deposit information not sent, please check connection and try again", "OK");
        }
    }
}
