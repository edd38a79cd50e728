/*
 * A foreman menu page where each button handler opens one destination, mostly by pushing a new
 * page onto the navigation stack so that Back returns here. The schedule handler first loads crew
 * records and stores their names in shared operational data, which the pushed page then reads.
 */
using Microsoft.Maui.Controls;
using System;

namespace IxteNex
{
    public partial class ForemanAccessPage : ContentPage
    {

        public ForemanAccessPage()
        {
            // Loads the XAML layout, which connects the buttons' Clicked events to the handlers
            // below.
            InitializeComponent();
        }


        private async void CrewLocationsButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CrewLocationsPage
            {
                Title = "Crew Locations"
            });
        }
        private async void ScheduledClockInsButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ScheduledClockIns());
        }

        private async void WhoIsOnScheduleButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new WhoIsScheduledPage());
        }

        /// <summary>
        /// The schedule page reads its crew names from MauiProgram, so they are fetched first.
        /// </summary>
        private async void ShowScheduleButton_Clicked(object sender, EventArgs e)
        {
            var crews = await Classes.EquipmentClass.GetLocationNamesList();
            // Crews named A and B are stored as "A, B", replacing any earlier value on each tap;
            // this write must finish before the push.
            MauiProgram.allOperationalData["Crews"] = string.Join(", ", crews.Select(c => c.CrewName));
            await Navigation.PushAsync(new ForemanShowSchedulePage());
        }

        private async void ReportIncidentButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ReportIncidentPage());
        }
        private async void ChemUsageButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SelectChemTypePage());
        }

        private async void SummerTimeMaintenanceButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SummerTimeMaintenancePage());
        }

        private async void NameCheckButton_Clicked(object sender, EventArgs e)
        {
            // Hands the address to the device's default handler instead of pushing a page.
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://apps.hubportal.example/EscortNameCheck");
        }
    }
}
