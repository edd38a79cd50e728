/*
 * Describes a piece of equipment with its summer maintenance checklist and the calls that load and
 * update it. GetSummertimeMaintenanceEquipment fetches every item as a list, and
 * GetSummertimeMaintenanceCheckList fetches the item for one barcode.
 * UpdateSummertimeMaintenanceEquipmentValue changes one checklist field at a time, naming the
 * field by text. All three send the Type and Key headers to Functions.URL and hand back the reply
 * without checking the status.
 */
using Newtonsoft.Json;

namespace IxteNex.Classes
{
    /// <summary>
    /// Beyond MakeModel, Barcode and Crew, the class has 26 boolean checklist flags. Any flag
    /// absent from the JSON reply stays false after deserialization.
    /// </summary>
    public class SummerTimeMaintenanceClass
    {
        public string MakeModel { get; set; }
        public string Barcode { get; set; }
        public string Crew { get; set; }
        public bool GarbageRemoval { get; set; }
        public bool ExteriorWashed { get; set; }
        public bool InteriorWashed { get; set; }
        public bool WorkingHeat { get; set; }
        public bool BrakePedal { get; set; }
        public bool Radio { get; set; }
        public bool RadioWiring { get; set; }
        public bool Beacon { get; set; }
        public bool FuelFilter { get; set; }
        public bool HeadLights { get; set; }
        public bool TailLights { get; set; }
        public bool Oil { get; set; }
        public bool Antifreeze { get; set; }
        public bool Transmission { get; set; }
        public bool Hydraulic { get; set; }
        public bool VehiclePass { get; set; }
        public bool JBAATDimensions { get; set; }
        public bool JBAATFuelOil { get; set; }
        public bool JBAATTire { get; set; }
        public bool CrackedGlass { get; set; }
        public bool MissingBarcode { get; set; }
        public bool MissingLogo { get; set; }
        public bool CarBlinkers { get; set; }
        public bool Fuel { get; set; }
        public bool BroomBristles { get; set; }
        public bool GeneralFunctionTest { get; set; }


        /// <summary>
        /// A GET that takes no inputs besides Key and returns every item the server lists.
        /// </summary>
        public static async Task<List<SummerTimeMaintenanceClass>> GetSummertimeMaintenanceEquipment()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetSummertimeMaintenanceEquipment");
            request.Headers.Add("Key", Functions.Key);

            

            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            var data = JsonConvert.DeserializeObject<List<SummerTimeMaintenanceClass>>(responseString);
            return data;
        }
        /// <summary>
        /// columnName is passed through exactly as given, so the caller decides which field name
        /// the server receives. value is sent as "True" or "False", and the raw reply text is
        /// returned.
        /// </summary>
        public static async Task<string> UpdateSummertimeMaintenanceEquipmentValue(string operatorID, string barcode, string columnName, bool value)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "UpdateSummertimeMaintenanceEquipmentValue");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);
            request.Headers.Add("barcode", barcode);
            request.Headers.Add("columnName", columnName);
            request.Headers.Add("value", value.ToString());


            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return responseString;
        }
        /// <summary>
        /// The reply must be a single JSON object rather than an array for this deserialization to
        /// succeed.
        /// </summary>
        public static async Task<SummerTimeMaintenanceClass> GetSummertimeMaintenanceCheckList(string barcode)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetSummertimeMaintenanceCheckList");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("barcode", barcode);
            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            var data = JsonConvert.DeserializeObject<SummerTimeMaintenanceClass>(responseString);
            return data;
        }
    }
}
