/*
 * Lets an operator request one open shift by length, equipment type and optional start time, then
 * accept it. The constructor fills the date, hour and equipment pickers. The generate handler
 * validates the input, calls ScheduleClass.GenerateSchedule and keeps every returned record in
 * pkList, showing the first record's machine and times. The accept handler sends pkList, the shown
 * barcode and the shown times to ScheduleClass.AcceptOpenSchedule, so a generate must succeed
 * first. lastBarcode carries the shown machine's barcode into the next generate call, and goes
 * back to "0" when a message comes back instead of a shift.
 */
using IxteNex.Classes;

namespace IxteNex;

public partial class GenerateSchPage : ContentPage
{
    /// <summary>
    /// Holds every '~'-separated record from the last confirmed generate. It is replaced at each
    /// confirmed generate and sent whole on accept.
    /// </summary>
    List<string> pkList = new List<string>();
    
    /// <summary>
    /// Barcode of the shift on screen, or "0" when none is shown. It is passed as the last argument
    /// of each generate call.
    /// </summary>
    string lastBarcode = "0";
    public GenerateSchPage()
	{
		InitializeComponent();
        SetupStartTimePickers();
        // This call is not awaited, so the equipment picker can still hold only "Any Type" when
        // the constructor returns.
        SetupEquipmentTypePicker();
        lastBarcode = "0";
    }

    void SetupHoursPicker()
    {
    }

    /// <summary>
    /// The fixed "Any Type" entry goes first so that index 0 selects it even when the returned list
    /// is empty.
    /// </summary>
    async void SetupEquipmentTypePicker()
    {
        EquipmentTypePicker.Items.Add("Any Type");

        List<string> equipTypes = await EquipmentClass.GetEquipmentTypes();
        foreach(string equipType in equipTypes)
        {
            EquipmentTypePicker.Items.Add(equipType);
        }

        EquipmentTypePicker.SelectedIndex = 0;
    }

    void SetupStartTimePickers()
    {
        // The clock is read once, when the page is created. The five entries run from today
        // through four days ahead, in the current culture's short date format.
        DateTime startTime = DateTime.Now;
        StartDatePicker.Items.Add(startTime.Date.ToShortDateString());
        StartDatePicker.Items.Add(startTime.AddDays(1).Date.ToShortDateString());
        StartDatePicker.Items.Add(startTime.AddDays(2).Date.ToShortDateString());
        StartDatePicker.Items.Add(startTime.AddDays(3).Date.ToShortDateString());
        StartDatePicker.Items.Add(startTime.AddDays(4).Date.ToShortDateString());

        StartDatePicker.SelectedIndex = 0;

        // Twenty-four hour labels in 12-hour form. These exact strings are joined to the chosen
        // date and sent as the start time.
        StartTimePicker.Items.Add("12 AM");
        StartTimePicker.Items.Add("1 AM");
        StartTimePicker.Items.Add("2 AM");
        StartTimePicker.Items.Add("3 AM");
        StartTimePicker.Items.Add("4 AM");
        StartTimePicker.Items.Add("5 AM");
        StartTimePicker.Items.Add("6 AM");
        StartTimePicker.Items.Add("7 AM");
        StartTimePicker.Items.Add("8 AM");
        StartTimePicker.Items.Add("9 AM");
        StartTimePicker.Items.Add("10 AM");
        StartTimePicker.Items.Add("11 AM");
        StartTimePicker.Items.Add("12 PM");
        StartTimePicker.Items.Add("1 PM");
        StartTimePicker.Items.Add("2 PM");
        StartTimePicker.Items.Add("3 PM");
        StartTimePicker.Items.Add("4 PM");
        StartTimePicker.Items.Add("5 PM");
        StartTimePicker.Items.Add("6 PM");
        StartTimePicker.Items.Add("7 PM");
        StartTimePicker.Items.Add("8 PM");
        StartTimePicker.Items.Add("9 PM");
        StartTimePicker.Items.Add("10 PM");
        StartTimePicker.Items.Add("11 PM");

        StartTimePicker.SelectedIndex = 0;

        // The pickers start hidden and disabled, which matches the checked branch of the checkbox
        // handler.
        StartDatePicker.IsVisible = false;
        StartTimePicker.IsVisible = false;
        StartDatePicker.IsEnabled = false;
        StartTimePicker.IsEnabled = false;
    }

