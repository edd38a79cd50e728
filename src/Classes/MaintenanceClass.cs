/*
 * Sends maintenance clock-in, clock-out and status requests for the current operator to the single
 * endpoint in Functions.URL. Each call builds a fresh request whose Type header names the server
 * action, adds the shared Key and App.OperatorUnique as the ID header, and returns the response
 * body. The HTTP status is never checked, so an error reply comes back as the result text just
 * like a normal one. The two clock requests also pass the caller's latlong text in a Location
 * header.
 */
using System.Net.Http;

namespace IxteNex.Classes
{
    public class MaintenanceClass
    {
        /// <summary>
        /// Posts with no body, so every input, including the location text, travels in headers.
        /// </summary>
        public static async Task<string> ResquestMaintenanceClockIn(string latlong)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "ResquestMaintenanceClockIn");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);
            request.Headers.Add("Location", latlong);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string result = response.Content.ReadAsStringAsync().Result;
            return result;
        }

        public static async Task<string> ResquestMaintenanceClockOut(string latlong)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "ResquestMaintenanceClockOut");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);
            request.Headers.Add("Location", latlong);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string result = response.Content.ReadAsStringAsync().Result;
            return result;
        }

        /// <summary>
        /// Uses the same headers as the clock requests but without a location, and parses the reply
        /// instead of returning it as text.
        /// </summary>
        public static async Task<bool> IsClockedIntoMaintenance()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "IsClockedIntoMaintenance");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string result = response.Content.ReadAsStringAsync().Result;
            // Convert.ToBoolean accepts only "True" or "False" in any case, with surrounding
            // whitespace; a body such as "1", "yes" or an empty string throws FormatException out
            // of this task.
            return Convert.ToBoolean(result);
        }

        /// <summary>
        /// Unlike IsClockedIntoMaintenance, the body is returned unparsed, so its meaning is left
        /// to the caller.
        /// </summary>
        public static async Task<string> AllowMaintenanceClockIn()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "AllowMaintenanceClockIn");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string result = response.Content.ReadAsStringAsync().Result;
            return result;
        }
    }
}
