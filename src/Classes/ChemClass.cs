/*
 * Holds one chemical pay-rate row and wraps the two chemical requests to the server. Each request
 * puts the action in the Type header and its parameters in other headers. GetChemTypes reads the
 * reply as a JSON list of rows, except that a reply starting with "Fail" is handed back as a
 * single-row list. AddChemEntry returns the server's reply text unchanged.
 */
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Newtonsoft.Json;
using System.Net.Http;

namespace IxteNex.Classes
{
    public class ChemClass
    {
        /// <summary>
        /// These properties are filled by JsonConvert, which matches them to the JSON property
        /// names.
        /// </summary>
        public string ChemPayRatePK { get; set; }
        public string MatterType { get; set; }
        public string ChemType { get; set; }
        public string AreaApplied { get; set; }
        public string AmountUsed { get; set; }
        public string PayRateAmount { get; set; }
        /// <summary>
        /// How the reply is handled, by example. The reply "Fail~no rates" splits to "Fail" and "no
        /// rates", so the method returns one ChemClass whose ChemType is the whole text "Fail~no
        /// rates", for the caller to show. Any other reply goes to the JSON parser.
        /// </summary>
        public static async Task<List<ChemClass>> GetChemTypes(string operatorID, string matterType, string crew)
        {
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetChemTypes");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);
            request.Headers.Add("matterType", matterType);
            request.Headers.Add("crew", crew);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = await (response.Content).ReadAsStringAsync();
            try
            {
                var resultArr = data.Split("~");
                if (resultArr[0] == "Fail")
                {
                    List<ChemClass> ChemList = new List<ChemClass>();
                    ChemClass chem = new();
                    chem.ChemType = data;
                    ChemList.Add(chem);
                    return ChemList;
                }
            }
            catch { }
            // A reply that is neither a "Fail" text nor valid JSON makes this call throw, and
            // nothing here catches it. A JSON null reply returns null.
            List<ChemClass> chemTypes = JsonConvert.DeserializeObject<List<ChemClass>>(data);
            return chemTypes;

        }
        /// <summary>
        /// The parameters arrive in a different order from the headers they fill, so match each by
        /// name when calling. The request is a POST with an empty body.
        /// </summary>
        public static async Task<string> AddChemEntry(string amountUsed, string crew, string areaApplied, string operatorID, string chemPrice)
        {            
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "AddChemEntry");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);
            request.Headers.Add("amountUsed", amountUsed);
            request.Headers.Add("crew", crew);
            request.Headers.Add("areaApplied", areaApplied);
            request.Headers.Add("chemPrice", chemPrice);
            HttpResponseMessage response = await httpClient.SendAsync(request);            
            var data = await (response.Content).ReadAsStringAsync();
            return data;
        }
    }
}
