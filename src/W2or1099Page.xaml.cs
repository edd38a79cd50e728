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
        await Navigation.PushAsync(new W2Page());
    }

    async void CallButton_Clicked(System.Object sender, System.EventArgs e)
	{
        await Navigation.PushAsync(new Page1099());
    }
}
