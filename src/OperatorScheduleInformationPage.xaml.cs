/*
 * Code-behind for a page whose constructor only loads its XAML layout.
 */
namespace IxteNex;

public partial class OperatorScheduleInformationPage : ContentPage
{
	
	public OperatorScheduleInformationPage()
	{
		InitializeComponent();
        

    }

    

    
}
