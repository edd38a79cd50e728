/*
 * Each button fetches a "number~name" string from OperatorClass and dials it with "+1" prepended.
 * The control and foreman lookups use App.OperatorUnique, and the other three use a fixed
 * directory key. Only the control button shows the number in an alert before dialing.
 */
using IxteNex.Classes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel.Communication;

namespace IxteNex;


public partial class CallPage : ContentPage
{
	public CallPage()
	{
		InitializeComponent();
	}
    private async void CallControlButtonClicked(object sender, EventArgs e)
    {

		string ccData = await OperatorClass.GetCCInfo(App.OperatorUnique);
		string resNumber = ccData.Split('~')[0];
		string resName = ccData.Split('~')[1];
		// This splits a ten-digit string at 3 and 6, so "5551234567" becomes "(555) 123-4567".
		string formattedNumber = "(" + resNumber.Substring(0, 3) + ") " + resNumber.Substring(3, 3) + "-" + resNumber.Substring(6, 4);

		await DisplayAlert(resName, "The phone number is: " + formattedNumber, "Ok");

        // The alert is awaited, so dialing waits for dismissal. Devices without a dialer still see
        // the number.
        if (PhoneDialer.Default.IsSupported)
            PhoneDialer.Default.Open("+1" + resNumber);
	
    }
	private async void CallForemanButtonClicked(object sender, EventArgs e)
	{
		// Checking support first skips the lookup entirely on devices that cannot dial.
		if(PhoneDialer.Default.IsSupported)
		{
			string phoneData = await OperatorClass.GetForemanInfo(App.OperatorUnique);
			string foremanNumber = phoneData.Split('~')[0].Trim();
			string foremanName = phoneData.Split('~')[1];
			// Because of Trim, a whitespace-only number counts as unassigned. The alert is not
			// awaited, so the handler returns straight away.
			if (foremanNumber == "")
			{
				_ = DisplayAlert("No Foreman Assigned", "Your equipment does not currently have a foreman assigned to it", "Ok");
				return;
			}
            PhoneDialer.Default.Open("+1" + foremanNumber);
        }
	}
	private async void CallSSButtonClicked(object sender, EventArgs e)
	{
		if(PhoneDialer.Default.IsSupported)
		{
			// "SwitchSuper" selects the directory entry.
			string phoneData = await OperatorClass.GetCallDirectory("SwitchSuper");
			string phoneNumber = phoneData.Split('~')[0];
			string phoneName = phoneData.Split('~')[1];
			PhoneDialer.Default.Open("+1" + phoneNumber);
		}
	}
	private async void CallBusCoordinatorButtonClicked(object sender, EventArgs e)
	{
		if(PhoneDialer.Default.IsSupported)
		{
			string phoneData = await OperatorClass.GetCallDirectory("Bus");
			string phoneNumber = phoneData.Split('~')[0];
			string phoneName = phoneData.Split('~')[1];
			PhoneDialer.Default.Open("+1" + phoneNumber);
		}
	}
	private async void CallMechanicButtonClicked(object sender, EventArgs e)
	{
		if(PhoneDialer.Default.IsSupported)
		{
			string phoneData = await OperatorClass.GetCallDirectory("Mechanic");
			string phoneNumber = phoneData.Split('~')[0];
			string phoneName = phoneData.Split('~')[1];
			PhoneDialer.Default.Open("+1" + phoneNumber);
		}
	}
}
