/*
 * Shows one tappable image and one label per equipment class, where each label gives the ratio of
 * two counts fetched for that class. Each tap opens an OperatorScheduling page for that class. The
 * constructor loads the XAML and then starts Setup without waiting for it. Setup first fetches the
 * enrollment value into isEnrollmentOpen and then, unless the display type is "simple", fills the
 * images and labels. Every tap handler reads isEnrollmentOpen, ignores the tap while it is still
 * empty, and otherwise passes it on along with a one-letter class code.
 */
using IxteNex.Classes;
using Microsoft.Maui.Controls;
using System;

namespace IxteNex
{
	public partial class OperatorSchedulingPage2 : ContentPage
	{
		/// <summary>
		/// Class codes sent to GetEquipmentAvailabilityClassification; the tap handlers repeat the
		/// same letters as literals, so a code changed here must also be changed in the matching
		/// handler.
		/// </summary>
		private const string broomClassification = "B";
		private const string highSpeedPlowsClassification = "H";
		private const string snowBlowerClassification = "S";
		private const string multiFunctionClassification = "M";
		private const string loaderWithBoxPlowClassification = "P";
		private const string foremanClassification = "F";
		private const string loadingLoaderClassification = "L";
		private const string dozerClassification = "R";
		private const string deicerClassification = "I";
		private const string largeBoxPlowClassification = "X";
		private const string trucksClassification = "T";
		private const string deltaClassification = "D";

		/// <summary>
		/// Empty means the value from IsEnrollmentOpen has not arrived yet, or came back empty;
		/// every tap handler returns without navigating while it is empty.
		/// </summary>
		private string isEnrollmentOpen = "";
        public OperatorSchedulingPage2(String displayType)
		{
			// Any exception from loading the XAML is swallowed, so construction continues and
			// Setup still runs.
			try
			{
				InitializeComponent();
				
			}
			catch
			{
			}

            // Setup is async void, so the constructor returns before the enrollment value arrives;
            // taps made in that gap are dropped by the empty check in each handler.
            Setup(displayType);
		}
		private async void Setup(String displayType)
		{
            // Awaited before the display setup, so images and labels are filled only after the
            // enrollment value is stored.
            isEnrollmentOpen = await EquipmentClass.IsEnrollmentOpen();
            
            // The comparison is exact and case-sensitive: only "simple" skips the images and
            // labels, and any other value, including null, fills them.
            if(displayType!="simple")
			{
                SetupImages();
                // Neither call is awaited; SetupImages contains no await and finishes at once,
                // while SetupTypeLabels returns at its first fetch and completes later.
                SetupTypeLabels();
            }
        }

