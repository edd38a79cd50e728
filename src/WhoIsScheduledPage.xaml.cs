using IxteNex.Classes;
using static System.Net.Mime.MediaTypeNames;

namespace IxteNex;

public partial class WhoIsScheduledPage : ContentPage
{

	Dictionary<string, string> locationIDNameKey = new Dictionary<string, string>();
    List<EquipmentClass> operatorSchList = new List<EquipmentClass>();

	/// <summary>
	/// Both loaders are async void and are started here without being awaited, so the page can show
	/// before the schedule list or the crew names have loaded.
	/// </summary>
	public WhoIsScheduledPage()
	{
		InitializeComponent();
		SetScheduleList();
        SetupCrewPicker();
    }



    private async void SetScheduleList()
    {
       operatorSchList = await EquipmentClass.WhoIsScheduled(App.OperatorUnique);
    }
    
    public async void SetupCrewPicker()
    {
        // Index 0 is a prompt entry, not a crew, and the selection handler treats index 0 as
        // showing an empty list.
        CrewPicker.Items.Add("Select A Crew Here");
        List<CrewClass> locationIDList = await EquipmentClass.GetLocationNamesList();
        foreach (CrewClass crewClass in locationIDList)
        {
            // Dictionary.Add throws on a repeated LocationAreaPK, so each crew key must be unique.
            locationIDNameKey.Add(crewClass.LocationAreaPK, crewClass.CrewName);
        }
        foreach(string crew in locationIDNameKey.Values)
        {
            CrewPicker.Items.Add(crew);
        }
        // Setting index 0 fires SelectedIndexChanged, which binds an empty list and shows a count
        // of zero.
        CrewPicker.SelectedIndex = 0;
            
    }

    // sets the onduty shift list for the selected crew
    private async void CrewPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        List<EquipmentClass> crewOperatorList = new List<EquipmentClass>();
        // as long as index is past the zeroth spot it is a valid schedule name but zeroth spot is a prompt
        if (CrewPicker.SelectedIndex != 0)
        {
            string selectedName = CrewPicker.Items[CrewPicker.SelectedIndex];

            var item = locationIDNameKey.First(X => X.Value == selectedName); var key = item.Key;
            
                // Matching is by crew name against LocationName, so two crews with the same name
                // are shown together.
                foreach(EquipmentClass eq in operatorSchList)
                {
                    if (selectedName == eq.LocationName)
                    {
                        crewOperatorList.Add(eq);
                    }
                }
        }
        // set the onduty shift listview binding context to the crew selected
        BindingContext = crewOperatorList;
        //make the Crew Operator count visible
        OperatorCountStackLayout.IsVisible = true;
        OperatorCountLabel.Text = crewOperatorList.Count.ToString();


    }
}
