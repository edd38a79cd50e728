/*
 * Compiled XAML page that builds its markup, then runs AssetCheck.
 */
namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VehicleAccessPage : ContentPage
{
    public VehicleAccessPage()
    {
        InitializeComponent();
        // Runs after InitializeComponent, so named controls already exist.
        AssetCheck();
    }
}
