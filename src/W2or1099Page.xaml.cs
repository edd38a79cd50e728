/*
 * Code-behind for a MAUI page with two actions: one awaits a W-4 link from OperatorClass.GetW4Link
 * and opens it with the launcher, the other opens the phone dialer with a fixed number.
 */
using System.Net.Http.Headers;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls.Xaml;
using IxteNex.Classes;


namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class W2or1099Page : ContentPage
{

	public W2or1099Page()
	{
		InitializeComponent();
	}
    
	async void FillW4Button_Clicked(System.Object sender, System.EventArgs e)
    {
        var w4Link = await OperatorClass.GetW4Link();
        await Launcher.OpenAsync(w4Link);
    }

    async void CallButton_Clicked(System.Object sender, System.EventArgs e)
	{
        // On devices without a dialer, the tap does nothing and shows no message.
        if (PhoneDialer.Default.IsSupported)
        {
            PhoneDialer.Default.Open("+15555550100");
        }
    }
}
