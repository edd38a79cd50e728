using IxteNex.Classes;
using Microsoft.Maui.Controls.Internals;

namespace IxteNex;

/// <summary>
/// Scheduled clock-ins for the current hour and the seven after it, for every crew or for the crew
/// picked.
/// </summary>
public partial class ScheduledClockIns : ContentPage
{
    Picker CrewPicker;
    Label NowLabel, Hour1Label, Hour2Label, Hour3Label, Hour4Label, Hour5Label, Hour6Label, Hour7Label;
    ListView CurrentHourListView, NextHour1ListView, NextHour2ListView, NextHour3ListView, NextHour4ListView, NextHour5ListView, NextHour6ListView, NextHour7ListView;

    Dictionary<string, string> locationIDNameKey = new Dictionary<string, string>();

    public ScheduledClockIns()
    {
        InitializeComponent();
        SetupCrewPicker();
        FillHourColumns(null);
    }

    async void SetupCrewPicker()
    {
        CrewPicker.Items.Add("All Crews");
        foreach (CrewClass crew in await EquipmentClass.GetLocationNamesList())
        {
            locationIDNameKey.Add(crew.LocationAreaPK, crew.CrewName);
            CrewPicker.Items.Add(crew.CrewName);
        }
    }

    /// <summary>
    /// Index 0 shows every crew again; any other entry narrows the columns to that crew.
    /// </summary>
    private void CrewPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (CrewPicker.SelectedIndex > 0)
        {
            string crewName = CrewPicker.Items[CrewPicker.SelectedIndex];
            FillHourColumns(locationIDNameKey.First(x => x.Value == crewName).Key);
        }
        else if (CrewPicker.SelectedIndex == 0)
        {
            FillHourColumns(null);
        }
    }

    async void FillHourColumns(string locationID)
    {
        Label[] labels = { NowLabel, Hour1Label, Hour2Label, Hour3Label, Hour4Label, Hour5Label, Hour6Label, Hour7Label };
        ListView[] lists = { CurrentHourListView, NextHour1ListView, NextHour2ListView, NextHour3ListView, NextHour4ListView, NextHour5ListView, NextHour6ListView, NextHour7ListView };
        DateTime now = DateTime.Now;
        for (int i = 0; i < lists.Length; i++)
        {
            DateTime hour = now.AddHours(i);
            labels[i].Text = i == 0 ? "Now" : hour.ToString("htt");
            if (locationID == null)
            {
                lists[i].BindingContext = await ScheduleClass.GetScheduledClockIns(hour);
            }
            else
            {
                lists[i].BindingContext = await ScheduleClass.GetScheduledClockInsLocation(hour, locationID);
            }
        }
    }

    /// <summary>
    /// Row of every hour column: the scheduled operator's name. The generated layout hands each
    /// column's template its name scopes and parents, which the row does not need.
    /// </summary>
    internal class ClockInRowTemplate
    {
        public INameScope _scope0, _scope1, _scope2, _scope3, _scope4, _scope5, _scope6, _scope7, _scope8, _scope9, _scope10, _scope11;
        public INameScope _scope12, _scope13, _scope14, _scope15, _scope16, _scope17, _scope18, _scope19, _scope20, _scope21, _scope22, _scope23;
        public INameScope _scope24, _scope25, _scope26, _scope27, _scope28, _scope29, _scope30, _scope31, _scope32, _scope33, _scope34, _scope35;
        public INameScope _scope36, _scope37, _scope38, _scope39, _scope40, _scope41, _scope42, _scope43, _scope44, _scope45, _scope46, _scope47;
        public INameScope _scope48, _scope49, _scope50, _scope51, _scope52, _scope53, _scope54, _scope55, _scope56, _scope57, _scope58, _scope59;
        public INameScope _scope60, _scope61, _scope62, _scope63, _scope64, _scope65, _scope66, _scope67, _scope68, _scope69, _scope70, _scope71;
        public INameScope _scope72, _scope73, _scope74, _scope75, _scope76, _scope77, _scope78, _scope79, _scope80, _scope81, _scope82, _scope83;
        public INameScope _scope84, _scope85, _scope86, _scope87, _scope88, _scope89, _scope90, _scope91, _scope92, _scope93, _scope94, _scope95;
        public INameScope _scope96, _scope97, _scope98, _scope99, _scope100, _scope101, _scope102, _scope103, _scope104, _scope105, _scope106, _scope107;
        public INameScope _scope108, _scope109, _scope110, _scope111, _scope112, _scope113, _scope114, _scope115, _scope116, _scope117, _scope118, _scope119;
        public INameScope _scope120, _scope121, _scope122, _scope123, _scope124, _scope125, _scope126, _scope127, _scope128, _scope129, _scope130, _scope131;
        public INameScope _scope132, _scope133, _scope134, _scope135, _scope136, _scope137, _scope138, _scope139, _scope140, _scope141, _scope142, _scope143;
        public INameScope _scope144, _scope145, _scope146, _scope147, _scope148, _scope149, _scope150, _scope151, _scope152, _scope153, _scope154, _scope155;
        public INameScope _scope156, _scope157, _scope158, _scope159, _scope160, _scope161;
        public object[] parentValues;
        public ScheduledClockIns root;

        public object LoadDataTemplate()
        {
            var operatorLabel = new Label { TextColor = Colors.Black };
            operatorLabel.SetBinding(Label.TextProperty, "OperatorName");
            return new ViewCell { View = operatorLabel };
        }
    }

    internal class kl : ClockInRowTemplate { }
    internal class km : ClockInRowTemplate { }
    internal class kn : ClockInRowTemplate { }
    internal class ko : ClockInRowTemplate { }
    internal class kp : ClockInRowTemplate { }
    internal class kq : ClockInRowTemplate { }
    internal class kr : ClockInRowTemplate { }
    internal class ks : ClockInRowTemplate { }
}
