/*
 * Code-behind for a MAUI page whose button awaits a W-4 link from OperatorClass.GetW4Link and
 * opens it with the system launcher.
 */
using System.Net.Http.Headers;
using Microsoft.Maui.Controls.Xaml;
using IxteNex.Classes;


namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class W2Page : ContentPage
{

	public W2Page()
	{
		InitializeComponent();
	}
    
	async void FillW4Button_Clicked(System.Object sender, System.EventArgs e)
    {
        var w4Link = await OperatorClass.GetW4Link();
        await Launcher.OpenAsync(w4Link);
    }
}
