/*
 * Shows a maintenance checklist for one piece of equipment and saves each tick to the server as
 * the user makes it. The constructor fills the picker with equipment from
 * SummerTimeMaintenanceClass. Picking an item loads that barcode's checklist into the boxes while
 * bindingInProgress is set. Each later tick on a box is sent as its own update, and the result is
 * shown in an alert.
 */
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Storage;
using System;
using System.Text.Json;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;

namespace IxteNex;

public partial class SummerTimeMaintenancePage : ContentPage
{
    /// <summary>
    /// Shared by BindCheckBoxes and the checkbox handler. Setting IsChecked from code raises
    /// CheckedChanged just as a user tap does.
    /// </summary>
    bool bindingInProgress = false;

    public SummerTimeMaintenancePage()
	{
		InitializeComponent();
        // SetupBarcodePicker is async void, so the constructor returns before the equipment list
        // arrives and the page shows only the placeholder until then.
        SetupBarcodePicker();
    }

    async void SetupBarcodePicker()
    {
        // The placeholder stays at index 0. Both handlers treat index 0 as "nothing picked".
        BarcodePicker.Items.Add("Select Equipment Here");
        var summertimeMaintenanceEquipment = await Classes.SummerTimeMaintenanceClass.GetSummertimeMaintenanceEquipment();
        foreach (var maintenanceEquipment in summertimeMaintenanceEquipment)
        {
            // Item text is "barcode: make/model crew". The handlers recover the barcode with
            // Split(':')[0], for example "A12: Ford F150 North" gives "A12", so this works only
            // while a barcode contains no colon.
            BarcodePicker.Items.Add(maintenanceEquipment.Barcode + ": " + maintenanceEquipment.MakeModel + " " + maintenanceEquipment.Crew);
        }
        // Selecting the placeholder may raise SelectedIndexChanged, which returns early for index
        // 0.
        BarcodePicker.SelectedIndex = 0;

    }

    private async void BarcodePicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (BarcodePicker.SelectedIndex != 0) //not the default select an item message
        {
            string barcode = BarcodePicker.SelectedItem.ToString().Split(':')[0];
            // The checklist is fetched again on every pick, so switching equipment always shows
            // the server's current state.
            var summerTimeMaintenanceClass = await Classes.SummerTimeMaintenanceClass.GetSummertimeMaintenanceCheckList(barcode);
            var result = await BindCheckBoxes(summerTimeMaintenanceClass);
        }
    }

    /// <summary>
    /// Copies each flag onto the CheckBox of the same name. The flag is held for all 25
    /// assignments, because any of them can raise CheckedChanged.
    /// </summary>
    async Task<string> BindCheckBoxes(Classes.SummerTimeMaintenanceClass summerTimeMaintenanceClass)
    {
        bindingInProgress = true;
        GarbageRemoval.IsChecked = summerTimeMaintenanceClass.GarbageRemoval;
        ExteriorWashed.IsChecked = summerTimeMaintenanceClass.ExteriorWashed;
        InteriorWashed.IsChecked = summerTimeMaintenanceClass.InteriorWashed;
        WorkingHeat.IsChecked = summerTimeMaintenanceClass.WorkingHeat;
        BrakePedal.IsChecked = summerTimeMaintenanceClass.BrakePedal;
        Radio.IsChecked = summerTimeMaintenanceClass.Radio;
        RadioWiring.IsChecked = summerTimeMaintenanceClass.RadioWiring;
        Beacon.IsChecked = summerTimeMaintenanceClass.Beacon;
        FuelFilter.IsChecked = summerTimeMaintenanceClass.FuelFilter;
        HeadLights.IsChecked = summerTimeMaintenanceClass.HeadLights;
        TailLights.IsChecked = summerTimeMaintenanceClass.TailLights;
        Oil.IsChecked = summerTimeMaintenanceClass.Oil;
        Antifreeze.IsChecked = summerTimeMaintenanceClass.Antifreeze;
        Transmission.IsChecked = summerTimeMaintenanceClass.Transmission;
        Hydraulic.IsChecked = summerTimeMaintenanceClass.Hydraulic;
        VehiclePass.IsChecked = summerTimeMaintenanceClass.VehiclePass;
        JBAATDimensions.IsChecked = summerTimeMaintenanceClass.JBAATDimensions;
        JBAATFuelOil.IsChecked = summerTimeMaintenanceClass.JBAATFuelOil;
        JBAATTire.IsChecked = summerTimeMaintenanceClass.JBAATTire;
        CrackedGlass.IsChecked = summerTimeMaintenanceClass.CrackedGlass;
        MissingBarcode.IsChecked = summerTimeMaintenanceClass.MissingBarcode;
        MissingLogo.IsChecked = summerTimeMaintenanceClass.MissingLogo;
        CarBlinkers.IsChecked = summerTimeMaintenanceClass.CarBlinkers;
        Fuel.IsChecked = summerTimeMaintenanceClass.Fuel;
        BroomBristles.IsChecked = summerTimeMaintenanceClass.BroomBristles;

        bindingInProgress = false;
        return "Ok";
    }

    /// <summary>
    /// Handles every checklist box. The box's StyleId is sent as the field name, so each CheckBox's
    /// StyleId must match a server-side field. Ticks raised while bindingInProgress is set come
    /// from loading, not the user, and are not saved; nor are ticks while no equipment is picked.
    /// </summary>
    private async void MaintenanceCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if(!bindingInProgress && BarcodePicker.SelectedIndex > 0)
        {
            string barcode = BarcodePicker.SelectedItem.ToString().Split(':')[0];
            bool isChecked = e.Value;
            string styleId = ((CheckBox)sender).StyleId;
            // Sends the operator, barcode, StyleId and new value as one update. A returned "Ok"
            // means success, and any other string is treated as an error message.
            string updateResult = await Classes.SummerTimeMaintenanceClass.UpdateSummertimeMaintenanceEquipmentValue(App.OperatorUnique, barcode, styleId, isChecked);
            if(updateResult == "Ok")
            {
                if(isChecked)
                {
                    await DisplayAlert("Completed", "This task has been marked as completed, thank you!", "Ok");
                }
                else
                {
                    await DisplayAlert("Ok", "This task has been marked as not completed", "Ok");
                }
            }
            else
            {
                // After the server's message is shown, the page is popped, so the user leaves the
                // checklist.
                await DisplayAlert("Error", updateResult, "Ok");
                await Navigation.PopAsync();
            }
        }
    }
}
