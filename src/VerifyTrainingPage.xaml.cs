/*
 * Compiled XAML page whose constructor only loads its markup.
 */
namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VerifyTrainingPage : ContentPage
{
    public VerifyTrainingPage()
    {
        InitializeComponent();
    }
}
