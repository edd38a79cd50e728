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
    
	/// <summary>
	/// The link comes from OperatorClass at tap time rather than being fixed here, so each tap
	/// fetches it again before opening it in the system browser.
	/// </summary>
	async void FillW4Button_Clicked(System.Object sender, System.EventArgs e)
    {
        var w4Link = await OperatorClass.GetW4Link();
        await Launcher.OpenAsync(w4Link);
    }
}
