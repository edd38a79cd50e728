/*
 * Shows the pay breakdown for one shift. The constructor builds the page and starts GetPayInfo,
 * which sends a GET request for the given pk, reads the first record of the returned JSON list and
 * fills the labels. Date and times are shown as the caller passed them. Rates, hour columns, line
 * total and notes come from the response.
 */
using IxteNex.Classes;
using Newtonsoft.Json;

namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PayBreakDownPage : ContentPage
{
    private async void GetPayInfo(string pk, string date, string enterTime, string exitTime)
    {
        try
        {
            // Shown total time is computed locally from the two time strings, not taken from the
            // service; 08:30 to 12:15 gives 03:45:00, and 20:00 to 06:00 ends the next day, 10:00:00.
            TimeSpan duration = DateTime.Parse(exitTime).Subtract(DateTime.Parse(enterTime));
            if (duration < TimeSpan.Zero)
            {
                duration = duration.Add(TimeSpan.FromDays(1));
            }
            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            // The request has no body; the operation name, key and pk all travel as headers.
            request.Headers.Add("Type", "GetPayInfo");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("PK", pk);
            HttpClient httpClient = new HttpClient();

            HttpResponseMessage response = await httpClient.SendAsync(request);

            var contents = await response.Content.ReadAsStringAsync();
            // Only data[0] is read; any further records in the list are ignored.
            var data = JsonConvert.DeserializeObject<List<PayBreakDownClass>>(contents);

            // Each '*' in the notes becomes a line break for the label.
            data[0].Notes = data[0].Notes.Replace('*', '\n');
            DateLabel.Text = date;
            HoursLabel.Text = (enterTime + " - " + exitTime);
            RTLabel.Text = data[0].RT;
            // The rate is converted to a number and shown with two decimals, so a rate of 18.5
            // shows as $18.50.
            PayRateLabel.Text = "$" + String.Format("{0:f2}", Convert.ToDouble(data[0].PayRate));
            KickerLabel.Text = "$" + data[0].Kicker;
            OTLabel.Text = data[0].OT;
            // The second row uses the Sunday rate and the third the holiday rate. All three rows
            // show the same Kicker value.
            PayRateLabel2.Text = "$" + String.Format("{0:f2}", Convert.ToDouble(data[0].SundaySurgeRate));
            KickerLabel2.Text = "$" + data[0].Kicker;
            DTLabel.Text = data[0].DT;
            PayRateLabel3.Text = "$" + String.Format("{0:f2}", Convert.ToDouble(data[0].HolidayRate));
            KickerLabel3.Text = "$" + data[0].Kicker;
            TotalHoursLabel.Text = $"{duration.ToString()}";
            LineTotalLabel.Text = "$" + data[0].LineTotal.ToString();
            NotesLabel.Text = data[0].Notes;

        }
        catch { }
    }

    public PayBreakDownPage(string pk, string date, string enterTime, string exitTime)
	{
		InitializeComponent();
        // GetPayInfo is async void and is not awaited, so the labels fill in only after the
        // response arrives.
        GetPayInfo(pk, date, enterTime, exitTime);
        
    }
}
