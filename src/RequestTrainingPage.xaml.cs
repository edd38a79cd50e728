/*
 * Page where an operator asks for training. After a Yes confirmation and a non-empty description,
 * it sends a GET request carrying the request type, key, operator id and cleaned description as
 * headers. It then shows the server's reply message and closes the page only when the reply's
 * status is Ok.
 */
using IxteNex.Classes;

namespace IxteNex;

public partial class RequestTrainingPage : ContentPage
{
	public RequestTrainingPage()
	{
		InitializeComponent();
	}

    async void SubmitButtonClicked(object sender, EventArgs e)
    {
        bool answer = await DisplayAlert("Are you sure", "Are you sure you want to request training?", "Yes", "No");
        if (answer == true)
        {
            // The description is checked only after confirmation, so an empty one still prompts
            // first; the return leaves the page open for editing.
            if (DescEntry.Text == "" || DescEntry.Text == null)
            {
                await DisplayAlert("Enter Description", "Please enter a training description.", "Ok");
                return;
            }

            var desc = ClassMain.RemoveSpecialCharacters(DescEntry.Text);

            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "RequestTraining");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", App.OperatorUnique);
            request.Headers.Add("desc", desc);

            HttpClient client = new HttpClient();
            HttpResponseMessage response = await Functions.Send(client, request, "Failed~Training request not sent, please check connection and try again");

            string responseContent = await response.Content.ReadAsStringAsync();

            // The reply is "status~message"; with no '~' present, the whole reply is shown.
            string[] Results = responseContent.Split('~');

            // A reply of "Ok~Sent" gives ["Ok","Sent"], so the alert shows "Sent" and the page is
            // popped.
            if (Results[0] == "Ok")
            {
                await DisplayAlert("Training Request Sent", Results.Last(), "Ok");
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Failed", Results.Last(), "Ok");
            }

        }
    }
}
