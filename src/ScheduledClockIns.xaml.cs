/*
 * Shows who is scheduled to clock in across eight hour columns, the current hour and the seven
 * after it, and lets the crew picker narrow them to one crew. The constructor starts two async
 * void loads without waiting for them. SetupCrewPicker fills the picker and the locationIDNameKey
 * map from the crew list, and FillHourColumns(null) loads every crew's schedule into all eight
 * columns. When the picker changes, CrewPicker_SelectedIndexChanged turns the chosen name back
 * into its location key through locationIDNameKey and reloads the columns with that key. Each
 * column's ListView gets its result as BindingContext, and ClockInRowTemplate builds each row from
 * the item's OperatorName.
 */
using IxteNex.Classes;
using Microsoft.Maui.Controls.Internals;

namespace IxteNex;

/// <summary>
/// Scheduled clock-ins for the current hour and the seven after it, for every crew or for the crew
/// picked.
/// </summary>
public partial class ScheduledClockIns : ContentPage
{
    /// <summary>
    /// Index 0 of this picker is always the "All Crews" entry that SetupCrewPicker adds first.
    /// </summary>
    Picker CrewPicker;
    /// <summary>
    /// Column headers. FillHourColumns pairs each label with the ListView at the same position, so
    /// NowLabel heads CurrentHourListView and HourNLabel heads NextHourNListView.
    /// </summary>
    Label NowLabel;
    Label Hour1Label;
    Label Hour2Label;
    Label Hour3Label;
    Label Hour4Label;
    Label Hour5Label;
    Label Hour6Label;
    Label Hour7Label;
    ListView CurrentHourListView;
    ListView NextHour1ListView;
    ListView NextHour2ListView;
    ListView NextHour3ListView;
    ListView NextHour4ListView;
    ListView NextHour5ListView;
    ListView NextHour6ListView;
    ListView NextHour7ListView;

    /// <summary>
    /// Maps each crew's LocationAreaPK to its CrewName. Only SetupCrewPicker fills it, and it is
    /// read backwards, from name to key, when a crew is picked.
    /// </summary>
    Dictionary<string, string> locationIDNameKey = new Dictionary<string, string>();

    public ScheduledClockIns()
    {
        InitializeComponent();
        // Both loads are async void. Each runs until its first await and then returns, so the
        // constructor finishes before the crews or any column are loaded, and an exception in
        // either is not seen here.
        SetupCrewPicker();
        FillHourColumns(null);
    }

    async void SetupCrewPicker()
    {
        // Because this entry is added first, picker index i (i ≥ 1) is the i-th crew in the order
        // the list returned them.
        CrewPicker.Items.Add("All Crews");
        foreach (CrewClass crew in await EquipmentClass.GetLocationNamesList())
        {
            // A LocationAreaPK seen twice makes Dictionary.Add throw before the name is added to
            // the picker. That ends the loop, so neither that crew nor any crew after it appears
            // in the picker.
            locationIDNameKey.Add(crew.LocationAreaPK, crew.CrewName);
            CrewPicker.Items.Add(crew.CrewName);
        }
    }

