/*
 * Shows which operators are scheduled for the supervisor in MauiProgram.supervisorIdNum. They
 * appear as eight side-by-side columns of operator ids, one for now and one for each of the next
 * seven hours, under a crew picker. The constructor builds every control in code, takes an
 * HttpClient from the app's services and starts GetAllCrews, which fills the picker from the
 * "Crews" entry of MauiProgram.allOperationalData once a worker query answers with a success
 * status. Choosing a crew relabels the later columns with clock hours and starts fourteen
 * unawaited GET requests, a current and a next query for each hour 1 to 7. Each request method
 * rebuilds the shared uri field, reads a JSON array into its own row type and assigns it to a
 * column's ListView, whose rows show only workerId.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;


namespace IxteNex;

public partial class ForemanShowSchedulePage : ContentPage
{

    /// <summary>
    /// One client, resolved in the constructor and reused by the crew query and all fourteen
    /// schedule requests.
    /// </summary>
    HttpClient http;

    /// <summary>
    /// Shared by every request method: each overwrites it and hands it to GetAsync with no await in
    /// between, so the fourteen calls the picker handler starts back to back each send their own
    /// address; an await placed between building and sending would let the next call overwrite it
    /// first.
    /// </summary>
    string uri;

    /// <summary>
    /// Takes the picker's text on each selection and stays "0" until the first one.
    /// </summary>
    string selectedCrewNumber = "0";

    /// <summary>
    /// Holds plain crew strings added by GetAllCrews; a change of selection triggers the schedule
    /// refresh.
    /// </summary>
    Picker CrewPicker;
    /// <summary>
    /// Heading of column 0, empty until the first crew selection sets it to "Now".
    /// </summary>
    Label NowLabel;
    /// <summary>
    /// Column 0; all seven GetCurrentScheduleHourN methods assign their result to this one list.
    /// </summary>
    ListView CurrentHourListView;
    /// <summary>
    /// Hour1Label to Hour7Label head columns 1 to 7 with the clock hour N hours ahead, and the
    /// NextHourNListView under each is filled by GetNextScheduleHourN with the same N.
    /// </summary>
    Label Hour1Label;
    ListView NextHour1ListView;
    Label Hour2Label;
    ListView NextHour2ListView;
    Label Hour3Label;
    ListView NextHour3ListView;
    Label Hour4Label;
    ListView NextHour4ListView;
    Label Hour5Label;
    ListView NextHour5ListView;
    Label Hour6Label;
    ListView NextHour6ListView;
    Label Hour7Label;
    ListView NextHour7ListView;

    /// <summary>
    /// Builds the controls, gets the HTTP client, then starts loading crews; the page shows an
    /// empty picker and empty columns until replies arrive.
    /// </summary>
    public ForemanShowSchedulePage()
    {
        // Must come first: GetAllCrews and the picker handler use CrewPicker and the list views
        // created here, which are null before this call.
        InitializeComponent();
        // Resolved through the Services of the app returned by MauiProgram.CreateMauiApp();
        // GetRequiredService throws if no HttpClient is registered there.
        http = MauiProgram.CreateMauiApp().Services.GetRequiredService<HttpClient>();

        // GetAllCrews returns void and cannot be awaited, so the constructor returns as soon as
        // the request is sent and the picker fills later.
        GetAllCrews(); 

    }

    // Build the page: crew picker on top, one column per hour below
    void InitializeComponent()
    {
        BackgroundColor = Colors.White;
        if (DeviceInfo.Platform == DevicePlatform.iOS || DeviceInfo.Platform == DevicePlatform.Android)
        {
            Padding = new Thickness(0, 20, 0, 0);
        }
        Title = "Show Schedule";

        CrewPicker = new Picker
        {
            WidthRequest = 250,
            TextColor = Colors.Black,
            BackgroundColor = Color.FromArgb("#EEEEEE")
        };
        CrewPicker.SelectedIndexChanged += CrewPicker_SelectedIndexChanged;

        NowLabel = CreateHourLabel();
        CurrentHourListView = CreateHourListView();
        Hour1Label = CreateHourLabel();
        NextHour1ListView = CreateHourListView();
        Hour2Label = CreateHourLabel();
        NextHour2ListView = CreateHourListView();
        Hour3Label = CreateHourLabel();
        NextHour3ListView = CreateHourListView();
        Hour4Label = CreateHourLabel();
        NextHour4ListView = CreateHourListView();
        Hour5Label = CreateHourLabel();
        NextHour5ListView = CreateHourListView();
        Hour6Label = CreateHourLabel();
        NextHour6ListView = CreateHourListView();
        Hour7Label = CreateHourLabel();
        NextHour7ListView = CreateHourListView();

        var scheduleGrid = new Grid { Margin = new Thickness(10) };
        scheduleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Star) });
        for (int i = 0; i < 8; i++)
        {
            scheduleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
        }

        AddScheduleColumn(NowLabel, CurrentHourListView, 0);
        AddScheduleColumn(Hour1Label, NextHour1ListView, 1);
        AddScheduleColumn(Hour2Label, NextHour2ListView, 2);
        AddScheduleColumn(Hour3Label, NextHour3ListView, 3);
        AddScheduleColumn(Hour4Label, NextHour4ListView, 4);
        AddScheduleColumn(Hour5Label, NextHour5ListView, 5);
        AddScheduleColumn(Hour6Label, NextHour6ListView, 6);
        AddScheduleColumn(Hour7Label, NextHour7ListView, 7);

        var scrollView = new ScrollView
        {
            Orientation = ScrollOrientation.Horizontal,
            Content = scheduleGrid
        };
        var scrollLayout = new StackLayout();
        scrollLayout.Children.Add(scrollView);

        var pageLayout = new StackLayout();
        pageLayout.Children.Add(new Label
        {
            Text = "This page shows operators scheduled",
            TextColor = Colors.Black,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
        });
        pageLayout.Children.Add(new Label
        {
            Text = "Select A Crew From The Dropdown Below",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            TextColor = Colors.Black
        });
        pageLayout.Children.Add(CrewPicker);
        pageLayout.Children.Add(scrollLayout);

        Content = pageLayout;

        Label CreateHourLabel()
        {
            return new Label
            {
                TextColor = Colors.DarkBlue,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
        }

        ListView CreateHourListView()
        {
            var listView = new ListView
            {
                BackgroundColor = Colors.White,
                HasUnevenRows = true,
                // Each row shows the operator's id.
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell { TextColor = Colors.Black };
                    cell.SetBinding(TextCell.TextProperty, "workerId");
                    return cell;
                })
            };
            listView.SetBinding(ListView.ItemsSourceProperty, new Binding("."));
            return listView;
        }

        void AddScheduleColumn(Label label, ListView listView, int column)
        {
            var columnLayout = new StackLayout();
            columnLayout.Children.Add(label);
            columnLayout.Children.Add(listView);
            Grid.SetRow(columnLayout, 0);
            Grid.SetColumn(columnLayout, column);
            scheduleGrid.Children.Add(columnLayout);
        }
    }

    // Populate the picker
    public class CrewPickerItems : ObservableObject
    {
        /// <summary>
        /// Null until Crew is set; GetAllCrews sets it once per instance.
        /// </summary>
        string? _crew;

        /// <summary>
        /// SetProperty stores the value and raises PropertyChanged only when it differs from the
        /// current one.
        /// </summary>
        public string Crew
        {
            get => _crew;
            set
            {
                SetProperty(ref _crew, value);
            }
        }
    }
    /// <summary>
    /// Fills CrewPicker. The crew names come from the local "Crews" text, while the worker query's
    /// status code decides whether they are added or an alert is shown instead.
    /// </summary>
    public async void GetAllCrews()
    {
        // Worker query for the current supervisor; like every request method it overwrites the
        // shared uri.
        uri = MauiProgram.mauiProgramUrlBase;
        uri += "QueryWorker.php?supervisorId=" + MauiProgram.supervisorIdNum;

		// Splits on the exact two-character separator ", ". "3, 7, 12" gives "3", "7" and "12",
		// while "3,7" stays one entry. Empty pieces are kept, so an empty "Crews" value yields one
		// empty picker item.
		var response = MauiProgram.allOperationalData["Crews"].Split(", ").ToList();
		// Only the status of this reply is used; its body is not read. A network failure throws
		// here instead of reaching the alert branch.
		var resp = await http.GetAsync(uri);
		// Split and ToList always produce a list, so the status code alone picks the branch.
		if (resp.IsSuccessStatusCode && response != null)
		{
			resp.EnsureSuccessStatusCode();

            // Adds crews in their text order; a repeated name becomes a second identical picker
            // entry, and running this again would append the whole list again.
            for (int i = 0; i < response.Count; i++)
            {
                // A throwaway wrapper: only its Crew string goes into the picker, and the instance
                // is not kept.
                CrewPickerItems crewPickerItems = new CrewPickerItems();

                crewPickerItems.Crew = response[i];
                // The picker stores strings, which the selection handler reads back through
                // SelectedItem.
                CrewPicker.Items.Add(crewPickerItems.Crew);

            }
		}
		else
		{
			// Shown for any non-success status; the picker then stays empty, so no crew can be
			// chosen and no schedule is requested.
			await DisplayAlert("Oops!", "There are no employees", "OK");

		}
    }
    // Show Hour 1 Entries
    //Hour 1
    public class CurrentScheduleHour1ListView : ObservableObject
    {
        /// <summary>
        /// Row type for the hour-1 current query. ReadFromJsonAsync matches JSON keys to these
        /// property names regardless of case and drops keys with no matching property; the list
        /// cell binds only workerId.
        /// </summary>
        string? _workerId;
        string? _jobNumber;
        string? _operationTypeId;
        string? _skillNum;
        string? _productionRate;
        string? _crewNumber;
        string? _startTime;
        string? _endTime;
        string? _timestamp;


        /// <summary>
        /// Each setter stores the value and raises PropertyChanged on every set, even when the
        /// value is unchanged. All properties are strings, so the JSON must carry them as strings:
        /// a bare JSON number for one of them makes deserialization throw.
        /// </summary>
        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string jobNumber { get => _jobNumber; set { _jobNumber = value; OnPropertyChanged(); } }
        public string operationTypeId { get => _operationTypeId; set { _operationTypeId = value; OnPropertyChanged(); } }
        public string skillNum { get => _skillNum; set { _skillNum = value; OnPropertyChanged(); } }
        public string productionRate { get => _productionRate; set { _productionRate = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
        public string startTime { get => _startTime; set { _startTime = value; OnPropertyChanged(); } }
        public string endTime { get => _endTime; set { _endTime = value; OnPropertyChanged(); } }
        public string timestamp { get => _timestamp; set { _timestamp = value; OnPropertyChanged(); } }
    }
    /// <summary>
    /// Row type for the hour-1 next query; from each JSON object only workerId and crewNumber are
    /// kept.
    /// </summary>
    public class NextScheduleHour1ListView : ObservableObject
    {
        string? _workerId;
        string? _crewNumber;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
    }

    /// <summary>
    /// Starts both hour-1 fetches without awaiting them. The returned task completes once both
    /// requests are sent, not when the lists are filled, and their errors stay in the discarded
    /// tasks.
    /// </summary>
    public async Task GetCurrentHourNextHourEntries()
    {
        GetCurrentScheduleHour1();

        GetNextScheduleHour1();
    }

    /// <summary>
    /// Fetches the hour-1 current rows into the Now column; its task completes after the list is
    /// set or the request fails.
    /// </summary>
    public async Task GetCurrentScheduleHour1()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // With supervisor id 5 the address ends in
        // "QueryScheduleTable.php?hour=1&current=1&supervisorId=5". Current methods send current=1
        // and next methods current=0, with hour from 1 to 7; no crew is part of the address.
        uri += "QueryScheduleTable.php?hour=1&current=1&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<CurrentScheduleHour1ListView>();
        var resp = await http.GetAsync(uri);
        // A non-success status throws here. The column then keeps whatever it showed before, and
        // the error stays in the returned task, which no caller awaits.
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            // Expects a JSON array of objects. A body of JSON null gives null, which leaves the
            // column with no rows, while malformed JSON or a top-level object throws before the
            // list is touched.
            response = (await resp.Content.ReadFromJsonAsync<List<CurrentScheduleHour1ListView>>());


        }

        // Replaces the whole list rather than merging. The seven current-hour methods all write
        // here, so once they finish the Now column holds whichever reply arrived last.
        CurrentHourListView.ItemsSource = response;
    }

    /// <summary>
    /// Same flow as GetCurrentScheduleHour1 with current=0, reading the two-field row type into the
    /// column headed by Hour1Label.
    /// </summary>
    public async Task GetNextScheduleHour1()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        uri += "QueryScheduleTable.php?hour=1&current=0&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<NextScheduleHour1ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<NextScheduleHour1ListView>>());


        }

        // Column 1; a JSON null reply empties it just as it does the Now column.
        NextHour1ListView.ItemsSource = response;

    }

    // Show Hour 2 Entries
    //Hour 2
    public class CurrentScheduleHour2ListView : ObservableObject
    {
        /// <summary>
        /// Same fields and JSON mapping as the hour-1 current row type; it only gives the hour-2
        /// reply its own type.
        /// </summary>
        string? _workerId;
        string? _jobNumber;
        string? _operationTypeId;
        string? _skillNum;
        string? _productionRate;
        string? _crewNumber;
        string? _startTime;
        string? _endTime;
        string? _timestamp;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string jobNumber { get => _jobNumber; set { _jobNumber = value; OnPropertyChanged(); } }
        public string operationTypeId { get => _operationTypeId; set { _operationTypeId = value; OnPropertyChanged(); } }
        public string skillNum { get => _skillNum; set { _skillNum = value; OnPropertyChanged(); } }
        public string productionRate { get => _productionRate; set { _productionRate = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
        public string startTime { get => _startTime; set { _startTime = value; OnPropertyChanged(); } }
        public string endTime { get => _endTime; set { _endTime = value; OnPropertyChanged(); } }
        public string timestamp { get => _timestamp; set { _timestamp = value; OnPropertyChanged(); } }
    }
    /// <summary>
    /// Hour-2 counterpart of NextScheduleHour1ListView, with the same two properties.
    /// </summary>
    public class NextScheduleHour2ListView : ObservableObject
    {
        string? _workerId;
        string? _crewNumber;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
    }
    /// <summary>
    /// Hour-2 current query; like every GetCurrentScheduleHourN, it ends by replacing the Now
    /// column's list.
    /// </summary>
    public async Task GetCurrentScheduleHour2()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        uri += "QueryScheduleTable.php?hour=2&current=1&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<CurrentScheduleHour2ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<CurrentScheduleHour2ListView>>());


        }

        // No current-hour column exists per hour; this assigns the same Now list that the other
        // six current methods assign.
        CurrentHourListView.ItemsSource = response;
    }
    /// <summary>
    /// Hour-2 next query; the reply goes to column 2, under the label for now plus two hours.
    /// </summary>
    public async Task GetNextScheduleHour2()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        uri += "QueryScheduleTable.php?hour=2&current=0&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<NextScheduleHour2ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<NextScheduleHour2ListView>>());


        }

        // A selection at 9:30 AM heads this column "11AM".
        NextHour2ListView.ItemsSource = response;

    }
    // Show Hour 3 Entries
    //Hour 3
    public class CurrentScheduleHour3ListView : ObservableObject
    {
        /// <summary>
        /// Hour-3 current row type, identical in shape to the hour-1 type.
        /// </summary>
        string? _workerId;
        string? _jobNumber;
        string? _operationTypeId;
        string? _skillNum;
        string? _productionRate;
        string? _crewNumber;
        string? _startTime;
        string? _endTime;
        string? _timestamp;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string jobNumber { get => _jobNumber; set { _jobNumber = value; OnPropertyChanged(); } }
        public string operationTypeId { get => _operationTypeId; set { _operationTypeId = value; OnPropertyChanged(); } }
        public string skillNum { get => _skillNum; set { _skillNum = value; OnPropertyChanged(); } }
        public string productionRate { get => _productionRate; set { _productionRate = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
        public string startTime { get => _startTime; set { _startTime = value; OnPropertyChanged(); } }
        public string endTime { get => _endTime; set { _endTime = value; OnPropertyChanged(); } }
        public string timestamp { get => _timestamp; set { _timestamp = value; OnPropertyChanged(); } }
    }
    /// <summary>
    /// Hour-3 next row type, with only workerId and crewNumber.
    /// </summary>
    public class NextScheduleHour3ListView : ObservableObject
    {
        string? _workerId;
        string? _crewNumber;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
    }
    public async Task GetCurrentScheduleHour3()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // Only the hour value differs from the other current queries: hour=3 with current=1.
        uri += "QueryScheduleTable.php?hour=3&current=1&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<CurrentScheduleHour3ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<CurrentScheduleHour3ListView>>());


        }

        // Again the shared Now list, replaced as a whole.
        CurrentHourListView.ItemsSource = response;

    }
    public async Task GetNextScheduleHour3()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // Hour 3 with current=0; the reply fills column 3.
        uri += "QueryScheduleTable.php?hour=3&current=0&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<NextScheduleHour3ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<NextScheduleHour3ListView>>());


        }

        // Column 3, headed with the clock hour three ahead.
        NextHour3ListView.ItemsSource = response;
    }
    // Show Hour 4 Entries
    //Hour 4
    public class CurrentScheduleHour4ListView : ObservableObject
    {
        /// <summary>
        /// Hour-4 current row type; the same string-only JSON rule applies.
        /// </summary>
        string? _workerId;
        string? _jobNumber;
        string? _operationTypeId;
        string? _skillNum;
        string? _productionRate;
        string? _crewNumber;
        string? _startTime;
        string? _endTime;
        string? _timestamp;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string jobNumber { get => _jobNumber; set { _jobNumber = value; OnPropertyChanged(); } }
        public string operationTypeId { get => _operationTypeId; set { _operationTypeId = value; OnPropertyChanged(); } }
        public string skillNum { get => _skillNum; set { _skillNum = value; OnPropertyChanged(); } }
        public string productionRate { get => _productionRate; set { _productionRate = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
        public string startTime { get => _startTime; set { _startTime = value; OnPropertyChanged(); } }
        public string endTime { get => _endTime; set { _endTime = value; OnPropertyChanged(); } }
        public string timestamp { get => _timestamp; set { _timestamp = value; OnPropertyChanged(); } }
    }
    /// <summary>
    /// Hour-4 next row type.
    /// </summary>
    public class NextScheduleHour4ListView : ObservableObject
    {
        string? _workerId;
        string? _crewNumber;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
    }
    public async Task GetCurrentScheduleHour4()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // hour=4, current=1 for the same supervisor id.
        uri += "QueryScheduleTable.php?hour=4&current=1&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<CurrentScheduleHour4ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<CurrentScheduleHour4ListView>>());


        }

        // Shared Now list once more.
        CurrentHourListView.ItemsSource = response;

    }
    public async Task GetNextScheduleHour4()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // hour=4, current=0; its reply goes to column 4.
        uri += "QueryScheduleTable.php?hour=4&current=0&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<NextScheduleHour4ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<NextScheduleHour4ListView>>());


        }

        // Column 4: a selection at 10:05 PM heads it "2AM", since the hour crosses midnight.
        NextHour4ListView.ItemsSource = response;
    }
    // Show Hour 5 Entries
    //Hour 5
    public class CurrentScheduleHour5ListView : ObservableObject
    {
        /// <summary>
        /// Hour-5 current row type.
        /// </summary>
        string? _workerId;
        string? _jobNumber;
        string? _operationTypeId;
        string? _skillNum;
        string? _productionRate;
        string? _crewNumber;
        string? _startTime;
        string? _endTime;
        string? _timestamp;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string jobNumber { get => _jobNumber; set { _jobNumber = value; OnPropertyChanged(); } }
        public string operationTypeId { get => _operationTypeId; set { _operationTypeId = value; OnPropertyChanged(); } }
        public string skillNum { get => _skillNum; set { _skillNum = value; OnPropertyChanged(); } }
        public string productionRate { get => _productionRate; set { _productionRate = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
        public string startTime { get => _startTime; set { _startTime = value; OnPropertyChanged(); } }
        public string endTime { get => _endTime; set { _endTime = value; OnPropertyChanged(); } }
        public string timestamp { get => _timestamp; set { _timestamp = value; OnPropertyChanged(); } }
    }
    /// <summary>
    /// Hour-5 next row type.
    /// </summary>
    public class NextScheduleHour5ListView : ObservableObject
    {
        string? _workerId;
        string? _crewNumber;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
    }
    public async Task GetCurrentScheduleHour5()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // hour=5, current=1.
        uri += "QueryScheduleTable.php?hour=5&current=1&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<CurrentScheduleHour5ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<CurrentScheduleHour5ListView>>());


        }

        // Replaces the Now list, like the other current methods.
        CurrentHourListView.ItemsSource = response;

    }
    public async Task GetNextScheduleHour5()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // hour=5, current=0, for column 5.
        uri += "QueryScheduleTable.php?hour=5&current=0&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<NextScheduleHour5ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<NextScheduleHour5ListView>>());


        }

        // Column 5 under Hour5Label.
        NextHour5ListView.ItemsSource = response;
    }
    // Show Hour 6 Entries
    //Hour 6
    public class CurrentScheduleHour6ListView : ObservableObject
    {
        /// <summary>
        /// Hour-6 current row type.
        /// </summary>
        string? _workerId;
        string? _jobNumber;
        string? _operationTypeId;
        string? _skillNum;
        string? _productionRate;
        string? _crewNumber;
        string? _startTime;
        string? _endTime;
        string? _timestamp;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string jobNumber { get => _jobNumber; set { _jobNumber = value; OnPropertyChanged(); } }
        public string operationTypeId { get => _operationTypeId; set { _operationTypeId = value; OnPropertyChanged(); } }
        public string skillNum { get => _skillNum; set { _skillNum = value; OnPropertyChanged(); } }
        public string productionRate { get => _productionRate; set { _productionRate = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
        public string startTime { get => _startTime; set { _startTime = value; OnPropertyChanged(); } }
        public string endTime { get => _endTime; set { _endTime = value; OnPropertyChanged(); } }
        public string timestamp { get => _timestamp; set { _timestamp = value; OnPropertyChanged(); } }
    }
    /// <summary>
    /// Hour-6 next row type.
    /// </summary>
    public class NextScheduleHour6ListView : ObservableObject
    {
        string? _workerId;
        string? _crewNumber;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
    }
    public async Task GetCurrentScheduleHour6()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // hour=6, current=1.
        uri += "QueryScheduleTable.php?hour=6&current=1&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<CurrentScheduleHour6ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<CurrentScheduleHour6ListView>>());


        }

        // Replaces the Now list.
        CurrentHourListView.ItemsSource = response;

    }
    public async Task GetNextScheduleHour6()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // hour=6, current=0, for column 6.
        uri += "QueryScheduleTable.php?hour=6&current=0&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<NextScheduleHour6ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<NextScheduleHour6ListView>>());


        }

        // Column 6 under Hour6Label.
        NextHour6ListView.ItemsSource = response;

    }
    // Show Hour 7 Entries
    //Hour 7
    public class CurrentScheduleHour7ListView : ObservableObject
    {
        /// <summary>
        /// Hour-7 current row type, the last of the seven.
        /// </summary>
        string? _workerId;
        string? _jobNumber;
        string? _operationTypeId;
        string? _skillNum;
        string? _productionRate;
        string? _crewNumber;
        string? _startTime;
        string? _endTime;
        string? _timestamp;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string jobNumber { get => _jobNumber; set { _jobNumber = value; OnPropertyChanged(); } }
        public string operationTypeId { get => _operationTypeId; set { _operationTypeId = value; OnPropertyChanged(); } }
        public string skillNum { get => _skillNum; set { _skillNum = value; OnPropertyChanged(); } }
        public string productionRate { get => _productionRate; set { _productionRate = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
        public string startTime { get => _startTime; set { _startTime = value; OnPropertyChanged(); } }
        public string endTime { get => _endTime; set { _endTime = value; OnPropertyChanged(); } }
        public string timestamp { get => _timestamp; set { _timestamp = value; OnPropertyChanged(); } }
    }
    /// <summary>
    /// Hour-7 next row type.
    /// </summary>
    public class NextScheduleHour7ListView : ObservableObject
    {
        string? _workerId;
        string? _crewNumber;

        public string workerId { get => _workerId; set { _workerId = value; OnPropertyChanged(); } }
        public string crewNumber { get => _crewNumber; set { _crewNumber = value; OnPropertyChanged(); } }
    }
    public async Task GetCurrentScheduleHour7()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // hour=7, current=1.
        uri += "QueryScheduleTable.php?hour=7&current=1&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<CurrentScheduleHour7ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {


            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<CurrentScheduleHour7ListView>>());


        }

        // Replaces the Now list.
        CurrentHourListView.ItemsSource = response;

    }
    public async Task GetNextScheduleHour7()
    {

        uri = MauiProgram.mauiProgramUrlBase;
        // hour=7, current=0, for the last column.
        uri += "QueryScheduleTable.php?hour=7&current=0&supervisorId=" + MauiProgram.supervisorIdNum;

        var response = new List<NextScheduleHour7ListView>();
        var resp = await http.GetAsync(uri);
        resp.EnsureSuccessStatusCode();

        if (resp.IsSuccessStatusCode)
        {

            resp.EnsureSuccessStatusCode();

            response = (await resp.Content.ReadFromJsonAsync<List<NextScheduleHour7ListView>>());

        }

        // Column 7, the rightmost; the horizontal scroll view is needed to reach it on narrow
        // screens, since the eight columns are fixed at 150 units each.
        NextHour7ListView.ItemsSource = response;

    }

    #region INotify
    // Refresh table when new selection is made
    private void CrewPicker_SelectedIndexChanged(object sender, EventArgs e)
    {

        // SelectedIndex is -1 when nothing is selected, such as after the selection is cleared;
        // then nothing is relabeled or fetched.
        if (CrewPicker.SelectedIndex != -1)
        {
            // The picker holds strings, so this yields the crew text exactly as it was added, such
            // as "7".
            selectedCrewNumber = CrewPicker.SelectedItem.ToString();

            CurrentHourListView.HasUnevenRows = true;
            // Column headings: this hour, then the clock hour of each column after it.
            DateTime now = DateTime.Now;
            // The Now heading is fixed text; only the seven later headings depend on when the
            // selection is made.
            NowLabel.Text = "Now";
            // "htt" is the hour on a 12-hour clock plus the culture's AM/PM designator: selected
            // at 2:40 PM this reads "3PM", and at 11:15 PM it reads "12AM". Headings are set once
            // per selection and do not advance while the page stays open.
            Hour1Label.Text = now.AddHours(1).ToString("htt");
            Hour2Label.Text = now.AddHours(2).ToString("htt");
            Hour3Label.Text = now.AddHours(3).ToString("htt");
            Hour4Label.Text = now.AddHours(4).ToString("htt");
            Hour5Label.Text = now.AddHours(5).ToString("htt");
            Hour6Label.Text = now.AddHours(6).ToString("htt");
            // At 2:40 PM this reads "9PM".
            Hour7Label.Text = now.AddHours(7).ToString("htt");
            // Hour 1
            GetCurrentScheduleHour1();
            // None of these calls is awaited, so all fourteen requests run at once and fill their
            // columns in arrival order. Choosing another crew before they finish starts fourteen
            // more, and a slow earlier reply can still land after a newer one.
            GetNextScheduleHour1();
            // Hour 2
            GetCurrentScheduleHour2();
            GetNextScheduleHour2();
            // Hour 3
            GetCurrentScheduleHour3();
            GetNextScheduleHour3();
            // Hour 4
            GetCurrentScheduleHour4();
            GetNextScheduleHour4();
            // Hour 5
            GetCurrentScheduleHour5();
            GetNextScheduleHour5();
            // Hour 6
            GetCurrentScheduleHour6();
            GetNextScheduleHour6();
            // Hour 7
            GetCurrentScheduleHour7();
            // The handler returns right after this request is sent, before any list is filled.
            GetNextScheduleHour7();
        }
    }
    #endregion
}
