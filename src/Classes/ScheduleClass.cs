/*
 * Wraps the scheduling calls to one remote endpoint as static async methods that all follow the
 * same steps. Each builds a request to Functions.URL, names the operation in a "Type" header, and
 * adds Functions.Key as a "Key" header. Inputs travel as extra headers rather than in the query
 * string, and only AcceptOpenSchedule also sends a body. The reply is read as text and then
 * returned raw, deserialized from JSON into lists, or parsed as a DateTime. The methods share no
 * state beyond Functions.URL and Functions.Key, so they can be called in any order.
 */
using Newtonsoft.Json;

namespace IxteNex.Classes
{
    /// <summary>
    /// One schedule entry as it arrives in the JSON replies. Newtonsoft matches JSON property names
    /// to these properties case-insensitively, and any property missing from the reply keeps its
    /// default value.
    /// </summary>
    public class ScheduleClass
    {
        public string Barcode{ get; set; }
        public string MakeModel { get; set; }
        public DateTime StartTime { get; set; }
        /// <summary>
        /// StartTimeStr is filled on its own from the reply, and no code here keeps it in step with
        /// StartTime.
        /// </summary>
        public string StartTimeStr { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// EndTimeStr is likewise independent of EndTime.
        /// </summary>
        public string EndTimeStr { get; set; }
        public string OperatorName { get; set; }
        /// <summary>
        /// Sends a GET that asks for clock-ins at the hour of the given time, across every
        /// location.
        /// </summary>
        public static async Task<List<ScheduleClass>> GetScheduledClockIns(DateTime time)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetScheduledClockIns");
            request.Headers.Add("Key", Functions.Key);

            // The format keeps only the date and the hour. For a time of 14:45 the hour part
            // becomes "2PM", and for 09:10 it becomes "9AM". The "/" and the AM/PM text come from
            // the current culture, so the header depends on the device's culture settings.
            string str = time.ToString("yyyy/MM/dd htt");
            request.Headers.Add("timeString", str);

            var client = new HttpClient();
            // The body is read whatever HTTP status comes back, so an error reply reaches the
            // deserializer. An empty body deserializes to null.
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();

            var answer = JsonConvert.DeserializeObject<List<ScheduleClass>>(responseString);

            return answer;
        }
        /// <summary>
        /// Same request as GetScheduledClockIns, plus a locationID header that is passed on
        /// unchanged.
        /// </summary>
        public static async Task<List<ScheduleClass>> GetScheduledClockInsLocation(DateTime time, string locationID)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetScheduledClockInsLocation");
            request.Headers.Add("Key", Functions.Key);

            string str = time.ToString("yyyy/MM/dd htt");
            request.Headers.Add("timeString", str);
            request.Headers.Add("locationID", locationID);



            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();

            var answer = JsonConvert.DeserializeObject<List<ScheduleClass>>(responseString);

            return answer;
        }

        /// <summary>
        /// Same hour-level timeString request as the clock-in lookups, but with a different Type,
        /// and the reply is read into the same ScheduleClass list.
        /// </summary>
        public static async Task<List<ScheduleClass>> GetWhoIsOnSchedule(DateTime time)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetWhoIsOnSchedule");
            request.Headers.Add("Key", Functions.Key);

            string str = time.ToString("yyyy/MM/dd htt");
            request.Headers.Add("timeString", str);



            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();

            var answer = JsonConvert.DeserializeObject<List<ScheduleClass>>(responseString);

