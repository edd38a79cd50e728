/*
 * Defines a static app-resumed event raised through one notifier method, plus plain message types
 * to start or stop a service and to carry a location reading or a location error.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace IxteNex.Classes
{
    public static class MessagingService
    {
        public static event EventHandler? AppResumed;

        public static void NotifyAppResumed()
        {
            // The sender is null because the class is static, and the null-conditional call means
            // nothing happens when no handler has subscribed.
            AppResumed?.Invoke(null, EventArgs.Empty);
        }
    }

    public class StartServiceMessage { }
    public class StopServiceMessage { }

    public class LocationMessage
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Speed { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    public class LocationErrorMessage { }
}
