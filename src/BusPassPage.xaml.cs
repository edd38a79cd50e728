/*
 * Shows a bus pass for an operator who is clocked in. The constructor starts the async setup,
 * which fetches equipment and pass details as "~"-separated strings, then shows the layout and
 * applies the colours. Clocked-out users get an alert and the page is popped.
 */
using IxteNex.Classes;

namespace IxteNex;

public partial class BusPassPage : ContentPage
{
	public BusPassPage()
	{
		InitializeComponent();
		SetupPage();
	}
	private async void SetupPage()
	{
		if (await OperatorClass.IsOperatorClockedIn())
		{
			// Index 0 is the equipment text and index 1 is the operator name. For example,
			// "Unit12~Operator" fills the two labels.
			string[] equipmentInfo = (await OperatorClass.GetClockedInEquipmentInfo()).Split("~");
			string[] passInfo = (await OperatorClass.GetBusPassInfo()).Split("~");
			MainStackLayout.IsVisible = true;
			EquipmentLabel.Text = equipmentInfo[0];
			OperatorNameLabel.Text = equipmentInfo[1];

			// passInfo[0] is the page background and passInfo[1] is the label text colour. Both
			// are colour strings parsed by Color.FromArgb.
			Color bgColour = Color.FromArgb(passInfo[0]);
			Color txtColour = Color.FromArgb(passInfo[1]);

			this.BackgroundColor = bgColour;
			OperatorNameLabel.TextColor = txtColour;
			EquipmentLabel.TextColor = txtColour;
		}
		else
		{
            await DisplayAlert("Clocked Out", "You are currently clocked out. Please clock in before using bus pass.", "Ok");
			// Awaiting the alert first means the page closes only after the user dismisses it.
			await Navigation.PopAsync();
        }
	}
}
