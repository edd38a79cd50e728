using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.VisualBasic;

namespace IxteNex;

public partial class AuditPage : ContentPage
{
	public AuditPage()
	{
		InitializeComponent();

    }

    /// <summary>
    /// Runs when the submit button is clicked; as an async void event handler, it awaits the alert
    /// without blocking the UI thread.
    /// </summary>
    private async void Submit_Clicked(object sender, EventArgs e)
    {
        // Text made only of spaces passes this check, because only null and the empty string are
        // rejected.
        if (VehicleNumberEntry.Text == "" || VehicleNumberEntry.Text == null)
        {
            await DisplayAlert("Error", "Please enter your vehicle barcode number", "Ok");
        }
        else
        {
            string VehicleNumber = VehicleNumberEntry.Text;

            SubmitButton.IsEnabled = false;
            SubmitButton.IsEnabled = true;
        }
    }
}
