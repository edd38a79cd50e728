/*
 * After the operator confirms and fills in a description and the supervisor's code, sends the
 * training event as headers of a GET and shows the message from the server's "status~message"
 * reply.
 */
using IxteNex.Classes;
using Microsoft.Maui.Platform;

namespace IxteNex;

public partial class VerifyTrainingPage
{
    private async void VerifyButtonClicked(object sender, EventArgs e)
    {
        Boolean result = await DisplayAlert("Are you sure", "Are you sure you want to verify this training event?",  "Yes", "No");
        if (result == true) {
            // Empty and null text are both refused, but text of only spaces passes.
            if (DescEntry.Text == "" || DescEntry.Text == null)
            {
                await DisplayAlert("Enter Description", "Please enter a training description.", "Ok");
                return;
            }
            else if (CodeEntry.Text == "" | CodeEntry.Text == null)
            {
                await DisplayAlert("Enter Verification Code", "Please enter the supervisor's training code.", "Ok");
                return;
            }
            else
            {
                // Special characters are removed from the description only; the code is sent as
                // typed.
                String desc = ClassMain.RemoveSpecialCharacters(DescEntry.Text);
                HttpRequestMessage request = new HttpRequestMessage();
                request.RequestUri = new Uri(Functions.URL);
                request.Method = HttpMethod.Get;
                request.Headers.Add("Type", "VerifyTraining");
                request.Headers.Add("Key", Functions.Key);
                request.Headers.Add("id", App.OperatorUnique);
                request.Headers.Add("trainingCode", CodeEntry.Text);
                request.Headers.Add("desc", desc);
                // Date is read through .Value, which throws when it holds no date. The time part
                // is sent as well.
                request.Headers.Add("eventDate", EventDatePicker.Date.Value.ToString("M/d/yyyy h:mm:ss tt"));

                var client = new HttpClient();

                HttpResponseMessage response = await client.SendAsync(request);
                String reply = await response.Content.ReadAsStringAsync();

                // Only "Ok" as the first part closes the page. Any other reply shows its second
                // part, so every reply must contain a '~'.
                if(reply.Split('~')[0] == "Ok")
                {
                    await DisplayAlert("Training Verified", reply.Split('~')[1], "Ok");
                    await Navigation.PopAsync();
                    return;
                }
                else
                {
                    await DisplayAlert("Failed", reply.Split('~')[1], "Ok");
                    return;
                }
            }
        }
    }
}
