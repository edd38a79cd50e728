/*
 * Holds the fields of a scheduling-pool entry and a single lookup that compares a month returned
 * by the server against the device's current month.
 */
using Newtonsoft.Json;

namespace IxteNex.Classes
{
    internal class SchedulingPoolClass
    {
        public int ShiftLength { get; set; }
        public DateTime Timestamp { get; set; }
        public string SkipMachine { get; set; }
        public string StartTimeRequest { get; set; }
        public bool Active { get; set; }
        public bool Accepted { get; set; }
        /// <summary>
        /// Looks up the badge renewal month for App.OperatorUnique; true when it is this month.
        /// </summary>
        public static async Task<bool> CheckRenewalMonth()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetBadgeRenewalMonth");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("ID", App.OperatorUnique);

            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            bool haveToRenew = false;
            // The comparison is exact text. In March, DateTime.Now.Month.ToString() is "3", so
            // only a body of exactly "3" gives true. Replies such as "03", "3" with a trailing
            // newline, or a quoted "3" all give false.
            if (responseString == DateTime.Now.Month.ToString()) { haveToRenew = true; }
            return haveToRenew;
        }
    }
}