            return answer;
        }
        /// <summary>
        /// Location-scoped form of GetWhoIsOnSchedule, with locationID sent unchanged as a header.
        /// </summary>
        public static async Task<List<ScheduleClass>> GetWhoIsOnScheduleLocation(DateTime time, string locationID)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetWhoIsOnScheduleLocation");
            request.Headers.Add("Key", Functions.Key);

            string str = time.ToString("yyyy/MM/dd htt");
            request.Headers.Add("timeString", str);
            request.Headers.Add("locationID", locationID);



            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();

            var answer = JsonConvert.DeserializeObject<List<ScheduleClass>>(responseString);

            return answer;
        }
        /// <summary>
        /// POST with no body; only operatorID identifies whose schedule is cleared. The server's
        /// reply text is returned as-is for the caller to interpret.
        /// </summary>
        public static async Task<string> ClearUserSchedule(string operatorID)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "ClearUserSchedule");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);

            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return responseString;
        }

        /// <summary>
        /// Every argument goes out as a header. startDateTime and lastBarcode are sent exactly as
        /// given, and shiftLength is turned into plain digits, so 8 becomes "8". The reply must be
        /// a JSON array of strings.
        /// </summary>
        public static async Task<List<string>> GenerateSchedule(string startDateTime, int shiftLength, string equipmentType, string operatorID, string lastBarcode)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "GenerateSchedule");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);
            request.Headers.Add("startDateTime", startDateTime);
            request.Headers.Add("shiftLength", shiftLength.ToString());
            request.Headers.Add("equipmentType", equipmentType);
            request.Headers.Add("lastBarcode", lastBarcode);



            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            var date = JsonConvert.DeserializeObject<List<string>>(responseString);
            return date;
        }
        /// <summary>
        /// The only method here that sends a body. The selected keys travel as JSON in the body,
        /// while the operator, barcode and the two time strings travel as headers without being
        /// reformatted.
        /// </summary>
        public static async Task<string> AcceptOpenSchedule(string operatorID, List<string> pkList, string barcode, string endTime, string startTime)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            
            // A list holding "12" and "15" serializes to ["12","15"], and a null list serializes
            // to the text null. StringContent sends the body as UTF-8 text/plain.
            var json = JsonConvert.SerializeObject(pkList);
            request.Content = new StringContent(json);
            request.Headers.Add("Type", "AcceptOpenSchedule");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);
            request.Headers.Add("barcode", barcode);
            request.Headers.Add("endTime", endTime);
            request.Headers.Add("startTime", startTime);
            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return responseString;
        }

        /// <summary>
        /// length is sent as its integer text, for example 4 becomes "4", and the raw reply text is
        /// returned.
        /// </summary>
        public static async Task<string> ReserveShift(int length, string operatorID)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "ReserveShift");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);
            request.Headers.Add("length", length.ToString());


            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return responseString;
        }

        /// <summary>
        /// The free-text reason is sent as a header value unchanged, alongside operatorID.
        /// </summary>
        public static async Task<string> ReserveNewShift(string reason, string operatorID)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "ReserveNewShift");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);
            request.Headers.Add("reason", reason);



            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return responseString;
        }

        /// <summary>
        /// Sent as a POST with no inputs besides Key. Convert.ToDateTime parses the body using the
        /// current culture, so a reply it cannot parse throws a FormatException to the awaiting
        /// caller.
        /// </summary>
        public static async Task<DateTime> GetScheduleStartTime()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "GetScheduleStartTime");
            request.Headers.Add("Key", Functions.Key);



            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return Convert.ToDateTime(responseString);
        }

        /// <summary>
        /// Mirrors GetScheduleStartTime with a different Type and the same parsing rules.
        /// </summary>
        public static async Task<DateTime> GetScheduleEndTime()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "GetScheduleEndTime");
            request.Headers.Add("Key", Functions.Key);



            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return Convert.ToDateTime(responseString);
        }

        /// <summary>
        /// Sends only operatorID under this Type and returns the reply text unchanged.
        /// </summary>
        public static async Task<string> SetSchedulePoolAccepted(string operatorID)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "SetSchedulePoolAccepted");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);


            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return responseString;
        }

        /// <summary>
        /// Counterpart of SetSchedulePoolAccepted that differs only in its Type header.
        /// </summary>
        public static async Task<string> OperatorDeniedPool(string operatorID)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "OperatorDeniedPool");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);


            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            return responseString;
        }

    }
}
