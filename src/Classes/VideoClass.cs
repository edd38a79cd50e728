/*
 * Describes a video together with one quiz question, and fetches either a single random question
 * or a video list from Functions.URL.
 */
using Newtonsoft.Json;

namespace IxteNex.Classes
{
    public class VideoClass
    {
        public string VideoPK { get; set; }
        public string VideoFileName { get; set; }
        public string VideoDisplayName { get; set; }
        public string Question { get; set; }
        /// <summary>
        /// Holds one correct answer alongside three wrong ones, each kept as separate text.
        /// </summary>
        public string CorrectAnswer { get; set; }
        public string WrongAnswer1 { get; set; }
        public string WrongAnswer2 { get; set; }
        public string WrongAnswer3 { get; set; }

        /// <summary>
        /// A GET with no inputs besides Key; the reply is read into a single VideoClass object.
        /// </summary>
        public static async Task<VideoClass> GetRandomVideoQuestion()
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetRandomVideoQuestion");
            request.Headers.Add("Key", Functions.Key);

            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            var answer = JsonConvert.DeserializeObject<VideoClass>(responseString);
            return answer;
        }

        public static async Task<List<VideoClass>> GetVideos(bool clockInVideo)
        {
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(Functions.URL);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Type", "GetVideos");
            request.Headers.Add("Key", Functions.Key);
            // bool.ToString sends "True" or "False", which picks the clock-in list or the other
            // list on the server side.
            request.Headers.Add("clockInVideo", clockInVideo.ToString());
            var client = new HttpClient();
            var response = await client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            var answer = JsonConvert.DeserializeObject<List<VideoClass>>(responseString);
            return answer;
        }
    }
}
