/*
 * Lets a user report an incident for an operator and send it to the server. SetupPickers loads the
 * operators once, keeps an ID-to-name map and fills the picker behind a placeholder at index 0.
 * SubmitButtonClicked checks the selection and each entry, turns the chosen name back into its
 * operator ID, and posts every field as a request header. The reply text is split on '~' to decide
 * between a success message with navigation back to the root page and an error alert.
 */
using IxteNex.Classes;
using System.Linq;

namespace IxteNex;

public partial class ReportIncidentPage : ContentPage
{
    /// <summary>
    /// Maps operator ID to operator name and is filled only by SetupPickers; the picker lists these
    /// names after the placeholder.
    /// </summary>
    Dictionary<string, string> operIDNameKey = new Dictionary<string, string>();

	public ReportIncidentPage()
	{
        this.InitializeComponent();

        SetupPickers(); 
    }

    /// <summary>
    /// This is async void and started from the constructor, so the page shows before the operators
    /// arrive. The placeholder is added before the await, which keeps it at index 0.
    /// </summary>
    async void SetupPickers()
    {
        OperatorNamePicker.Items.Add("Select Operator Here");

        List<OperatorClass> alloperators = await OperatorClass.GetAllOperators();

        foreach (OperatorClass opr in alloperators)
        {
            // Dictionary.Add throws if the same operator ID appears twice.
            operIDNameKey.Add(opr.OperatorID, opr.OperatorName);
        }

        foreach (string oprnam in operIDNameKey.Values)
        {
            OperatorNamePicker.Items.Add(oprnam);
        }

        OperatorNamePicker.SelectedIndex = 0;
    }

    async void SubmitButtonClicked(object sender, EventArgs e)
    {
        string communicationID = "";

        // Index 0 is the placeholder, so this branch means a real operator was chosen.
        if (OperatorNamePicker.SelectedIndex != 0)
        {
            string operatorname = OperatorNamePicker.Items[OperatorNamePicker.SelectedIndex];
            // Finds the operator ID from the displayed name by taking the first map entry whose
            // name matches.
            communicationID = operIDNameKey.First(X => X.Value == operatorname).Key;
        }
        else
        {
            await this.DisplayAlert("Select an Operator", "Please select an operator from the drop down list.", "Ok");
            return;
        }

        // Null or empty text is rejected, but text made only of spaces passes.
        if (LocationEntry.Text == "" || LocationEntry.Text == null)
        {
            await this.DisplayAlert("Enter a Location", "Please enter the location of the incident.", "Ok");
            return;
        }

        if (EquipmentEntry.Text == "" || EquipmentEntry.Text == null)
        {
            await this.DisplayAlert("Enter Equipment", "Please enter the machine the operator was using at the time of the incident.", "Ok");
            return;
        }

        if (RequestEntry.Text == "" || RequestEntry.Text == null)
        {
            await this.DisplayAlert("Enter Incident Description", "Please enter a description of the incident.", "Ok");
            return;
        }

        // Only the description is cleaned; location and equipment are sent as typed.
        string incidentdescription = ClassMain.RemoveSpecialCharacters(RequestEntry.Text);

        var httpRequest = new HttpRequestMessage();

        httpRequest.RequestUri = new Uri(Functions.URL);
        httpRequest.Method = HttpMethod.Post;
        httpRequest.Headers.Add("Type", "InsertIncident");
        httpRequest.Headers.Add("Key", Functions.Key);
        httpRequest.Headers.Add("foremanID", App.OperatorUnique);
        httpRequest.Headers.Add("operatorID", communicationID);
        // Sends only the date, in the current culture's short format, with no time part.
        httpRequest.Headers.Add("incidentDateTime", IncidentDatePicker.Date.Value.ToShortDateString());
        httpRequest.Headers.Add("location", LocationEntry.Text);
        httpRequest.Headers.Add("equipmentMakeModel", EquipmentEntry.Text);
        httpRequest.Headers.Add("descriptionPreparer", incidentdescription);

        HttpClient httpClient = new HttpClient();

        // Unsent, the text is shown whole as the error below.
        var httpResponse = await Functions.Send(httpClient, httpRequest, "Server Error. Incident not sent, please check connection and try again");

        var requestResult = httpResponse.Content;
        var result = await requestResult.ReadAsStringAsync();

        // A reply such as "Ok~Saved" gives "Ok" here and "Saved" as the message. Any other reply
        // is shown whole as the error.
        string isOk = result.Split('~')[0];

        if (isOk == "Ok")
        {
            string message = result.Split('~')[1];
            await DisplayAlert("Incident Submitted", message, "Ok");
            await this.Navigation.PopToRootAsync();
        }
        else
        {
            await DisplayAlert("Error", result, "Ok");
        }
    }
}
