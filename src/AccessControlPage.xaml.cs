/*
 * Button handlers for an access-control screen: three push a titled page onto the navigation
 * stack, and one fetches a code from the server and shows it in an alert. The fetch reads
 * App.appURL, App.apiKey and App.OperatorUnique, so App must have set those before this page is
 * used.
 */
using Microsoft.Maui.Controls.Xaml;

namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccessControlPage : ContentPage
{
	public AccessControlPage()
	{
		InitializeComponent();
	}

    private async void ClockinTrailer_Clicked(object sender, EventArgs e)
    {
        string Code = await GetClockInTrailerCode();
        await DisplayAlert("Clock In Trailer Code", "The code to the clock in trailer is: " + Code, "Ok");
    }

    private void CBadge_Clicked(object sender, EventArgs e)
    { 
        Navigation.PushAsync(new CBadgePage { Title = "C Badge Access" });
    }

    private void Vehicle_Clicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new VehicleAccessPage { Title = "Vehicle Access" });
    }

    private void TruckSwap_Clicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new TruckSwapPage { Title = "Truck Swap" });
    }


    /// <summary>
    /// Builds a GET whose headers carry the request type, API key and operator ID, and returns the
    /// response body text unchanged, whatever the status code.
    /// </summary>
    private async Task<string> GetClockInTrailerCode()
    {
        var request = new HttpRequestMessage();
        request.RequestUri = new Uri(App.appURL);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "GetClockInTrailerCode");
        request.Headers.Add("Key", App.apiKey);
        request.Headers.Add("ID", App.OperatorUnique);

        var client = new HttpClient();
        var response = await client.SendAsync(request);
        return await response.Content.ReadAsStringAsync();
    }


}
