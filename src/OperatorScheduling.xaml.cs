/*
 * Lets the signed-in operator book and release hourly slots on equipment. The constructor picks
 * one of two async setups: equipment for which the operator is a preferred operator, or (open
 * enrollment) all equipment of a classification. Each setup first loads the operator's existing
 * bookings into selectedBarcodeTimeList. It then fetches each machine's schedule and draws one
 * horizontal row of colour-coded hour buttons per machine into the shared layout fields.
 * Button_Clicked books or releases a slot through EquipmentClass and updates the list, the button
 * colour and hoursClickCount. ApplyButton_Clicked only checks that count before returning to the
 * root page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using IxteNex.Classes;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace IxteNex;

public partial class OperatorScheduling : ContentPage
	{        
    /// <summary>
    /// Net count of slots booked minus slots released through Button_Clicked since the page opened;
    /// bookings loaded at setup are not counted. ApplyButton_Clicked needs it to reach 4.
    /// </summary>
    private int hoursClickCount = 0;
    private Dictionary<string, string> locationIDNameKey = new Dictionary<string, string>();
    /// <summary>
    /// The operator's booked slots: seeded at setup from the full schedule, appended on each
    /// successful booking and removed on each successful release. Button_Clicked matches entries by
    /// time only, not by barcode.
    /// </summary>
    List<SelectedBarcodeTime> selectedBarcodeTimeList = new List<SelectedBarcodeTime>();
    /// <summary>
    /// Header area holding the apply button, event label and spinner, with the vertical table
    /// scroll appended last.
    /// </summary>
    StackLayout topStackLayout = new StackLayout();
    StackLayout mainStackLayout = new StackLayout();
    /// <summary>
    /// Receives, per machine, a name label followed by its scrollable slot row, plus any "No
    /// Results" labels.
    /// </summary>
    StackLayout tableStackLayout = new StackLayout() { BackgroundColor = Color.FromArgb("#f5f7ff"), Spacing = 10 };
    /// <summary>
    /// Reassigned to a fresh row for each machine inside the setup loops, so each ScrollView keeps
    /// its own row.
    /// </summary>
    StackLayout rowLayout = new StackLayout();
    ActivityIndicator activityIndicator = new ActivityIndicator();
    /// <summary>
    /// Both setup methods are async void, so the constructor returns before any data arrives and
    /// the page content is set later. A null openEnrollment throws at ToLower; "True" and "TRUE"
    /// both select open enrollment.
    /// </summary>
    public OperatorScheduling(string equipmentType, string openEnrollment)
    {  
      InitializeComponent();         
      topStackLayout.Spacing = 5;
      if (openEnrollment.ToLower() == "true")
      {
        SetupNewTable(equipmentType);
      }
      else
      {
        SetupPrefOperatorTable(App.OperatorUnique);
      }      
    }

    /// <summary>
    /// One booked slot. Entries seeded from the schedule carry userID; entries added by
    /// Button_Clicked leave it null.
    /// </summary>
    private class SelectedBarcodeTime
    {
      public string barcode;
      public DateTime selectedDateTime;
      public string userID;
    }

    /// <summary>
    /// Returns early with a single "No Results" label when the operator has no preferred equipment.
    /// Otherwise every machine adds either its own "No Results" label or a name label plus slot
    /// row. The header appears only once some machine has slots.
    /// </summary>
    private async void SetupPrefOperatorTable(string userID)
    {           
      rowLayout.BackgroundColor = Colors.GhostWhite; 
            
      List<EquipmentClass> equipmentList = await EquipmentClass.GetPreferredOperatorInfo(userID);
      if (equipmentList.Count == 0)
      {
        tableStackLayout.Children.Add(new Label { Text = "No Results", TextColor = Colors.Black, FontSize = 20, VerticalOptions = LayoutOptions.Center });
        this.Content = tableStackLayout;
        return;
      }
      // Only entries whose UserID equals the current operator are kept, so the list mirrors what
      // this operator already holds across all machines.
      List<EquipmentClass> locationScheduleList = await EquipmentClass.GetCompleteEquipmentSchedule();
      foreach (EquipmentClass obj in locationScheduleList)
      {
        SelectedBarcodeTime selectedRes = new SelectedBarcodeTime();
        selectedRes.barcode = obj.Barcode;
        selectedRes.selectedDateTime = obj.AvailableTime;
        selectedRes.userID = obj.UserID;

        if (obj.UserID == App.OperatorUnique)
        {
          selectedBarcodeTimeList.Add(selectedRes);
        }
      }

      // Set after the first machine with slots, so the apply button, event label and spinner are
      // created exactly once.
      bool skipThis = false;
      foreach (EquipmentClass equipment in equipmentList)
      {
        StackLayout equipLayout = new StackLayout();
        rowLayout = new StackLayout
        {
          Orientation = StackOrientation.Horizontal,
          Spacing = 5
        };

        List<EquipmentClass> scheduleList = await EquipmentClass.GetEquipmentSchedule(equipment.Barcode);
        if (scheduleList.Count == 0)
        {
          tableStackLayout.Children.Add(new Label { Text = "No Results", TextColor = Colors.Black, FontSize = 20, VerticalOptions = LayoutOptions.Center });
        }
        else
        {
          // The apply button, event label and spinner are added once, for the first machine that
          // has slots.
          if (!skipThis)
          {
            skipThis = true;
            Button applyButton = new Button
            {
              Text = "Apply Schedule", FontSize = 16, BorderWidth = 0, Margin = 0, TextColor = Colors.Black, VerticalOptions = LayoutOptions.Center,
              BorderColor = Colors.Transparent,
              BackgroundColor = Colors.LightGray
            };

            
            applyButton.Clicked += ApplyButton_Clicked;
            topStackLayout.Children.Add(applyButton);    
            // The start time shown is the first slot of the first machine with slots; "htt"
            // renders 13:00 as "1PM".
            topStackLayout.Children.Add(new Label { Text = "Event Starting " + scheduleList[0].AvailableTime.ToString("M/d/yyyy htt"), TextColor = Colors.Black, FontSize = 16, HorizontalOptions = LayoutOptions.Center });
            
            activityIndicator.VerticalOptions = LayoutOptions.Center;
            activityIndicator.Color = Colors.Blue;
            activityIndicator.BackgroundColor = Colors.White;
            topStackLayout.Children.Add(activityIndicator);
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;

            // Shows the header with a running spinner while the remaining machines' schedules are
            // still being awaited.
            this.Content = topStackLayout;
          }
          equipLayout.Children.Add(new Label { Text = equipment.Barcode + " " + equipment.MakeModel + " *" + equipment.LocationName, TextColor = Colors.Black, FontSize = 16, VerticalOptions = LayoutOptions.Center });
          this.tableStackLayout.Children.Add(equipLayout);

          foreach (EquipmentClass item in scheduleList)
          {
            // A 1-unit black BoxView is placed before every slot button as a separator.
            rowLayout.Children.Add(new BoxView {WidthRequest = 1, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Center, Color = Colors.Black });

            // Order matters: a past slot is red and has no handler even if it belongs to this
            // operator. Only later checks give own slots (light blue) and free slots (white) a
            // click handler.
            if (item.AvailableTime < DateTime.Now.ToLocalTime())
            {
              Button tempBtn = new Button { Text = item.AvailableTime.ToString("htt"), FontSize = 10, BorderWidth = 0, WidthRequest = 60, TextColor = Colors.Black, VerticalOptions = LayoutOptions.Center, BorderColor = Colors.Transparent, BackgroundColor = Colors.IndianRed };
              rowLayout.Children.Add(tempBtn);
            }
            else if (App.OperatorUnique == item.UserID)
            {
              // CommandParameter is "barcode~time", with time written by DateTime.ToString() in
              // the current culture. Button_Clicked parses it back with Convert.ToDateTime, so
              // both steps must run under the same culture.
              Button tempBtn = new Button { Text = item.AvailableTime.ToString("htt"), FontSize = 10, BorderWidth = 0, Margin = 0, WidthRequest = 60, TextColor = Colors.Black, VerticalOptions = LayoutOptions.Center, BorderColor = Colors.Transparent, BackgroundColor = Colors.LightBlue, CommandParameter = equipment.Barcode + "~" + item.AvailableTime.ToString() };
              tempBtn.Clicked += Button_Clicked;
              rowLayout.Children.Add(tempBtn);
            }
            else if (item.UserID != "None")
            {
              Button tempBtn = new Button { Text = item.AvailableTime.ToString("htt"), FontSize = 10, BorderWidth = 0, WidthRequest = 60, TextColor = Colors.Black, VerticalOptions = LayoutOptions.Center, BorderColor = Colors.Transparent, BackgroundColor = Colors.IndianRed };
              rowLayout.Children.Add(tempBtn);
            }
            else if (item.UserID == "None")
            {
              Button tempBtn = new Button { Text = item.AvailableTime.ToString("htt"), FontSize = 10, BorderWidth = 0, Margin = 0, WidthRequest = 60, TextColor = Colors.Black, VerticalOptions = LayoutOptions.Center, BorderColor = Colors.Transparent, BackgroundColor = Colors.White, CommandParameter = equipment.Barcode + "~" + item.AvailableTime.ToString() };
              tempBtn.Clicked += Button_Clicked;
              rowLayout.Children.Add(tempBtn);
            }
          }

          // Each machine's row gets its own horizontal scroll, so long days do not widen the page.
          ScrollView scroll = new ScrollView
          {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = ScrollOrientation.Horizontal,
            Content = new StackLayout
            {
              Orientation = StackOrientation.Horizontal,
              Children =
              {
                rowLayout
              }
            }
          };
          tableStackLayout.Children.Add(scroll);
        }
      }

      mainStackLayout.Children.Add(tableStackLayout);

      ScrollView tableScroll = new ScrollView
      {
        Orientation = ScrollOrientation.Vertical,
        Content = new StackLayout
        {
          Orientation = StackOrientation.Vertical,
          Children =
                    {
                        mainStackLayout
                    }
        }
      };

      topStackLayout.Children.Add(tableScroll);                        
      
      // Hidden only after every machine's schedule has been awaited and the table attached.
      this.activityIndicator.IsRunning = false;
      this.activityIndicator.IsVisible = false;
      this.Content = topStackLayout;
    }

    //This Is for the New Enrollment
    private async void SetupNewTable(string type)
    {
      rowLayout.BackgroundColor = Colors.GhostWhite;  
                  
      List<EquipmentClass> equipmentList = await EquipmentClass.GetEquipmentListByClassification(type);
            
      List<EquipmentClass> locationScheduleList = await EquipmentClass.GetCompleteEquipmentSchedule();
      foreach (EquipmentClass obj in locationScheduleList)
      {
        SelectedBarcodeTime selectedRes = new SelectedBarcodeTime();
        selectedRes.barcode = obj.Barcode;
        selectedRes.selectedDateTime = obj.AvailableTime;
        selectedRes.userID = obj.UserID;

        if (obj.UserID == App.OperatorUnique)
        {
          selectedBarcodeTimeList.Add(selectedRes);
        }
      }

      // shownoRes stays true until some machine returns at least one slot.
      bool skipThis = false, shownoRes = true;
      Button applyButton = new Button
      {
        Text = "Apply Schedule", FontSize = 16, BorderWidth = 0, Margin = 0, TextColor = Colors.Black, VerticalOptions = LayoutOptions.Center,
        BorderColor = Colors.Transparent, 
        BackgroundColor = Colors.LightGray
      };
      applyButton.Clicked += ApplyButton_Clicked;
      topStackLayout.Children.Add(applyButton);            

      foreach (EquipmentClass equipment in equipmentList)
      {
        StackLayout equipLayout = new StackLayout();
        rowLayout = new StackLayout
        {
          Orientation = StackOrientation.Horizontal,
          Spacing = 5
        };

        List<EquipmentClass> scheduleList = await EquipmentClass.GetEquipmentSchedule(equipment.Barcode);

        if (scheduleList.Count != 0)
        { 
          shownoRes = false;
          if (!skipThis)
          {
            // Only the first machine with slots produces this label.
            skipThis = true;
            // Same header logic as the preferred-operator table: the label uses the first slot of
            // the first machine that has slots.
            topStackLayout.Children.Add(new Label { Text = "Event Starting " + scheduleList[0].AvailableTime.ToString("M/d/yyy htt"),
              TextColor = Colors.Black, FontSize = 16, HorizontalOptions = LayoutOptions.Center
            });
            
            activityIndicator.VerticalOptions = LayoutOptions.Center;
            activityIndicator.Color = Colors.Blue;
            activityIndicator.BackgroundColor = Colors.White;
            topStackLayout.Children.Add(activityIndicator);
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;

            this.Content = topStackLayout;
          }
          equipLayout.Children.Add(new Label { Text = equipment.Barcode + " " + equipment.MakeModel + " *" + equipment.LocationName, 
            TextColor = Colors.Black, FontSize = 16, VerticalOptions = LayoutOptions.Center });          
          this.tableStackLayout.Children.Add(equipLayout);

          foreach (EquipmentClass item in scheduleList)
          {
            rowLayout.Children.Add(new BoxView {WidthRequest = 1, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Center, Color = Colors.Black });

            // Same colour and handler rules as the preferred-operator table: past slots are red
            // first, then own, taken and free slots.
            if (item.AvailableTime < DateTime.Now.ToLocalTime())
            {
              Button tempBtn = new Button { Text = item.AvailableTime.ToString("htt"), FontSize = 10, BorderWidth = 0, WidthRequest = 60, TextColor = Colors.Black, 
                VerticalOptions = LayoutOptions.Center, BorderColor = Colors.Transparent, BackgroundColor = Colors.IndianRed };
              rowLayout.Children.Add(tempBtn);
            }
            else if (App.OperatorUnique == item.UserID)
            {
              Button tempBtn = new Button { Text = item.AvailableTime.ToString("htt"), FontSize = 10, BorderWidth = 0, Margin = 0, WidthRequest = 60, TextColor = Colors.Black, 
                VerticalOptions = LayoutOptions.Center, BorderColor = Colors.Transparent, BackgroundColor = Colors.LightBlue, CommandParameter = equipment.Barcode + "~" + item.AvailableTime.ToString() };
              tempBtn.Clicked += Button_Clicked;
              rowLayout.Children.Add(tempBtn);
            }
            else if (item.UserID != "None")
            {
              Button tempBtn = new Button { Text = item.AvailableTime.ToString("htt"), FontSize = 10, BorderWidth = 0, WidthRequest = 60, TextColor = Colors.Black, 
                VerticalOptions = LayoutOptions.Center, BorderColor = Colors.Transparent, BackgroundColor = Colors.IndianRed };
              rowLayout.Children.Add(tempBtn);
            }
            else if (item.UserID == "None")
            {
              Button tempBtn = new Button { Text = item.AvailableTime.ToString("htt"), FontSize = 10, BorderWidth = 0, Margin = 0, WidthRequest = 60, TextColor = Colors.Black, 
                VerticalOptions = LayoutOptions.Center, BorderColor = Colors.Transparent, BackgroundColor = Colors.White, CommandParameter = equipment.Barcode + "~" + item.AvailableTime.ToString() };
              tempBtn.Clicked += Button_Clicked;
              rowLayout.Children.Add(tempBtn);
            }
          }

          ScrollView scroll = new ScrollView
          {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = ScrollOrientation.Horizontal,
            Content = new StackLayout
            {
              Orientation = StackOrientation.Horizontal,
              Children =
              {
                rowLayout
              }
            }
          };
          tableStackLayout.Children.Add(scroll);
        }
      }

      // Evaluated after the loop, so at most one "No Results" label is added.
      if (shownoRes)
      {
        tableStackLayout.Children.Add(new Label { Text = "No Results", TextColor = Colors.Black, FontSize = 20, VerticalOptions = LayoutOptions.Center });
      }
      
      mainStackLayout.Children.Add(tableStackLayout);

      ScrollView tableScroll = new ScrollView 
      {
        Orientation = ScrollOrientation.Vertical,
        Content = new StackLayout
        {
          Orientation = StackOrientation.Vertical,
          Children =
                    {
                        mainStackLayout
                    }
        }
      };

      topStackLayout.Children.Add(tableScroll);

      // Wraps the whole header and table in an outer scroll, around the inner vertical table
      // scroll.
      ScrollView topScroll = new ScrollView
      {
        Content = topStackLayout
      };

      this.activityIndicator.IsRunning = false;
      this.activityIndicator.IsVisible = false;
      this.Content = topScroll;
    }
   
    /// <summary>
    /// Sends nothing to the server; each slot was already saved when tapped. This only enforces
    /// hoursClickCount &gt;= 4 and then pops back to the root page.
    /// </summary>
    private async void ApplyButton_Clicked(object sender, EventArgs e)
    {      
      if (hoursClickCount < 4)
      {        
        await DisplayAlert("Minimum Hours Needed", "You need at least 4 hours on this equipment.", "Ok");
      }
      else
      {
        await DisplayAlert("Schedule Applied", "Your Schedule has been accepted.", "Ok");
        await Navigation.PopToRootAsync();
      }
    }

    /// <summary>
    /// The button colour records the state: light blue means the operator holds the slot and a tap
    /// releases it; white means free and a tap books it.
    /// </summary>
    private async void Button_Clicked(object sender, EventArgs e)
    {
      Button button = (Button)sender;
      // Splits on "~": a barcode containing "~" would shift the time into a different index.
      string equipmentBarcode = button.CommandParameter.ToString().Split("~")[0];
      DateTime time = Convert.ToDateTime(button.CommandParameter.ToString().Split("~")[1]);
      SelectedBarcodeTime selectedRes = new SelectedBarcodeTime();
      selectedRes.barcode = equipmentBarcode;
      selectedRes.selectedDateTime = time;

      if (button.BackgroundColor != Colors.LightBlue)
      {
        // A booking is silently ignored when the operator already holds any slot at the same time,
        // on any machine.
        if (!selectedBarcodeTimeList.Any(i => i.selectedDateTime == time))
        {           
          // Disabled during the server call so repeated taps cannot send duplicate bookings; it is
          // re-enabled whether or not the call succeeds.
          button.IsEnabled = false;
          string res = await EquipmentClass.SetEquipmentSchedule(equipmentBarcode, time, App.OperatorUnique);
          if (res == "Ok")
          {
            button.BackgroundColor = Colors.LightBlue;
            selectedBarcodeTimeList.Add(selectedRes);
            hoursClickCount++;
          }
          else
          {
            await DisplayAlert("Error", res, "Ok");
          }
          
          button.IsEnabled = true;
        }
      }
      else
      {
        // Iterates over a ToList copy because the matching entry is removed inside the loop. A
        // failed release shows the error and moves on to the next entry with the same time.
        foreach (SelectedBarcodeTime item in selectedBarcodeTimeList.ToList())
        {
          if (item.selectedDateTime == time)
          {
            string res = await EquipmentClass.RemoveTime(equipmentBarcode, time, App.OperatorUnique);
            if (res == "Ok")
            {
              selectedBarcodeTimeList.Remove(item);
              button.BackgroundColor = Colors.White;
              // Can go negative: releasing one slot booked before the page opened takes the count
              // from 0 to -1, so five new bookings are then needed to reach 4.
              hoursClickCount--;
              // Stops after the first successful release, so only one entry is removed per tap.
              return;
            }
            else
            {
              await DisplayAlert("Error", res, "Ok");
            }
          }
        }
      }
    }

    /// <summary>
    /// Lists the selections in an alert as ", barcode:time" pairs; the string starts with a leading
    /// ", ".
    /// </summary>
    private async void SubmitButton_Clicked(object sender, EventArgs e)
    {
      string tempRes = "";
      foreach (SelectedBarcodeTime item in selectedBarcodeTimeList)
      {
        tempRes += ", " + item.barcode + ":" + item.selectedDateTime.ToString();
      }

      await DisplayAlert("Test", tempRes, "Ok");
    }




    /// <summary>
    /// Sends a GET to Functions.URL, with the request type and key passed as headers. It
    /// deserializes the response body as a list of CrewClass without looking at the status code,
    /// and a body of "null" returns null.
    /// </summary>
    public async Task<List<CrewClass>> GetLocationNamesList()
    {
      var request = new HttpRequestMessage();
      request.RequestUri = new Uri(Functions.URL);
      request.Method = HttpMethod.Get;
      request.Headers.Add("Type", "GetLocationNamesList");
      request.Headers.Add("Key", Functions.Key);
      var client = new HttpClient();

      var response = await client.SendAsync(request);

      List<CrewClass> cList = JsonConvert.DeserializeObject<List<CrewClass>>(await response.Content.ReadAsStringAsync());

      return cList;
    }    
  }
