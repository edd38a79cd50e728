/*
 * Gives one static method per server query, all sent to Functions.URL with a Type header naming
 * the action and the shared Key header. Each builds a new request and HttpClient, adds any lookup
 * value as a header, and sends it. Most methods return the body text unchanged. A few deserialize
 * it with Newtonsoft or compare it to "False". No method checks the HTTP status, so error replies
 * reach callers as text or as parse failures. Methods that act on the current operator read
 * App.OperatorUnique; the others take the id from the caller.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace IxteNex.Classes
{
    /// <summary>
    /// Also serves as the row shape for GetAllOperators: Newtonsoft fills OperatorID, OperatorName
    /// and PrimaryPhone from JSON properties of matching name, ignoring case, and skips any other
    /// properties.
    /// </summary>
    public class OperatorClass
    {
        public string OperatorID { get; set; }
        public string OperatorName { get; set; }
        public string PrimaryPhone { get; set; }

        /// <summary>
        /// Sends a GET with Type GetOSP and the caller's id, and returns the body as raw text. The
        /// header is named "id" here but "ID" in other methods; HTTP header names are
        /// case-insensitive, so the server gets the same field either way.
        /// </summary>
        public static async Task<string> GetOSP(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetOSP");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// The count comes back as text, not a number, so parsing it and handling a bad reply are
        /// left to the caller.
        /// </summary>
        public static async Task<string> GetIncidentCount(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetIncidentCount");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Returns the training count as unparsed text, like GetIncidentCount.
        /// </summary>
        public static async Task<string> GetTrainingCount(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetTrainingCount");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// This is the only lookup keyed by an hours header rather than an id; the value is passed
        /// through as given and the body is returned as text.
        /// </summary>
        public static async Task<string> GetEmpPayInfo(string hours)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetEmpPayInfo");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("hours", hours);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Returns the server's CheckUserIDSchStatus reply for id as raw text, without interpreting
        /// it.
        /// </summary>
        public static async Task<string> CheckUserIDSchStatus(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "CheckUserIDSchStatus");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// GetCCInfo, GetForemanInfo and GetSSInfo differ only in the Type header value; all three
        /// return the body text for the given id.
        /// </summary>
        public static async Task<string> GetCCInfo(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetCCInfo");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        public static async Task<string> GetForemanInfo(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetForemanInfo");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        public static async Task<string> GetSSInfo(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetSSInfo");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Deserializes the whole body as a JSON array of operators. A body of JSON null gives a
        /// null list. Because the status is not checked first, a body that is not JSON, such as an
        /// error page, throws a Newtonsoft reader exception from this task.
        /// </summary>
        public static async Task<List<OperatorClass>> GetAllOperators()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetAllOperators");
            request.Headers.Add("Key", Functions.Key);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string json = response.Content.ReadAsStringAsync().Result;
            var clientData = JsonConvert.DeserializeObject<List<OperatorClass>>(json);
            return clientData;
        }

        public static async Task<string> GetBusPassInfo()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetBusPassInfo");
            request.Headers.Add("Key", Functions.Key);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// The comparison is exact and case-sensitive: only the body "False" gives false, while
        /// "false", an empty body or any error text all count as clocked in. Example: "False" gives
        /// false and "false" gives true.
        /// </summary>
        public static async Task<bool> IsOperatorClockedIn()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "IsClockedIn");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string json = response.Content.ReadAsStringAsync().Result;
            if (json == "False")
            { return false; }
            else
            { return true; }
        }

        /// <summary>
        /// Sends the same IsClockedIn query and inverts the result: only the exact body "False"
        /// returns true, so any other text, including an error reply, counts as not clocked out.
        /// For the same body this method always returns the opposite of IsOperatorClockedIn.
        /// </summary>
        public static async Task<bool> IsClockedOut()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "IsClockedIn");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string json = response.Content.ReadAsStringAsync().Result;
            if (json == "False")
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// Identifies the operator by App.OperatorUnique rather than a parameter, as the
        /// clock-state checks do.
        /// </summary>
        public static async Task<string> GetClockedInEquipmentInfo()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetClockedInEquipmentInfo");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Keyed by a position header; the directory text is returned unparsed.
        /// </summary>
        public static async Task<string> GetCallDirectory(string position)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetCallDirectory");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("position", position);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Sends the id under an operatorID header, the only method here that uses that name.
        /// </summary>
        public static async Task<string> GetCurrentCrewID(string operatorID)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetCurrentCrewID");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", operatorID);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Expects the body to be a JSON array of strings; a body of JSON null gives a null list
        /// rather than an empty one.
        /// </summary>
        public static async Task<List<string>> GetAllPayRates()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetAllPayRates");
            request.Headers.Add("Key", Functions.Key);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string json = response.Content.ReadAsStringAsync().Result;
            var clientData = JsonConvert.DeserializeObject<List<string>>(json);
            return clientData;

        }

        /// <summary>
        /// Each inner list is one row of mixed values. With object as the target, JSON integers
        /// arrive as long, decimals as double, strings as string, and nested objects or arrays as
        /// JToken instances. Example: [[12, "Day", 31.5]] gives one row holding 12L, "Day" and
        /// 31.5.
        /// </summary>
        public static async Task<List<List<object>>> GetAllPayRatesList()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetAllPayRatesList");
            request.Headers.Add("Key", Functions.Key);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string json = response.Content.ReadAsStringAsync().Result;
            var clientData = JsonConvert.DeserializeObject<List<List<object>>>(json);
            return clientData;

        }

        /// <summary>
        /// Uses a GET carrying the current operator's ID; the reply text is returned without being
        /// checked here.
        /// </summary>
        public static async Task<string> DeleteAccount()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "DeleteAccount");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// GetW4Link and GetWBadgeAppLink send no id header, so every operator gets the same reply,
        /// which is returned as sent.
        /// </summary>
        public static async Task<string> GetW4Link()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetW4Link");
            request.Headers.Add("Key", Functions.Key);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        public static async Task<string> GetWBadgeAppLink()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetWBadgeAppLink");
            request.Headers.Add("Key", Functions.Key);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Returns the GetUserStatus reply for id as text; GetOperatorStatus below follows the same
        /// pattern with its own Type value.
        /// </summary>
        public static async Task<string> GetUserStatus(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetUserStatus");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Takes the id from the caller, unlike the clock-state checks, and returns the reply body
        /// unchanged.
        /// </summary>
        public static async Task<string> GetForemanPassword(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetForemanPassword");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        /// <summary>
        /// Has the same shape as GetForemanPassword, with an "ID" header supplied by the caller.
        /// </summary>
        public static async Task<string> GetHours(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetHours");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }

        public static async Task<string> GetOperatorStatus(string id)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetOperatorStatus");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("id", id);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            return await content.ReadAsStringAsync();
        }
    }

}
