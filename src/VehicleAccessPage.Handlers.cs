/*
 * Lets the signed-in operator borrow or return a vehicle. Every request is a GET to Functions.URL
 * whose Type header names the action and which also carries Functions.Key and App.OperatorUnique.
 * AssetCheck asks CheckIfHasVehicle and then shows either the request button or the return button,
 * never both. The request and return handlers read a reply of the form "id~spot~code" as the asset
 * ID, its key box spot and the box code, show these, and go back to the root page.
 */
using System;
using System.Threading.Tasks;
using IxteNex.Classes;
using Microsoft.Maui.ApplicationModel;

namespace IxteNex
{
    public partial class VehicleAccessPage
    {
        /// <summary>
        /// Because this is async void, callers get control back at the first await, before the
        /// buttons change.
        /// </summary>
        public async void AssetCheck()
        {
            if (await CheckIfHasVehicle())
            {
                RequestVehicleBtn.IsEnabled = false;
                RequestVehicleBtn.IsVisible = false;
                ReturnVehicleBtn.IsEnabled = true;
                ReturnVehicleBtn.IsVisible = true;
                StatusLabel.Text = "You currently have a Vehicle, please click the button below to return it.";
            }
            else
            {

                RequestVehicleBtn.IsEnabled = true;
                RequestVehicleBtn.IsVisible = true;
                ReturnVehicleBtn.IsEnabled = false;
                ReturnVehicleBtn.IsVisible = false;
                StatusLabel.Text = "Please click the button below to request a Vehicle.";
            }
        }

        private async void VehicleRequest_Clicked(object sender, EventArgs e)
        {
            // Only "Nothing" is handled as "no vehicle". Every other reply is read as
            // "id~spot~code", so the server must send at least three parts separated by '~'.
            var reply = await GetVehicleRequest();

            if (reply == "Nothing")
            {
                await DisplayAlert("Vehicle Request", "There are currently no vehciles available.", "Ok");
                return;
            }

            // Example: "T12~4~5831" gives id T12, spot 4 and code 5831.
            var id = reply.Split('~')[0];
            var loc = reply.Split('~')[1];
            var code = reply.Split('~')[2];

            await DisplayAlert("Vehicle Request", "Your AssetID is: " + id + ". The location in the key box is spot: " + loc + ". The code to get into the keybox is: " + code,"Ok");

            
            // Runs only after the alert is closed, because the task from DisplayAlert completes
            // when the user dismisses it.
            await Navigation.PopToRootAsync();
            
        }

        private async void VehicleReturn_Clicked(object sender, EventArgs e)
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            // This request identifies the operator with the userID header, as GetVehicleRequest
            // does, while CheckIfHasVehicle uses ID.
            request.Headers.Add("Type", "ReturnVehicle");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);

            var client = new HttpClient();

            HttpResponseMessage response = await client.SendAsync(request);
            string result = await response.Content.ReadAsStringAsync();

            // Any reply other than "id~spot~code", such as "Nothing", is shown as it came.
            if (result.Split('~').Length < 3)
            {
                await DisplayAlert("Return Vehicle", result, "Ok");
                return;
            }
            var id = result.Split('~')[0];
            var loc = result.Split('~')[1];
            var code = result.Split('~')[2];

            await DisplayAlert("Return Vehicle", "Your AssetID is: " + id + ". The location in the key box is spot: " + loc +". The code to get into the keybox is: " + code, "Ok");

            await Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Returns the server's reply unchanged; VehicleRequest_Clicked interprets it.
        /// </summary>
        private async Task<String> GetVehicleRequest()
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetVehicleRequest");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);

            var client = new HttpClient();

            HttpResponseMessage response = await client.SendAsync(request);
            return await response.Content.ReadAsStringAsync();
        }

        private async Task<Boolean> CheckIfHasVehicle()
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "CheckIfHasVehicle");
            request.Headers.Add("Key", Functions.Key);
            // The operator goes in the ID header here, not in userID as in the other two requests.
            request.Headers.Add("ID", App.OperatorUnique);
            // Send HTTP Get
            var client = new HttpClient();

            HttpResponseMessage response = await client.SendAsync(request);
            string result = await response.Content.ReadAsStringAsync();

            // Only the exact text "True" counts as having a vehicle. Any other reply, such as
            // "true" or an error page, reads as no vehicle.
            if (result == "True") { return true; }

            return false;
        }
    }
}