    /// <summary>
    /// Index 0 shows every crew again; any other entry narrows the columns to that crew.
    /// </summary>
    private void CrewPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when nothing is picked. That value matches neither branch, so the
        // columns stay as they are.
        if (CrewPicker.SelectedIndex > 0)
        {
            string crewName = CrewPicker.Items[CrewPicker.SelectedIndex];
            // Example: with items "All Crews", "North" and "South", index 2 gives "South", and
            // First returns the first map entry named "South". Two crews that share a name
            // therefore always resolve to the same key.
            FillHourColumns(locationIDNameKey.First(x => x.Value == crewName).Key);
        }
        else if (CrewPicker.SelectedIndex == 0)
        {
            FillHourColumns(null);
        }
    }

    /// <summary>
    /// Reloads all eight columns, either for one crew, when locationID is its LocationAreaPK, or
    /// for every crew when locationID is null.
    /// </summary>
    async void FillHourColumns(string locationID)
    {
        // The loop runs over lists.Length and reads labels by the same index, so both arrays must
        // keep the same length and order.
        Label[] labels = { NowLabel, Hour1Label, Hour2Label, Hour3Label, Hour4Label, Hour5Label, Hour6Label, Hour7Label };
        ListView[] lists = { CurrentHourListView, NextHour1ListView, NextHour2ListView, NextHour3ListView, NextHour4ListView, NextHour5ListView, NextHour6ListView, NextHour7ListView };
        // Read once, so every column is measured from the same moment even though the loads below
        // take time.
        DateTime now = DateTime.Now;
        for (int i = 0; i < lists.Length; i++)
        {
            // The minutes are kept: at 14:25, i = 1 gives 15:25 and the header "3PM". The full
            // time, not the start of the hour, is what ScheduleClass receives.
            DateTime hour = now.AddHours(i);
            labels[i].Text = i == 0 ? "Now" : hour.ToString("htt");
            if (locationID == null)
            {
                // Each await finishes before the next column starts, so the columns fill one at a
                // time from Now to the right. A second call, such as a picker change during a
                // load, runs alongside this one instead of replacing it. For each column,
                // whichever call sets BindingContext last is the one that shows.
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
        public INameScope _scope0;
        public INameScope _scope1;
        public INameScope _scope2;
        public INameScope _scope3;
        public INameScope _scope4;
        public INameScope _scope5;
        public INameScope _scope6;
        public INameScope _scope7;
        public INameScope _scope8;
        public INameScope _scope9;
        public INameScope _scope10;
        public INameScope _scope11;
        public INameScope _scope12;
        public INameScope _scope13;
        public INameScope _scope14;
        public INameScope _scope15;
        public INameScope _scope16;
        public INameScope _scope17;
        public INameScope _scope18;
        public INameScope _scope19;
        public INameScope _scope20;
        public INameScope _scope21;
        public INameScope _scope22;
        public INameScope _scope23;
        public INameScope _scope24;
        public INameScope _scope25;
        public INameScope _scope26;
        public INameScope _scope27;
        public INameScope _scope28;
        public INameScope _scope29;
        public INameScope _scope30;
        public INameScope _scope31;
        public INameScope _scope32;
        public INameScope _scope33;
        public INameScope _scope34;
        public INameScope _scope35;
        public INameScope _scope36;
        public INameScope _scope37;
        public INameScope _scope38;
        public INameScope _scope39;
        public INameScope _scope40;
        public INameScope _scope41;
        public INameScope _scope42;
        public INameScope _scope43;
        public INameScope _scope44;
        public INameScope _scope45;
        public INameScope _scope46;
        public INameScope _scope47;
        public INameScope _scope48;
        public INameScope _scope49;
        public INameScope _scope50;
        public INameScope _scope51;
        public INameScope _scope52;
        public INameScope _scope53;
        public INameScope _scope54;
        public INameScope _scope55;
        public INameScope _scope56;
        public INameScope _scope57;
        public INameScope _scope58;
        public INameScope _scope59;
        public INameScope _scope60;
        public INameScope _scope61;
        public INameScope _scope62;
        public INameScope _scope63;
        public INameScope _scope64;
        public INameScope _scope65;
        public INameScope _scope66;
        public INameScope _scope67;
        public INameScope _scope68;
        public INameScope _scope69;
        public INameScope _scope70;
        public INameScope _scope71;
        public INameScope _scope72;
        public INameScope _scope73;
        public INameScope _scope74;
        public INameScope _scope75;
        public INameScope _scope76;
        public INameScope _scope77;
        public INameScope _scope78;
        public INameScope _scope79;
        public INameScope _scope80;
        public INameScope _scope81;
        public INameScope _scope82;
        public INameScope _scope83;
        public INameScope _scope84;
        public INameScope _scope85;
        public INameScope _scope86;
        public INameScope _scope87;
        public INameScope _scope88;
        public INameScope _scope89;
        public INameScope _scope90;
        public INameScope _scope91;
        public INameScope _scope92;
        public INameScope _scope93;
        public INameScope _scope94;
        public INameScope _scope95;
        public INameScope _scope96;
        public INameScope _scope97;
        public INameScope _scope98;
        public INameScope _scope99;
        public INameScope _scope100;
        public INameScope _scope101;
        public INameScope _scope102;
        public INameScope _scope103;
        public INameScope _scope104;
        public INameScope _scope105;
        public INameScope _scope106;
        public INameScope _scope107;
        public INameScope _scope108;
        public INameScope _scope109;
        public INameScope _scope110;
        public INameScope _scope111;
        public INameScope _scope112;
        public INameScope _scope113;
        public INameScope _scope114;
        public INameScope _scope115;
        public INameScope _scope116;
        public INameScope _scope117;
        public INameScope _scope118;
        public INameScope _scope119;
        public INameScope _scope120;
        public INameScope _scope121;
        public INameScope _scope122;
        public INameScope _scope123;
        public INameScope _scope124;
        public INameScope _scope125;
        public INameScope _scope126;
        public INameScope _scope127;
        public INameScope _scope128;
        public INameScope _scope129;
        public INameScope _scope130;
        public INameScope _scope131;
        public INameScope _scope132;
        public INameScope _scope133;
        public INameScope _scope134;
        public INameScope _scope135;
        public INameScope _scope136;
        public INameScope _scope137;
        public INameScope _scope138;
        public INameScope _scope139;
        public INameScope _scope140;
        public INameScope _scope141;
        public INameScope _scope142;
        public INameScope _scope143;
        public INameScope _scope144;
        public INameScope _scope145;
        public INameScope _scope146;
        public INameScope _scope147;
        public INameScope _scope148;
        public INameScope _scope149;
        public INameScope _scope150;
        public INameScope _scope151;
        public INameScope _scope152;
        public INameScope _scope153;
        public INameScope _scope154;
        public INameScope _scope155;
        public INameScope _scope156;
        public INameScope _scope157;
        public INameScope _scope158;
        public INameScope _scope159;
        public INameScope _scope160;
        public INameScope _scope161;
        public object[] parentValues;
        public ScheduledClockIns root;

        /// <summary>
        /// Called for each row. Every call builds a new label, so rows share no view, and the
        /// label's text follows the OperatorName property of whatever item the cell is bound to.
        /// </summary>
        public object LoadDataTemplate()
        {
            var operatorLabel = new Label { TextColor = Colors.Black };
            operatorLabel.SetBinding(Label.TextProperty, "OperatorName");
            return new ViewCell { View = operatorLabel };
        }
    }

    /// <summary>
    /// One empty subclass per hour column. Each builds exactly the row of ClockInRowTemplate, so a
    /// change there changes all eight columns.
    /// </summary>
    internal class CurrentHourRowTemplate : ClockInRowTemplate { }
    internal class NextHour1RowTemplate : ClockInRowTemplate { }
    internal class NextHour2RowTemplate : ClockInRowTemplate { }
    internal class NextHour3RowTemplate : ClockInRowTemplate { }
    internal class NextHour4RowTemplate : ClockInRowTemplate { }
    internal class NextHour5RowTemplate : ClockInRowTemplate { }
    internal class NextHour6RowTemplate : ClockInRowTemplate { }
    internal class NextHour7RowTemplate : ClockInRowTemplate { }
}
