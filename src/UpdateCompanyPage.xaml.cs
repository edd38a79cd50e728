/*
 * Lets the signed-in user change their company. The picker gets a prompt entry followed by the
 * names from CompaniesClass.GetCompanies. The button posts the chosen name with the user's phone
 * number and returns to the root page on a success status.
 */
namespace IxteNex;

public partial class UpdateCompanyPage : ContentPage
{
	public UpdateCompanyPage()
	{
		InitializeComponent();
        SetupCompanies();
	}




    /// <summary>
    /// This is async void and is called from the constructor without being awaited, so the page can
    /// show before the list arrives; SelectedIndex is set to 0 only after loading.
    /// </summary>
    public async void SetupCompanies()
    {
        CompanyPicker.Items.Add("Please Select A Company");

        List<string> companies = await Classes.CompaniesClass.GetCompanies();

        foreach(string company in companies) 
        {
            CompanyPicker.Items.Add(company);
        }
        CompanyPicker.SelectedIndex = 0;
    }

    async void UpdateCompanyButtonClicked(object sender, EventArgs e) 
    {
        // Index 0 is the prompt entry and -1 means the list has not loaded; neither is sent.
        if (CompanyPicker.SelectedIndex > 0)
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Classes.Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateCompany");
            request.Headers.Add("Key", Classes.Functions.Key);
            request.Headers.Add("Phone", App.UserPhone);
            // The company is sent as the picker's display text, not as an index or id.
            request.Headers.Add("Company", CompanyPicker.SelectedItem.ToString());
            HttpClient client = new HttpClient();
            // The request goes straight through SendAsync rather than Classes.Functions.Send, so
            // no fallback reply is used here.
            HttpResponseMessage response = await client.SendAsync(request);

            // Success here depends only on the HTTP status code; the body text is not checked.
            if (response.IsSuccessStatusCode)
            {
                await DisplayAlert("Success!", "Your information has been updated.", "Ok");
                await Navigation.PopToRootAsync();
            }
            else
            {
                await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
            }
        }
        else
        {
            await DisplayAlert("Select Company", "Please select a company from the drop down list.", "Ok");
        }

    }
}
