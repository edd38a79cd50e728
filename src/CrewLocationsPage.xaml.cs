/*
 * Lets the user pick a crew and see its operators. The constructor fills a picker with crew names
 * fetched through EquipmentClass, keeping a map from area key to name. Choosing a crew maps the
 * name back to its key, fetches that crew's operators over HTTP, relabels and colors each by hours
 * worked, and binds the list to the page. Tapping an operator dials their phone.
 */
using IxteNex.Classes;
using Newtonsoft.Json;

namespace IxteNex;

public partial class CrewLocationsPage : ContentPage
{
    public CrewLocationsPage()
    {
        InitializeComponent();
        SetupCrewPicker();
    }

    /// <summary>
    /// Maps area key to crew name. Picker selections are converted back to keys by searching the
    /// values.
    /// </summary>
    Dictionary<string, string> locationIDNameKey = new Dictionary<string, string>();

    public async void SetupCrewPicker()
    {
        CrewPicker.Items.Add("Select A Crew Here");
        List<CrewClass> list = await EquipmentClass.GetLocationNamesList();
        
        foreach (CrewClass crew in list)
        {
            // Dictionary.Add throws if two crews share a LocationAreaPK.
            locationIDNameKey.Add(crew.LocationAreaPK, crew.CrewName);
        }

        foreach (string s in locationIDNameKey.Values)
        {
            CrewPicker.Items.Add(s);
        }

        // Selects the placeholder, which the change handler ignores, so no crew data is fetched at
        // startup.
        CrewPicker.SelectedIndex = 0;
    }

    private async void CrewPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (CrewPicker.SelectedIndex != 0)
        {
            string locationName = CrewPicker.Items[CrewPicker.SelectedIndex];
            // If two areas share a crew name, the first matching key is used.
            string locationID = locationIDNameKey.First(X => X.Value == locationName).Key;

            List<CrewClass> EquipmentList = await SetCrewList(locationID);

            BindingContext = EquipmentList;

            OperatorCountStackLayout.IsVisible = true;
            OperatorCountLabel.Text = EquipmentList.Count.ToString();
        }
    }

    public void SetCrewInfoListViewColors()
    {
        foreach (CrewClass cc in CrewInfoListView.ItemsSource)
        {
            // A value of exactly 14 matches neither branch and keeps its existing color.
            if (Convert.ToInt32(cc.HoursWorked) < 14)
            {
                cc.CrewInfoListViewRowColor = "#EEEEEE";                
            }
            else if (Convert.ToInt32(cc.HoursWorked) > 14)
            {
                cc.CrewInfoListViewRowColor = "#ff0000";
            }
        }
    }

    public async Task<List<CrewClass>> SetCrewList(string areaPK)
    {
        HttpRequestMessage requestMessage = new HttpRequestMessage();
        requestMessage.RequestUri = new Uri(Functions.URL);
        requestMessage.Method = HttpMethod.Get;
        // The request type, key and area are sent as custom headers on a GET to the same URL.
        requestMessage.Headers.Add("Type", "GetCrewInfo");
        requestMessage.Headers.Add("Key", Functions.Key);
        requestMessage.Headers.Add("areaPK", areaPK);
        HttpClient client = new HttpClient();
        HttpResponseMessage responseMessage = await client.SendAsync(requestMessage);
        List<CrewClass> list = JsonConvert.DeserializeObject<List<CrewClass>>(await responseMessage.Content.ReadAsStringAsync());

        foreach (CrewClass crewClass in list)
        {
            // For "John Smith" with 13.6 hours, the name becomes "J Smith(14)": the first word is
            // cut to its initial and the remaining words are kept.
            string[] name = crewClass.OperatorName.Split(" ");
            string aName = name[0].Substring(0, 1);
            string bName = "";
            for (int i = 1; i < name.Length; i++)
            {
                bName = bName + " " + name[i];
            }
            aName = aName + bName;

            crewClass.OperatorName = aName + "(" +Convert.ToDouble(crewClass.HoursWorked).ToString("N0") + ")";
            // Colors use the unrounded hours, so 13.6 is grey even though it shows as 14. Exactly
            // 14 or 15 hours, and anything from 16 up, falls through to red.
            if (Convert.ToDouble(crewClass.HoursWorked) < 14)
            {
                crewClass.CrewInfoListViewRowColor = "#EEEEEE";
            }
            else if (Convert.ToDouble(crewClass.HoursWorked) > 14 && Convert.ToDouble(crewClass.HoursWorked) < 15)
            {
                crewClass.CrewInfoListViewRowColor = "#f3ff00";
            }
            else if (Convert.ToDouble(crewClass.HoursWorked) > 15 && Convert.ToDouble(crewClass.HoursWorked) < 16)
            {
                crewClass.CrewInfoListViewRowColor = "#ff8000";
            }
            else
            {
                crewClass.CrewInfoListViewRowColor = "#ff0000";
            }
        }

        return list;
    }

    private void CrewInfoListView_ItemTapped(object sender, EventArgs e)
    {
        // Do nothing if PhoneDialer is not supported on this device.
        CrewClass cc = (CrewClass)CrewInfoListView.SelectedItem;
        if (PhoneDialer.Default.IsSupported)
            PhoneDialer.Default.Open("+1" + cc.EmployeePhone.Trim());
    }
}
