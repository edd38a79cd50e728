/*
 * Holds one clock-in/out record and asks the server about the user's position with a
 * DistanceFromCALLELOR request. The position goes as a single userLatLong header in whatever
 * format the caller built, and the reply text is returned unparsed.
 */
using IxteNex;
namespace IxteNex.Classes
{
    class ClockInOutClass
    {
        public string Equipment { get; set; }
        public DateTime TheDate { get; set; }
        public string DateString { get; set; }
        public string EnterTime { get; set; }
        public string ExitTime { get; set; }
        public string PK { get; set; }
        public static async Task<string> DistanceFromCALLELOR(string userLatLong)
        {
            string requestUrl = Functions.URL;            
            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();                        
            request.RequestUri =
            new Uri(requestUrl);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "DistanceFromCALLELOR");
            request.Headers.Add("Key", Functions.Key);            
            request.Headers.Add("userLatLong", userLatLong);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var content = response.Content;
            return await content.ReadAsStringAsync();
        }
    }
}
