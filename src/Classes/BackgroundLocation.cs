/*
 * Reports the operator's position to the server while tracking is on. On iOS it listens to
 * Geolocation in the foreground and uploads a fix only when its timestamp is more than 60 seconds
 * after the last uploaded fix, which is held in lastTimeStamp. On other platforms it sends a start
 * or stop message through WeakReferenceMessenger for a registered recipient to act on. It records
 * in the "LocationServiceRunning" preference whether that message was sent. StopBackgroundLocation
 * undoes StartBackgroundLocation: it detaches the handler and stops listening, or sends the stop
 * message and clears the preference.
 */
using Microsoft.Maui.Devices.Sensors;
using System.Net.Http.Headers;
using CommunityToolkit.Mvvm.Messaging;

namespace IxteNex.Classes
{
    public class BackgroundLocation
    {
        /// <summary>
        /// Local time of the last uploaded fix. It starts at the default value, so any real fix
        /// passes the first 60-second check.
        /// </summary>
        private static DateTimeOffset lastTimeStamp;
        /// <summary>
        /// Returns an empty string after a start, or when a start is skipped because tracking
        /// already runs. On iOS it returns the exception message if listening fails.
        /// </summary>
        public static async Task<string> StartBackgroundLocation()
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                try
                {
                    // The guard keeps a repeated start from attaching the handler a second time,
                    // which would upload each fix twice.
                    if (!Geolocation.IsListeningForeground)
                    {
                        // The handler is attached before listening begins, so fixes raised once
                        // listening starts reach it.
                        Geolocation.LocationChanged += Geolocation_LocationChanged;
                        // One minute is the interval asked of the platform, and the handler still
                        // applies its own 60-second check to fix timestamps.
                        var request = new GeolocationListeningRequest(GeolocationAccuracy.Best, minimumTime: TimeSpan.FromMinutes(1));

                        await Geolocation.StartListeningForegroundAsync(request);
                    }
                }
                catch (Exception ex)
                {
                    // Detached again, so a later start attaches the handler once.
                    Geolocation.LocationChanged -= Geolocation_LocationChanged;
                    return ex.Message;
                }
            }
            else
            {
                // The preference outlives the process; the app clears it at each launch, when no
                // service of the old process runs.
                if (!Preferences.Default.Get("LocationServiceRunning", false))
                {                    
                    // StartService sets the preference to true, so later calls skip this branch
                    // until StopService clears it.
                    StartService();
                }
            }
            return "";
        }
        /// <summary>
        /// The check is strict. If the last fix was uploaded at 14:00:00, a fix at 14:00:45 or
        /// exactly 14:01:00 is dropped, and one at 14:01:01 is uploaded and becomes the new
        /// lastTimeStamp.
        /// </summary>
        private static void Geolocation_LocationChanged(object sender, GeolocationLocationChangedEventArgs e)
        {
            try { 
            if (e.Location.Timestamp.ToLocalTime() > lastTimeStamp.AddSeconds(60))
            {                
                lastTimeStamp = e.Location.Timestamp.ToLocalTime();
                Console.WriteLine(" " + e.Location.Latitude + ", " + e.Location.Longitude + " , " + e.Location.Timestamp.TimeOfDay);
                    // InvariantCulture makes the decimal separator a dot whatever the device
                    // culture.
                    string lat = e.Location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    string lon = e.Location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // Speed is nullable; a null speed leaves this string null, and the
                    // concatenation in SendLocation turns it into an empty field, e.g. "1.5~2.5~~"
                    // followed by the timestamp.
                    string speed = e.Location.Speed?.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // Twelve-hour format with AM/PM marker, e.g. "03/07/2024 02:15:09 PM"; the
                    // server parses this exact layout, whatever the device's culture.
                    string posTimeStmp = e.Location.Timestamp.ToLocalTime().ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);
                    // The returned task is not awaited, so the handler returns while the upload
                    // proceeds.
                    SendLocation(lat, lon, speed, posTimeStmp);                
            }
            }
            catch { }
        }


        /// <summary>
        /// Always returns an empty string. On iOS any error from stopping is ignored, and on other
        /// platforms the stop message is sent even if no start message was.
        /// </summary>
        public static async Task<string> StopBackgroundLocation()
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                try
                {
                    // The handler is detached before listening stops, so no fix raised during
                    // shutdown reaches SendLocation.
                    Geolocation.LocationChanged -= Geolocation_LocationChanged;
                    Geolocation.StopListeningForeground();                    
                }
                catch (Exception ex)
                {                   
                }
            }
            else
            {                
                    StopService();                              
            }
            return "";
        }

        /// <summary>
        /// Sends to whatever recipients are registered on WeakReferenceMessenger.Default and sets
        /// the flag right after, whether or not a recipient handled the message.
        /// </summary>
        private static void StartService()
        {
            StartServiceMessage authenticationMessage = new StartServiceMessage();
            WeakReferenceMessenger.Default.Send(authenticationMessage);
            Preferences.Default.Set("LocationServiceRunning", true);
        }

        /// <summary>
        /// Mirror of StartService: sends the stop message and sets the flag back to false.
        /// </summary>
        private static void StopService()
        {
            StopServiceMessage authenticationMessage = new StopServiceMessage();
            WeakReferenceMessenger.Default.Send(authenticationMessage);
            Preferences.Default.Set("LocationServiceRunning", false);
        }

        /// <summary>
        /// POSTs to Functions.URL with no body; the action, key, operator and position all travel
        /// as headers. Returns the reply text unparsed.
        /// </summary>
        public static async Task<string> SendLocation(string lat, string lon, string speed, string positionTimeStamp)
        {

            var httpClient = new HttpClient();
            var request = new HttpRequestMessage();
            request.RequestUri =
            new Uri(Functions.URL);
            request.Method = HttpMethod.Post;
            request.Headers.Add("Type", "SendLocation");
            request.Headers.Add("Key", Functions.Key);
            request.Headers.Add("operatorID", App.OperatorUnique);
            // The fields always go in the order latitude, longitude, speed, timestamp, joined by
            // "~".
            request.Headers.Add("data", lat + "~" + lon + "~" + speed + "~" + positionTimeStamp);
            HttpResponseMessage response = await httpClient.SendAsync(request);
            var content = response.Content;
            return (response.Content).ReadAsStringAsync().Result;
        }


    }
}
