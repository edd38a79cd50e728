/*
 * Describes a piece of equipment or a booked hour for it, and gathers the app's equipment
 * requests. Each static method builds a new request to Functions.URL, names the server action in
 * the Type header, and adds the Key header plus its own parameters as headers. It then returns the
 * reply text or parses it with Newtonsoft.Json into EquipmentClass rows, strings, crew rows or
 * bytes. Schedule writes send the hour as "MM/dd/yyyy hhtt" text. The methods share no state, so
 * they can be called in any order.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace IxteNex.Classes
{
    public class EquipmentClass
    {
        public string MakeModel { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// AvailableTime and AvailableTimeStr are both read from the JSON independently, and
        /// nothing here keeps them in step.
        /// </summary>
        public DateTime AvailableTime { get; set; }
        public string AvailableTimeStr { get; set; }
        public string UserID { get; set; }
        public string EquipmentType { get; set; }
        public string RowColor { get; set; }
        public string LocationName { get; set; }
        public string ClockInNotes { get; set; }
        public string OperatorName { get; set; }
        /// <summary>
        /// A JSON null reply yields null rather than an empty list, so a caller that iterates the
        /// result must check for it.
        /// </summary>
        public static async Task<List<EquipmentClass>> GetEquipmentListByLocation(string locationID)
        {   
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEquipmentListByLocation");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("locationID", locationID);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            
            // Text that is not JSON, such as a plain error message, makes DeserializeObject throw,
            // and nothing here catches it. The same holds for every parsing method below.
            var data = JsonConvert.DeserializeObject<List <EquipmentClass>>(await response.Content.ReadAsStringAsync());
            
            return data;
        }
        /// <summary>
        /// Sends the same equipType header as GetEquipmentAvailability, but parses the reply into
        /// rows instead of returning the raw text.
        /// </summary>
        public static async Task<List<EquipmentClass>> GetEquipmentListByType(string equipType)
        {            
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEquipmentListByType");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("equipType", equipType);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<EquipmentClass>>(await response.Content.ReadAsStringAsync());
            return data;
        }
        /// <summary>
        /// Same request shape as the type lookup, filtered by the classification header instead.
        /// </summary>
        public static async Task<List<EquipmentClass>> GetEquipmentListByClassification(string classification)
        {            
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEquipmentListByClassification");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("classification", classification);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<EquipmentClass>>(await response.Content.ReadAsStringAsync());
            return data;
        }
        /// <summary>
        /// Returns the schedule rows for the one barcode sent in the header.
        /// </summary>
        public static async Task<List<EquipmentClass>> GetEquipmentSchedule(string barcode)
        {
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEquipmentSchedule");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("barcode", barcode);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<EquipmentClass>>(await response.Content.ReadAsStringAsync());
            return data;
        }
        /// <summary>
        /// Sends no filter header, so the reply covers whatever the server returns for all
        /// equipment.
        /// </summary>
        public static async Task<List<EquipmentClass>> GetCompleteEquipmentSchedule()
        {                        
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetCompleteEquipmentSchedule");
            request.Headers.Add("Key", Functions.Key);            
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<EquipmentClass>>(await response.Content.ReadAsStringAsync());
            return data;
        }
        /// <summary>
        /// Filters by the userID header rather than by barcode.
        /// </summary>
        public static async Task<List<EquipmentClass>> GetUserEquipmentSchedule(string userID)
        {
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetUserEquipmentSchedule");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", userID);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<EquipmentClass>>(await response.Content.ReadAsStringAsync());
            return data;
        }
        /// <summary>
        /// The operator goes in the "ID" header, not "operatorID" as in LikeEquipment.
        /// </summary>
        public static async Task<string> SetEquipmentSchedule(string barcode, DateTime time, string operatorID)
        {            
            // Keeps only the date and the hour. A time of 14:30 gives the date followed by "02PM",
            // and InvariantCulture keeps the slash separators and the AM/PM marker fixed across
            // cultures.
            string timeStr = time.ToString("MM/dd/yyyy hhtt", System.Globalization.CultureInfo.InvariantCulture);
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "SetEquipmentSchedule");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", operatorID);
            request.Headers.Add("barcode", barcode);
            request.Headers.Add("time", timeStr);
            HttpResponseMessage response = await httpClient.SendAsync(request);            
            return (response.Content).ReadAsStringAsync().Result;
        }
        /// <summary>
        /// Uses the same hour format as SetEquipmentSchedule. An hour booked with one time can be
        /// removed with any other time in that same hour, because the minutes are dropped.
        /// </summary>
        public static async Task<string> RemoveTime(string barcode, DateTime time, string operatorID)
        {            
            string timeStr = time.ToString("MM/dd/yyyy hhtt", System.Globalization.CultureInfo.InvariantCulture);
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "RemoveTime");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", operatorID);
            request.Headers.Add("barcode", barcode);
            request.Headers.Add("time", timeStr);
            HttpResponseMessage response = await httpClient.SendAsync(request);            
            return (response.Content).ReadAsStringAsync().Result;
        }
        /// <summary>
        /// Returns the reply text unparsed, and its format is left for the caller to read.
        /// </summary>
        public static async Task<string> GetEquipmentAvailability(string equipType)
        {            
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEquipmentAvailability");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("equipType", equipType);
            HttpResponseMessage response = await httpClient.SendAsync(request);            
            return await response.Content.ReadAsStringAsync();
        }
        /// <summary>
        /// Like GetEquipmentAvailability but keyed by the classification header; the reply is
        /// returned as text.
        /// </summary>
        public static async Task<string> GetEquipmentAvailabilityClassification(string classification)
        {
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEquipmentAvailabilityClassification");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("classification", classification);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            return await response.Content.ReadAsStringAsync();
        }        
        /// <summary>
        /// The reply is read as EquipmentClass rows, so only JSON fields named like its properties,
        /// such as OperatorName or MakeModel, are filled.
        /// </summary>
        public static async Task<List<EquipmentClass>> GetPreferredOperatorInfo(string userID)
        {            
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetPreferredOperatorInfo");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", userID);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<EquipmentClass>>(await response.Content.ReadAsStringAsync());            
            return data;
        }        
        /// <summary>
        /// Sends only the action and key; the reply text is returned for the caller to interpret.
        /// </summary>
        public static async Task<string> IsEnrollmentOpen()
        {            
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "IsEnrollmentOpen");
            request.Headers.Add("Key", Functions.Key);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            return await response.Content.ReadAsStringAsync();
        }
        /// <summary>
        /// Parses into CrewClass rather than EquipmentClass. JSON fields without a matching
        /// CrewClass property are ignored under Newtonsoft's default settings.
        /// </summary>
        public static async Task<List<CrewClass>> GetLocationNamesList()
        {
            string requestUrl = Functions.URL;            
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetLocationNamesList");
            request.Headers.Add("Key", Functions.Key);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<CrewClass>>(await response.Content.ReadAsStringAsync());            
            return data;
        }
        /// <summary>
        /// Returns a plain list of type names, or null for a JSON null reply.
        /// </summary>
        public static async Task<List<string>> GetEquipmentTypes()
        {
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEquipmentTypes");
            request.Headers.Add("Key", Functions.Key);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
            return data;
        }
        /// <summary>
        /// The barcode is sent in the "equipmentID" header. Newtonsoft turns a base64 JSON string
        /// into the returned bytes.
        /// </summary>
        public static async Task<byte[]> GetEquipmentPic(string barcode)
        {
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEquipmentPic");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("equipmentID", barcode);
            HttpResponseMessage response = await httpClient.SendAsync(request);            
            var data = JsonConvert.DeserializeObject<byte[]>(await response.Content.ReadAsStringAsync());
            return data;
        }
        /// <summary>
        /// isFavorite goes through bool.ToString(), so the header is "True" or "False" with a
        /// capital letter.
        /// </summary>
        public static async Task<string> LikeEquipment(string barcode, string operatorID, bool isFavorite)
        {
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "LikeEquipment");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("barcode", barcode);
            request.Headers.Add("operatorID", operatorID);
            request.Headers.Add("isFavorite", isFavorite.ToString());
            HttpResponseMessage response = await httpClient.SendAsync(request);            
            return await response.Content.ReadAsStringAsync();
        }
        /// <summary>
        /// The userID parameter is sent in the "operatorID" header.
        /// </summary>
        public static async Task<List<EquipmentClass>> WhoIsScheduled(string userID)
        {
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "WhoIsScheduled");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", userID);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var data = JsonConvert.DeserializeObject<List<EquipmentClass>>(await response.Content.ReadAsStringAsync());
            return data;

        }
    }
}
