/*
 * A page whose button click opens the device's phone dialer with a fixed number.
 */
using Microsoft.Maui.ApplicationModel.Communication;
namespace IxteNex
{
	public partial class Page1099 : ContentPage
	{
		public Page1099()
		{
			InitializeComponent();
		}
		private async void CallButton_Clicked(object sender, EventArgs e)
		{
			// Without dialer support the click does nothing.
			if (PhoneDialer.Default.IsSupported)
			{
				PhoneDialer.Default.Open("+15555550123");
			}
		}
	}
}
