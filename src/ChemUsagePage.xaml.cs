/*
 * Lets an operator record a chemical usage entry for their current crew, in either solid or liquid
 * form, chosen when the page is built. The constructor shows one of two layouts and starts a fill
 * routine. That routine resolves the crew ID, adds a placeholder row, then loads chem names and
 * pay rates into a name-keyed dictionary and the matching picker. The add buttons validate the
 * form, look up the pay rate by the picked name and send the entry with the stored crew ID.
 * Service calls report their status as text before a '~', with a message after it.
 */
using IxteNex.Classes;


namespace IxteNex;

public partial class ChemUsagePage : ContentPage
{
    /// <summary>
    /// Keyed by chem name with the pay-rate amount as value; the price is found by the picked name.
    /// </summary>
    private Dictionary<string, string> solidChemNameAmountKey = new();
    /// <summary>
    /// Holds the pay rate of the last solid chem sent; it is set from the dictionary just before
    /// each add call.
    /// </summary>
    public string solidChemPriceAmount = "";

    /// <summary>
    /// Liquid counterpart of the solid name-to-pay-rate map, filled only by FillLiquidPicker.
    /// </summary>
    private Dictionary<string, string> liquidChemNameAmountKey = new();
    public string liquidChemPriceAmount = "";

    /// <summary>
    /// Holds the whole crew lookup result once it is not a failure; both add handlers send it with
    /// each entry.
    /// </summary>
    public string crewID = "";

