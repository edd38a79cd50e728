/*
 * Content page that loads its XAML-defined layout on construction.
 */
namespace IxteNex;

public partial class SubmitSchedulePage : ContentPage
{
	public SubmitSchedulePage()
	{
		InitializeComponent();
	}

    void ScheduleButtonClicked(object sender, EventArgs e)
    {

    }
}