        /// <summary>
        /// Each string converts implicitly to an ImageSource, and a name that is not an absolute
        /// URI is loaded as a bundled file; any exception leaves the remaining images unset.
        /// </summary>
        private async void SetupImages()
        {
            try
            {
                broomImage.Source = "broommin.jpg";
                anglebladeImage.Source = "angleblademin.jpg";
                snowblowerImage.Source = "snowblowermin.jpg";
                multiImage.Source = "multimin.jpg";
                bigloaderImage.Source = "bigloadermin.jpg";
                foremanImage.Source = "foremanmin.jpg";
                loadingloaderImage.Source = "loadingloadermin.jpg";
                dozerImage.Source = "dozermin.jpg";
                deicetruckImage.Source = "deicetruckmin.jpg";
                smallloaderImage.Source = "smallloadermin.jpg";
                twocattrcuksImage.Source = "twocattrucks.jpg";
                deltaImage.Source = "deltamin.jpg";
            }
            catch
            {
            }
        }
        /// <summary>
        /// The twelve classes are fetched one after another, each awaited before the next, so the
        /// total wait is the sum of all fetches. All label assignments come after every fetch and
        /// parse, so one failure anywhere jumps to the empty catch and leaves all twelve labels as
        /// the XAML defines them.
        /// </summary>
        private async void SetupTypeLabels()
        {
            try
            {
                // The result is split on "~", with the first field taken as the total and the
                // second as the available count; a string with no "~" makes index 1 throw, which
                // ends the method in the catch.
                String broomAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(broomClassification);
               
                String broomTotal = broomAvailability.Split("~")[0];
                String broomAvailable = broomAvailability.Split("~")[1];



                Int32 broomtotalInt = Convert.ToInt32(broomTotal);
                Int32 broomavailableInt = Convert.ToInt32(broomAvailable);
                
                // For "10~4", this gives 4 / 10 = 0.4. Because the division is on doubles, a total
                // of "0" does not throw; it gives NaN or Infinity, and that value is formatted
                // into the label. Text that is not a number makes the Convert calls throw.
                Double broomPercentageAvailable = Convert.ToDouble(broomAvailable) / Convert.ToDouble(broomTotal);

                // The high-speed plow class is shown under the label text "Side Plows".
                String plowAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(highSpeedPlowsClassification);

                String plowTotal = plowAvailability.Split("~")[0];
                String plowAvailable = plowAvailability.Split("~")[1];

                double plowPercentageAvailable = Convert.ToDouble(plowAvailable) / Convert.ToDouble(plowTotal);

                String multiFunctionAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(multiFunctionClassification);

                String multiFunctionTotal = multiFunctionAvailability.Split("~")[0];
                String multiFunctionAvailable = multiFunctionAvailability.Split("~")[1];

                Double multiFunctionPercentageAvailable = Convert.ToDouble(multiFunctionAvailable) / Convert.ToDouble(multiFunctionTotal);
                
                String LoaderBoxPlowAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(loaderWithBoxPlowClassification);

                String LoaderBoxPlowTotal = LoaderBoxPlowAvailability.Split("~")[0];
                String LoaderBoxPlowAvailable = LoaderBoxPlowAvailability.Split("~")[1];

                Double LoaderBoxPlowPercentageAvailable = Convert.ToDouble(LoaderBoxPlowAvailable) / Convert.ToDouble(LoaderBoxPlowTotal);
                
                String LargeBoxPlowAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(largeBoxPlowClassification);

                String LargeBoxPlowTotal = LargeBoxPlowAvailability.Split("~")[0];
                String LargeBoxPlowAvailable = LargeBoxPlowAvailability.Split("~")[1];

                Double LargeBoxPlowPercentageAvailable = Convert.ToDouble(LargeBoxPlowAvailable) / Convert.ToDouble(LargeBoxPlowTotal);
                
                String truckAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(trucksClassification);

                String truckTotal = truckAvailability.Split("~")[0];
                String truckAvailable = truckAvailability.Split("~")[1];

                double truckPercentageAvailable = Convert.ToDouble(truckAvailable) / Convert.ToDouble(truckTotal);

                String deicerAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(deicerClassification);

                String deicerTotal = deicerAvailability.Split("~")[0];
                String deicerAvailable = deicerAvailability.Split("~")[1];

                Double deicerPercentageAvailable = Convert.ToDouble(deicerAvailable) / Convert.ToDouble(deicerTotal);

                String dozerAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(dozerClassification);

                String dozerTotal = dozerAvailability.Split("~")[0];
                String dozerAvailable = dozerAvailability.Split("~")[1];

                Double dozerPercentageAvailable = Convert.ToDouble(dozerAvailable) / Convert.ToDouble(dozerTotal);
                
                String loaderAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(loadingLoaderClassification);

                String loaderTotal = loaderAvailability.Split("~")[0];
                String loaderAvailable = loaderAvailability.Split("~")[1];

                Double loaderPercentageAvailable = Convert.ToDouble(loaderAvailable) / Convert.ToDouble(loaderTotal);

                String snowBlowerAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(snowBlowerClassification);

                String snowBlowerTotal = snowBlowerAvailability.Split("~")[0];
                String snowBlowerAvailable = snowBlowerAvailability.Split("~")[1];

                Double snowBlowerPercentageAvailable = Convert.ToDouble(snowBlowerAvailable) / Convert.ToDouble(snowBlowerTotal);

                String foremanAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(foremanClassification);

                String foremanTotal = foremanAvailability.Split("~")[0];
                String foremanAvailable = foremanAvailability.Split("~")[1];

                Double foremanPercentageAvailable = Convert.ToDouble(foremanAvailable) / Convert.ToDouble(foremanTotal);
                
                String deltaAvailability = await EquipmentClass.GetEquipmentAvailabilityClassification(deltaClassification);

                String deltaTotal = deltaAvailability.Split("~")[0];
                String deltaAvailable = deltaAvailability.Split("~")[1];

                Double deltaPercentageAvailable = Convert.ToDouble(deltaAvailable) / Convert.ToDouble(deltaTotal);

                // Awaited only for its side effect, and its result is discarded; if it throws, no
                // label is updated even though every availability value was already read.
                await EquipmentClass.GetUserEquipmentSchedule(App.OperatorUnique);

                // These prefixes are placed in front of each label's text; all are empty and
                // unchanged here, so each label begins with its class name.
                String broomLabelPrefix = "";
                String plowsLabelPrefix = "";
                String trucksLabelPrefix = "";
                String deicerLabelPrefix = "";
                String dozerLabelPrefix = "";
                String loadingloaderLabelPrefix = "";
                String snowblowerLabelPrefix = "";
                String foremanLabelPrefix = "";
                String multifunctionLabelPrefix = "";
                String loaderbpLabelPrefix = "";
                String LargeBoxPlowLabelPrefix = "";
                String deltaLabelPrefix = "";

					// "P0" multiplies by 100 and rounds to a whole percent, and removing spaces
					// turns a culture-formatted "40 %" into "40%", giving "Brooms 40% full" for
					// the example above.
					BroomLabel.Text = broomLabelPrefix + "Brooms " + broomPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                HighSpeedPlowLabel.Text = plowsLabelPrefix + "Side Plows " + plowPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                TruckLabel.Text = trucksLabelPrefix + "Trucks " + truckPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                DeicerLabel.Text = deicerLabelPrefix + "Deicer " + deicerPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                DozerLabel.Text = dozerLabelPrefix + "Dozer " + dozerPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                LoaderLabel.Text = loadingloaderLabelPrefix + "LoadingLoader " + loaderPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                SnowblowerLabel.Text = snowblowerLabelPrefix + "Snowblower " + snowBlowerPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                ForemanLabel.Text = foremanLabelPrefix + "Foreman " + foremanPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                MultiFunctionLabel.Text = multifunctionLabelPrefix + "Multifunction " + multiFunctionPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                LoaderWithBoxPlowLabel.Text = loaderbpLabelPrefix + "Loader B.Plow " + LoaderBoxPlowPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                LargeBoxPlowLabel.Text = LargeBoxPlowLabelPrefix + "Lg B.Plow " + LargeBoxPlowPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
                DeltaLabel.Text = deltaLabelPrefix + "Delta " + deltaPercentageAvailable.ToString("P0").Replace(" ", "") + " full";
            }
            catch
            {
            }
        }
        /// <summary>
        /// PushAsync is not awaited, so the handler returns at once; "B" matches
        /// broomClassification.
        /// </summary>
        private void BroomTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("B", isEnrollmentOpen) { Title = "Scheduling - Brooms" };
            Navigation.PushAsync(targetPage);


        }
        /// <summary>
        /// "H" matches highSpeedPlowsClassification; this handler follows the same pattern as the
        /// broom handler.
        /// </summary>
        private void HighSpeedPlowLabelTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("H", isEnrollmentOpen) { Title = "Scheduling - Plows" };
            Navigation.PushAsync(targetPage);
        }
        /// <summary>
        /// Unlike most handlers, this one awaits the navigation; "T" matches trucksClassification.
        /// </summary>
        private async void TruckTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("T", isEnrollmentOpen) { Title = "Scheduling - Trucks" };
            await Navigation.PushAsync(targetPage);

        }
        /// <summary>
        /// "I" matches deicerClassification.
        /// </summary>
        private void DeicerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("I", isEnrollmentOpen) { Title = "Scheduling - Deicer" };
            Navigation.PushAsync(targetPage);

        }

        /// <summary>
        /// "R" matches dozerClassification.
        /// </summary>
        private void DozerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("R", isEnrollmentOpen) { Title = "Scheduling - Dozer" };
            Navigation.PushAsync(targetPage);
        }

        /// <summary>
        /// "L" matches loadingLoaderClassification.
        /// </summary>
        private void LoaderTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("L", isEnrollmentOpen) { Title = "Scheduling - Loading Loaders" };
            Navigation.PushAsync(targetPage);
        }

        /// <summary>
        /// "S" matches snowBlowerClassification.
        /// </summary>
        private void SnowblowerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("S", isEnrollmentOpen) { Title = "Scheduling - Snow Blower" };
            Navigation.PushAsync(targetPage);
        }

        private async void ForemanTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            // The enrollment check runs before the dialog, so no confirmation is shown until the
            // value has arrived.
            if (isEnrollmentOpen == "")
                return;
            // DisplayAlert returns true only when "I Accept" is chosen; choosing Cancel leaves the
            // user on this page.
            Boolean accepted = await DisplayAlert("Please Accept", "By accepting a Foreman position, you have been trained and have all the nessacary understanding of the tasks associated with this position.", "I Accept", "Cancel");

            if (accepted == true)
            {
                // "F" matches foremanClassification, and the page is created only after
                // acceptance.
                Page targetPage = new OperatorScheduling("F", isEnrollmentOpen) { Title = "Scheduling - Foreman" };
                await Navigation.PushAsync(targetPage);
            }



        }
        /// <summary>
        /// "D" matches deltaClassification.
        /// </summary>
        private void DeltaTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("D", isEnrollmentOpen) { Title = "Scheduling - Delta" };
            Navigation.PushAsync(targetPage);
        }

        /// <summary>
        /// "M" matches multiFunctionClassification.
        /// </summary>
        private void MultiFunctionTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("M", isEnrollmentOpen) { Title = "Scheduling - Multi Function" };
            Navigation.PushAsync(targetPage);
        }

        /// <summary>
        /// "P" matches loaderWithBoxPlowClassification.
        /// </summary>
        private void LoaderWithBoxPlowTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("P", isEnrollmentOpen) { Title = "Scheduling - Loader w/Box Plow" };
            Navigation.PushAsync(targetPage);
        }

        /// <summary>
        /// "X" matches largeBoxPlowClassification.
        /// </summary>
        private void LargeBoxPlowTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isEnrollmentOpen == "")
                return;
            Page targetPage = new OperatorScheduling("X", isEnrollmentOpen) { Title = "Scheduling - Large Box Plow" };
            Navigation.PushAsync(targetPage);
        }
    }
}
