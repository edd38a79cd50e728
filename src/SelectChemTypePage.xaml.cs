/*
 * Offers two buttons whose handlers each push a new ChemUsagePage, passing the string "Solid" or
 * "Liquid" to its constructor.
 */
namespace IxteNex;

public partial class SelectChemTypePage : ContentPage
{
    public SelectChemTypePage()
    {
        InitializeComponent();
    }

    void SolidButton_Clicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new ChemUsagePage("Solid"));
    }

    void LiquidButton_Clicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(new ChemUsagePage("Liquid"));
    }

}
