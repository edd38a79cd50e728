/*
 * Keeps the user on this page until the end button pops back to the navigation root, and opens the
 * phone dialer or email composer when the device supports them.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;

namespace IxteNex;

public partial class RegProcessPage : ContentPage
{
    public RegProcessPage()
    {
        InitializeComponent();
        this.SetValue(NavigationPage.HasBackButtonProperty, false);
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true swallows the hardware back press.
        return true;
    }

    void EndButton_Clicked(object sender, EventArgs e)
    {
        // Restores the back button hidden in the constructor before leaving; the pop is not
        // awaited.
        NavigationPage.SetHasBackButton(this, true);
        Navigation.PopToRootAsync();
    }

    void CallButton_Clicked(object sender, EventArgs e)
    {
        var number = "5550123456";
        // Without dialer support the tap does nothing.
        if (PhoneDialer.Default.IsSupported)
        {
            PhoneDialer.Default.Open("+1" + number);
        }

    }

    void EmailButton_Clicked(object sender, EventArgs e)
    {
        var message = new EmailMessage
        {
            Subject = "New CALLELOR Operator",
            Body = "",
            To = { "coordinator@northfieldpaving.example" }
        };

        if (Email.Default.IsComposeSupported)
        {
            // Not awaited, so compose failures go unobserved here.
            Email.Default.ComposeAsync(message);
        }

    }
}
