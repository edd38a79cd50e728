/*
 * Shows an operator's equipment schedule in two lists. Each list fetches separately with
 * App.OperatorUnique: one merges runs of hourly slots for the same machine into time blocks, and
 * the other shows each hour as its own row. The constructor fills both lists and wires each
 * pull-to-refresh to reload only its own list. A button toggles which list's layout is visible,
 * and another asks for confirmation before calling ScheduleClass.ClearUserSchedule and returning
 * to the root page.
 */
using IxteNex.Classes;
using System.Collections.Generic;

namespace IxteNex
{
    public partial class OperatorShowSchedulePage : ContentPage
    {
        public OperatorShowSchedulePage()
        {
            InitializeComponent();

            SchSetup();
            Sch2Setup();

            // SchSetup is async void, so it returns at its first await and IsRefreshing is reset
            // while the fetch may still be running; the same holds for the hourly list below.
            SchedulesListView.RefreshCommand = new Command(() =>
            {
                SchSetup();
                SchedulesListView.IsRefreshing = false;
            });

            HourScheduleListView.RefreshCommand = new Command(() =>
            {
                Sch2Setup();
                HourScheduleListView.IsRefreshing = false;
            });
        }

        /// <summary>
        /// Lists every fetched slot as its own one-hour row, or shows the label instead when the
        /// fetch yields null or an empty list.
        /// </summary>
        public async void Sch2Setup()
        {
            HourScheduleListView.ItemsSource = "";
            HourResultsLabel.IsVisible = false;
            List<EquipmentClass> sch = await EquipmentClass.GetUserEquipmentSchedule(App.OperatorUnique);

            if (sch == null ||
            sch.Count == 0)
            {

                HourResultsLabel.IsVisible = true;
            }
            else
            {
                List<EquipmentClass> ecs = new();


                foreach (EquipmentClass ec in sch)
                {
                    // Each fetched item is rewritten in place before binding; with format M/d htt
                    // a 9 AM slot on March 5 reads 3/5 9AM - 3/5 10AM.
                    ec.MakeModel = ec.Barcode + " " + ec.MakeModel;
                    ec.AvailableTimeStr = ec.AvailableTime.ToString("M/d htt") + " - " + ec.AvailableTime.AddHours(1).ToString("M/d htt");
                    ec.RowColor = "#eee";
                    ecs.Add(ec);
                }

                HourScheduleListView.ItemsSource = ecs;

            }
        }

        /// <summary>
        /// Walks the fetched schedule once, joining only adjacent entries that share a barcode and
        /// are exactly one hour apart, so the blocks depend on the order the fetch returns.
        /// </summary>
        public async void SchSetup()
        {
            SchedulesListView.ItemsSource = "";
            ResultsLabel.IsVisible = false;
            List<EquipmentClass> sch = await EquipmentClass.GetUserEquipmentSchedule(App.OperatorUnique);

            if (sch == null || 
            sch.Count == 0)
            {
                
                ResultsLabel.IsVisible = true;
            }
            else
            {
                List<ScheduleClass> newschList = new();
                string lastBarcode = "";
                DateTime last = Convert.ToDateTime("01/01/2000");
                // addNew records that sc holds an open block not yet added to newschList.
                Boolean addNew = false;
                ScheduleClass sc = new();

                int counter = 0;

                foreach (EquipmentClass ec in sch)
                {
                    // Example: barcode A at 9, 10 and 12 o'clock. 9 opens a block, 10 equals 9
                    // plus one hour and extends it, and 12 differs from 11, so block 9–11 is added
                    // and a new block opens at 12.
                    if (lastBarcode == ec.Barcode)
                    {
                        // same machine, so check that it is one hour more
                        if (last.AddHours(1) != ec.AvailableTime)
                        {
                            // times are more than one hour apart, so end timeblock, add to new list
                            sc.EndTime = last.AddHours(1);
                            newschList.Add(sc);
                            sc = new ScheduleClass();
                            sc.Barcode = ec.Barcode;
                            sc.StartTime = ec.AvailableTime;
                            sc.MakeModel = ec.Barcode + " " + ec.MakeModel;
                            addNew = true;
                        }
                    }
                    else
                    {
                        // check that there is something to add
                        if (!addNew)
                        {
                            // No block is open yet, so there is nothing to close first.
                            sc = new ScheduleClass();
                            sc.Barcode = ec.Barcode;
                            sc.StartTime = ec.AvailableTime;
                            sc.MakeModel = ec.Barcode + " " + ec.MakeModel;
                            addNew = true;
                        }
                        else
                        {
                            //add old equip, then add new equip
                            sc.EndTime = last.AddHours(1);
                            newschList.Add(sc);
                            sc = new ScheduleClass();
                            sc.Barcode = ec.Barcode;
                            sc.StartTime = ec.AvailableTime;
                            sc.MakeModel = ec.Barcode + " " + ec.MakeModel;
                            addNew = true;
                        }
                    }
                    lastBarcode = ec.Barcode;
                    last = ec.AvailableTime;
                    counter++;
                    // The final entry always closes the open block one hour after its slot, so in
                    // the example above the block opened at 12 ends at 13.
                    if (sch.Count == counter)
                    {
                        // last item, so add list
                        sc.EndTime = ec.AvailableTime.AddHours(1);
                        newschList.Add(sc);
                        addNew = false;
                    }

                    
                }


                // Labels are built only after every block has its EndTime set.
                foreach (ScheduleClass s in newschList)
                {
                    s.StartTimeStr = s.StartTime.ToString("M/d htt") + " - " + s.EndTime.ToString("M/d htt");
                }

                SchedulesListView.ItemsSource = newschList;

            }
        }

        /// <summary>
        /// Each click shows exactly one of the two layouts and hides the other.
        /// </summary>
        void SwitchTestButtonClicked(object sender, EventArgs e)
        {
            if(!SchedulesListViewStackLayout.IsVisible)
            {
                SchedulesListViewStackLayout.IsVisible = true;
                HourSchedulesListViewStackLayout.IsVisible = false;
            }    
            else
            {
                SchedulesListViewStackLayout.IsVisible = false;
                HourSchedulesListViewStackLayout.IsVisible = true;
            }
        }

        async void ClearCurrentScheduleButtonClicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Clear Current Schedule", "Are you sure you want to clear your current schedule?", "Yes", "No");

            // Choosing No leaves the schedule and page unchanged.
            if (answer == true)
            {
                // Whatever message ClearUserSchedule returns is shown unchanged, and the page then
                // pops to the root of the navigation stack.
                string temp = await ScheduleClass.ClearUserSchedule(App.OperatorUnique);

                await DisplayAlert("Clear Schedule", temp, "Ok");
                await Navigation.PopToRootAsync();
            }
        }

    }
}
