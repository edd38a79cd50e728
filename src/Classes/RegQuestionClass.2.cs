using System.Net.Http;

namespace IxteNex.Classes
{
    public class RegQuestionClass
    {
        public string QuestionPK { get; set; }
        public string Question { get; set; }
        public string CorrectAnswer { get; set; }
        public string WrongAnswer1 { get; set; }
        public string WrongAnswer2 { get; set; }
        public string WrongAnswer3 { get; set; }

        public static async Task<List<RegQuestionClass>> GetThreeRandomQuestions(string phoneNumber)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri("https://snowops.example/appdata.aspx?ijnytv12=YOUR_ACCESS_TOKEN");
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetThreeRandomQuestions");
            request.Headers.Add("Key", "YOUR_API_KEY");
            request.Headers.Add("phoneNumber", phoneNumber);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string json = response.Content.ReadAsStringAsync().Result;
            var clientData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RegQuestionClass>>(json);
            return clientData;
        }

        public static async Task<string> SendQuestionResults(string phoneNumber, string q1Res, string q2Res, string q3Res)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri("https://snowops.example/appdata.aspx?ijnytv12=YOUR_ACCESS_TOKEN");
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "SendQuestionResults");
            request.Headers.Add("Key", "YOUR_API_KEY");
            request.Headers.Add("phoneNumber", phoneNumber);
            request.Headers.Add("q1Res", q1Res);
            request.Headers.Add("q2Res", q2Res);
            request.Headers.Add("q3Res", q3Res);
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(request);
            HttpContent content = response.Content;
            string json = response.Content.ReadAsStringAsync().Result;
            return await content.ReadAsStringAsync();
        }
    }
}
