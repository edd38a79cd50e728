/*
 * Sends the birthdate picked on this page to the server as a POST whose values all travel in
 * headers, then shows an alert and returns to the root page only on success.
 */
using System;
using System.Net.Http;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace IxteNex;

public partial class EditBirthdatePage : ContentPage
{
	public EditBirthdatePage()
	{
		InitializeComponent();
	}

	async void UpdateBirthdateButtonClicked(System.Object sender, System.EventArgs e)
	{
		var request = new HttpRequestMessage();
		request.RequestUri = new Uri(Classes.Functions.URL);
		request.Method = HttpMethod.Post;
		request.Headers.Add("Type", "UpdateBirthdate");
		request.Headers.Add("Key", Classes.Functions.Key);
		request.Headers.Add("Phone", App.UserPhone);
		// ToShortDateString uses the device's current culture, so the same date may be sent as
		// different text on different devices.
		request.Headers.Add("Birthdate", BirthdatePicker.Date.Value.ToShortDateString());

		HttpClient client = new HttpClient();
		HttpResponseMessage response = await Classes.Functions.Send(client, request);

		// On any non-success status the user stays on this page and can retry.
		if (response.IsSuccessStatusCode == true)
		{
			await DisplayAlert("Success!", "Your information has been updated.", "Ok");
			await this.Navigation.PopToRootAsync();
		}
		else
		{
			await DisplayAlert("Error", "Server Error. Update not sent, please check connection and try again", "OK");
		}
	}

}
