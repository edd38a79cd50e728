/*
 * Loads operator pay rates after the page is built, turns each row into display strings, and sets
 * the finished list as the page's binding context, so bindings show nothing until the await
 * completes.
 */
using IxteNex.Classes;

namespace IxteNex;

public partial class PayRatesPage : ContentPage
{
    public PayRatesPage()
	{
		InitializeComponent();
		SetupOperatorPayRatesNew();
    }


    async void SetupOperatorPayRatesNew()
    {
        List<PayRateClass> PayRatesList = new List<PayRateClass>();
        List<List<object>> payRates = await OperatorClass.GetAllPayRatesList();

        foreach (var row in payRates)
        {
            PayRateClass payRate = new PayRateClass();

            // Columns are read by position: level, hours, then base rate, which is shown as
            // currency with two decimals.
            payRate.OpLevel = row[0].ToString();
            payRate.Hours = row[1].ToString();
            payRate.BasePayRate = Convert.ToDecimal(row[2]).ToString("C2");
            PayRatesList.Add(payRate);
        }
        BindingContext = PayRatesList; 
    }
    private class PayRateClass
    {
        public string OpLevel { get; set; }
        public string Hours { get; set; }
        public string BasePayRate { get; set; }
    }
}
