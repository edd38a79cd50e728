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
    }
}
