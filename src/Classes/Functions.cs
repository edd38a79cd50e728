namespace IxteNex.Classes
{
    /// <summary>
    /// The one backend every request goes to. The address and key come from the settings
    /// IXTENEX_BACKEND_URL and IXTENEX_BACKEND_KEY, with the placeholders below when unset.
    /// </summary>
    public static class Functions
    {
        public static readonly string URL = Environment.GetEnvironmentVariable("IXTENEX_BACKEND_URL") ?? "https://snowops.example/appdata.aspx?ijnytv12=YOUR_ACCESS_TOKEN";
        public static readonly string Key = Environment.GetEnvironmentVariable("IXTENEX_BACKEND_KEY") ?? "YOUR_API_KEY";

        /// <summary>
        /// A request that cannot be sent comes back as a failed status whose body is the given
        /// failure text (empty unless given), so the caller takes its own error path.
        /// </summary>
        public static async Task<HttpResponseMessage> Send(HttpClient client, HttpRequestMessage request, string failure = "")
        {
            try
            {
                return await client.SendAsync(request);
            }
            catch (Exception)
            {
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable) { Content = new StringContent(failure) };
            }
        }
    }
}
