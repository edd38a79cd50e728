/*
 * Holds an operator's experience matrix, with one string per kind of work. It reads or updates
 * that matrix for the operator in App.OperatorUnique. GetExperience parses the server's JSON into
 * a single ExpClass, and UpdateExperience posts one experience type with a certification flag
 * under the UpdateExpMatrix action.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace IxteNex.Classes
{
    class ExpClass
    {
        public string Trucking { get; set; }
        public string Broom { get; set; }
        public string LoaderPlow { get; set; }
        public string LoadingLoader { get; set; }
        public string SnowBlower { get; set; }
        public string Dozer { get; set; }
        public string ChemicalTruck { get; set; }
        public string LargeSnowPusher { get; set; }
        public string SmallFormatLoader { get; set; }
        public string Melter { get; set; }
        public string Foreman { get; set; }
        public static async Task<ExpClass> GetExperience()
        {            
            string requestUrl = Functions.URL;
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetExperience");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("userID", App.OperatorUnique);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var content = response.Content;
            string contentString = await content.ReadAsStringAsync();
            // A JSON null reply returns null, and text that is not JSON throws to the caller.
            var expMatrix = JsonConvert.DeserializeObject<ExpClass>(contentString);
            return expMatrix;
        }
        /// <summary>
        /// As an async void method, it gives the caller nothing to await, so the caller cannot tell
        /// when the update lands or whether it worked. Any exception from building or sending the
        /// request ends in the empty catch. isCert is sent as "True" or "False", and the reply is
        /// not read.
        /// </summary>
        public static async void UpdateExperience(string expType, bool isCert)
        {
            try
            {
                var requestUrl = Functions.URL;
                var httpClient = new HttpClient();
                var request = new HttpRequestMessage();
                request.RequestUri =
                new Uri(requestUrl);
                request.Method = HttpMethod.Post;
                request.Headers.Add("Type", "UpdateExpMatrix");
                request.Headers.Add("Key", Functions.Key);
                request.Headers.Add("userID", App.OperatorUnique);
                request.Headers.Add("isCert", isCert.ToString());
                request.Headers.Add("expType", expType);
                HttpResponseMessage response = await httpClient.SendAsync(request);
            }
            catch (Exception e)
            {
                
            }
        }
    }
}