    public ChemUsagePage(string chemType)
    {
        InitializeComponent();

        // Any value other than "Solid" or "Liquid" leaves both layouts as the XAML defines them
        // and fills no picker.
        if (chemType == "Solid")
        {
            SolidStackLayout.IsVisible = true;
            LiquidStackLayout.IsVisible = false;
            // The fill is not awaited, so it keeps running after the constructor returns, and the
            // picker gains its rows only once the service calls finish.
            FillSolidPicker();
        }
        else if (chemType == "Liquid")
        {
            LiquidStackLayout.IsVisible = true;
            SolidStackLayout.IsVisible = false;
            FillLiquidPicker();
        }
    }
    private async void FillLiquidPicker()
    {
        string crewIdResult = await OperatorClass.GetCurrentCrewID(App.OperatorUnique);
        // A result whose text before the first '~' is "Fail" carries the message after it; any
        // other result is kept whole as the crew ID.
        if (crewIdResult.Split('~')[0] == "Fail")
        {
            await DisplayAlert("Error!", crewIdResult.Split('~')[1], "Ok");
            await Navigation.PopToRootAsync();
            return;
        }
        else
        {
            crewID = crewIdResult;
        }

        // The placeholder goes in before the fetch, so it always sits at index 0, which the add
        // handler treats as no choice made.
        LiquidChemTypePicker.Items.Add("Select a Liquid Chem");
        List<ChemClass> chemTypes = await ChemClass.GetChemTypes(App.OperatorUnique, "Liquid", crewID);
        if (chemTypes.Count > 0)
        {
            // The service reports a failure through the first item's ChemType in the same
            // "Fail~message" form, not through an empty list.
            if (chemTypes[0].ChemType.Split('~')[0] == "Fail")
            {
                await DisplayAlert("Error!", chemTypes[0].ChemType.Split('~')[1], "Ok");
                await Navigation.PopToRootAsync();
            }
            else
            {
                foreach (ChemClass chemClassItem in chemTypes)
                {
                    // Keyed by name, so chems that share a pay rate each keep their row.
                    liquidChemNameAmountKey.Add(chemClassItem.ChemType, chemClassItem.PayRateAmount);
                }

                // Picker rows follow dictionary key order after the placeholder, and the click
                // handler maps a row back to its price by name, not by index.
                foreach (string chemType in liquidChemNameAmountKey.Keys)
                {
                    LiquidChemTypePicker.Items.Add(chemType);
                }
                LiquidChemTypePicker.SelectedIndex = 0;
            }
        }
        else
        {
            await DisplayAlert("No Liquid Chemicals Found!", "No liquid chemicals were found for the location you are clocked in at.", "Ok");
            // An empty list goes back only one page, while a failure returns to the root page.
            await Navigation.PopAsync();
        }
    }
    /// <summary>
    /// Mirrors FillLiquidPicker, using the solid picker, dictionary and alerts.
    /// </summary>
    private async void FillSolidPicker()
    {
        string crewIdResult = await OperatorClass.GetCurrentCrewID(App.OperatorUnique);
        if (crewIdResult.Split('~')[0] == "Fail")
        {
            await DisplayAlert("Error!", crewIdResult.Split('~')[1], "Ok");
            await Navigation.PopToRootAsync();
            return;
        }
        else
        {
            crewID = crewIdResult;
        }

        SolidChemTypePicker.Items.Add("Select a Solid Chem");
        List<ChemClass> chemTypes = await ChemClass.GetChemTypes(App.OperatorUnique, "Solid", crewID);
        if (chemTypes.Count > 0)
        {
            if (chemTypes[0].ChemType.Split('~')[0] == "Fail")
            {
                await DisplayAlert("Error!", chemTypes[0].ChemType.Split('~')[1], "Ok");
                await Navigation.PopToRootAsync();
            }
            else
            {
                foreach (ChemClass chemClassItem in chemTypes)
                {
                    // Dictionary.Add throws ArgumentException if the service returns the same chem
                    // name twice.
                    solidChemNameAmountKey.Add(chemClassItem.ChemType, chemClassItem.PayRateAmount);
                }

                foreach (string chemType in solidChemNameAmountKey.Keys)
                {
                    SolidChemTypePicker.Items.Add(chemType);
                }
                SolidChemTypePicker.SelectedIndex = 0;
            }
        }
        else
        {
            await DisplayAlert("No Solid Chemicals Found!", "No solid chemicals were found for the location you are clocked in at.", "Ok");
            await Navigation.PopAsync();
        }
    }
    private async void SolidAddChemButton_Clicked(object sender, EventArgs e)
    {
        // The confirmation comes before validation, so a form with gaps is reported only after the
        // user taps Ok.
        if (await DisplayAlert("Add Chem", "Are you sure you want to add this chemical entry?", "Ok", "Cancel"))
        {
            if (SolidChemAmountEntry.Text == "" || SolidChemAmountEntry.Text == null)
            {
                await DisplayAlert("Error!", "Enter an Amount!", "Ok");
            }
            else if (SolidAreaAppliedEntry.Text == "" || SolidAreaAppliedEntry.Text == null)
            {
                await DisplayAlert("Error!", "Enter Applied Area!", "Ok");
            }
            else if (SolidChemTypePicker.SelectedIndex != 0)
            {
                string selectedItem = SolidChemTypePicker.Items[SolidChemTypePicker.SelectedIndex];
                solidChemPriceAmount = solidChemNameAmountKey[selectedItem];
                // The solid amount goes to the service as typed, with no numeric check on this
                // page.
                string addChemResult = await ChemClass.AddChemEntry(SolidChemAmountEntry.Text, crewID, SolidAreaAppliedEntry.Text, App.OperatorUnique, solidChemPriceAmount);
                // AddChemEntry answers "Ok~message" on success, and the page then returns to the
                // root; on any other status it stays open so the user can correct and retry.
                if (addChemResult.Split('~')[0] == "Ok")
                {
                    await DisplayAlert("Success!", addChemResult.Split('~')[1], "Ok");
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    await DisplayAlert("Failed!", addChemResult.Split('~')[1], "Ok");
                }
            }
            else
            {
                await DisplayAlert("Error!", "Select a chemical type from the dropdown list.", "Ok");
            }
        }
    }
    private async void LiquidAddChemButton_Clicked(object sender, EventArgs e)
    {
        if (await DisplayAlert("Add Chem", "Are you sure you want to add this chemical entry?", "Ok", "Cancel"))
        {
            if (LiquidChemAmountStartEntry.Text == "" || LiquidChemAmountStartEntry.Text == null)
            {
                await DisplayAlert("Error!", "Enter a Start Amount!", "Ok");
            }
            else if (LiquidChemAmountEndEntry.Text == "" || LiquidChemAmountEndEntry.Text == null)
            {
                await DisplayAlert("Error!", "Enter an End Amount!", "Ok");
            }
            else if (LiquidAreaAppliedEntry.Text == "" || LiquidAreaAppliedEntry.Text == null)
            {
                await DisplayAlert("Error!", "Enter Applied Area!", "Ok");
            }
            else if (!double.TryParse(LiquidChemAmountStartEntry.Text, out _) || !double.TryParse(LiquidChemAmountEndEntry.Text, out _))
            {
                await DisplayAlert("Error!", "Enter the amounts as numbers!", "Ok");
            }
            else if (LiquidChemTypePicker.SelectedIndex != 0)
            {
                string selectedItem = LiquidChemTypePicker.Items[LiquidChemTypePicker.SelectedIndex];
                liquidChemPriceAmount = liquidChemNameAmountKey[selectedItem];
                // Usage is the end reading minus the start reading: start 12.5 and end 20 give
                // 7.5, while start 12 and end 10 give -2 and are rejected below; equal readings
                // give 0, which is allowed.
                double totalAmount = Convert.ToDouble(LiquidChemAmountEndEntry.Text) - Convert.ToDouble(LiquidChemAmountStartEntry.Text);
                if (totalAmount < 0)
                {
                    await DisplayAlert("Error", "Start amount cannot be greater than end amount!", "Ok");
                }
                else
                {
                    // Only the computed difference is sent, formatted by ToString with the current
                    // culture, not the two readings.
                    string addChemResult = await ChemClass.AddChemEntry(totalAmount.ToString(), crewID, LiquidAreaAppliedEntry.Text, App.OperatorUnique, liquidChemPriceAmount);
                    if (addChemResult.Split('~')[0] == "Ok")
                    {
                        await DisplayAlert("Success!", addChemResult.Split('~')[1], "Ok");
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        await DisplayAlert("Failed!", addChemResult.Split('~')[1], "Ok");
                    }
                }
            }
            else
            {
                await DisplayAlert("Error!", "Select a chemical type from the dropdown list.", "Ok");
            }
        }
    }
}