    void AnyStartTimeCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if(AnyStartTimeCheckBox.IsChecked)
        {
            StartDatePicker.IsVisible = false;
            StartTimePicker.IsVisible = false;
            StartDatePicker.IsEnabled = false;
            StartTimePicker.IsEnabled = false;
        }
        else
        {
            StartDatePicker.IsVisible = true;
            StartTimePicker.IsVisible = true;
            StartDatePicker.IsEnabled = true;
            StartTimePicker.IsEnabled = true;
        }
    }

    async void GenerateScheduleButtonClicked(object sender, EventArgs e)
    {
        // Hides the previous result so that a failed check or a "No" answer does not leave an old
        // shift on screen.
        ResultFrame.IsVisible = false;

        //Validation

        int hourShift = 0;

        // Text made only of spaces passes this check and fails the parse below instead.
        if(HoursEntry.Text == "" || HoursEntry.Text == null)
        {
            await DisplayAlert("Shift Length", "Please enter the length of the shift you want to work.", "Ok");
            return;
        }
        else if(Int32.TryParse(HoursEntry.Text, out hourShift) && hourShift > 0)
        {
            // TryParse has already stored the value, so this parses the same text a second time.
            // Zero and negative numbers take the alert below.
            hourShift = Convert.ToInt32(HoursEntry.Text);
        }
        else
        {
            await DisplayAlert("Shift Length", "Please enter a whole number in the shift length.", "Ok");
            return;

        }

        // The equipment types load after the page opens; until then none is picked.
        if (EquipmentTypePicker.SelectedItem == null)
        {
            await DisplayAlert("Equipment Type", "Please pick the type of equipment you want to run.", "Ok");
            return;
        }

        // Started only after every check has passed. Every path below that does not throw reaches
        // the line that stops it, including the "No" answer.
        ActIndicator.IsRunning = true;



        bool sel = await DisplayAlert("Generate Shift", "This will generate a shift that is currently open. If you want to add this shift to your schedule you still must accept it. If you do not want the shift generated, you can generate a new one. This will not clear any previous shifts you accepted for this event.", "Yes", "No");

        if(sel)
        {
            pkList = new List<string>();

            string startTime = "any";

            if (!AnyStartTimeCheckBox.IsChecked)
            {
                // For example, a date entry plus "3 PM" gives "<date> 3 PM". With the box checked,
                // the literal "any" is sent instead.
                startTime = StartDatePicker.SelectedItem.ToString() + " " + StartTimePicker.SelectedItem.ToString();
            }



            List<string> res = await ScheduleClass.GenerateSchedule(startTime, hourShift, EquipmentTypePicker.SelectedItem.ToString(), App.OperatorUnique, lastBarcode);

            
            // An empty list changes nothing on screen. A single entry is treated as a message, and
            // two or more entries are treated as shift records.
            if(res.Count != 0)
            {
                if(res.Count > 1)
                {
                    ResultFrame.IsVisible = true;
                    ResultLabel.IsVisible = false;

                    int cntr = 0;

                    foreach(string x in res)
                    {
                        if(cntr == 0)
                        {
                            // Each record splits on '~' into barcode, type, id, start and end;
                            // "A~B~C~D~E" shows machine "A B C", start D and end E. Only the first
                            // record is displayed, but all of them are kept.
                            string barcode = x.Split('~')[0];
                            string type = x.Split('~')[1];
                            string id = x.Split('~')[2];

                            startTimeOpenLabel.Text = x.Split('~')[3];
                            endTimeOpenLabel.Text = x.Split('~')[4];

                            machineOpenLabel.Text = barcode + " " + type + " " + id;

                            lastBarcode = barcode;
                        }

                        pkList.Add(x);

                        cntr++;
                    }
                }
                else
                {
                    // pkList was emptied before the call, so tapping accept after this message
                    // leads to the no-PKs alert.
                    ResultLabel.IsVisible = true;
                    ResultLabel.Text = res[0];
                    ResultLabel.TextColor = Colors.Red;

                    // Sends "0" on the next generate, the same value the page starts with.
                    lastBarcode = "0";
                }
            }
        }

        



        ActIndicator.IsRunning = false;
    }


    async void AcceptScheduleButtonClicked(object sender, EventArgs e)
    {
        bool sel = await DisplayAlert("Add Shift", "Are you sure you want to add this shift to your schedule? This will not clear any previous shifts you accepted for this event.", "Accept", "No");

        if(sel)
        {
            if(pkList.Count == 0)
            {
                await DisplayAlert("Error", "Error: No PKs in list!", "Ok");
            }
            else if(pkList.Count > 0)
            {
                // The barcode and times come from the last displayed record, so they match the
                // first entry of pkList.
                string barcode = lastBarcode;
                string start = startTimeOpenLabel.Text;
                string end = endTimeOpenLabel.Text;


                string resp = await ScheduleClass.AcceptOpenSchedule(App.OperatorUnique, pkList, barcode, end, start);


                if(resp != null)
                {
                    // The response has the form code~text. Only the code "Ok" counts as success
                    // and returns to the root page. A null response shows nothing.
                    string respCd = resp.Split('~')[0];
                    string respText = resp.Split('~')[1];
                    
                    if(respCd == "Ok")
                    {
                        await DisplayAlert("Success!", respText, "Ok");
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        await DisplayAlert("Error", respText, "Ok");
                    }
                }
            }
        }
    }
    async void FindSimilarButtonClicked(object sender, EventArgs e)
    {

    }
    async void NextButtonClicked(object sender, EventArgs e)
    {

    }


}
