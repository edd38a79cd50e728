/*
 * Polls the device position once a minute on a Task.Run worker and passes each fix on twice: as
 * invariant-culture strings to BackgroundLocation.SendLocation, and as a LocationMessage on the
 * default WeakReferenceMessenger. A failure in any cycle becomes a LocationErrorMessage sent under
 * the "LocationError" token, and the loop carries on. The loop ends only through the token given
 * to Run.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using CommunityToolkit.Mvvm.Messaging;

namespace IxteNex.Classes
{
    public class GetLocationService
    {
        private readonly bool stopping = false;

        public GetLocationService()
        {
        }

        public async Task Run(CancellationToken token)
        {
            await Task.Run(async () =>
            {
                // stopping is readonly and starts false, so this condition never ends the loop;
                // only the token check below does.
                while (!this.stopping)
                {
                    // This check sits outside the try, so cancellation ends Run instead of being
                    // reported as a location error. The delay below takes no token, so a cancel is
                    // seen only at the start of the next cycle, up to a minute plus one location
                    // query later.
                    token.ThrowIfCancellationRequested();

                    try
                    {
                        await Task.Delay(1000 * 60);

                        var location = await Geolocation.Default.GetLocationAsync(
                            new GeolocationRequest(GeolocationAccuracy.High));

                        if (location != null)
                        {
                            // Speed is forced to 0 before copying, so the message and the string
                            // below always carry 0, which N4 formats as "0.0000".
                            location.Speed = 0.0d;

                            // Create a LocationMessage to send via messenger.
                            var locationMessage = new LocationMessage
                            {
                                Latitude = location.Latitude,
                                Longitude = location.Longitude,
                                Speed = location.Speed.Value,
                                TimeStamp = location.Timestamp.DateTime
                            };

                            var lat = locationMessage.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            var lon = locationMessage.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            var speed = locationMessage.Speed.ToString("N4", System.Globalization.CultureInfo.InvariantCulture);
                            // Example: a fix at 14:05:09 UTC on a device five hours behind UTC
                            // gives the time part "02:05:09 PM" shifted to "09:05:09 AM"; hh is a
                            // 12-hour clock, so tt is what separates morning from afternoon.
                            var theTime = locationMessage.TimeStamp.ToLocalTime().ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);

                            BackgroundLocation.SendLocation(lat, lon, speed, theTime);

                            // Use the IMessenger interface explicitly and send the payload.
                            IMessenger messenger = WeakReferenceMessenger.Default;
                            messenger.Send<LocationMessage>(locationMessage);
                        }
                    }
                    catch (Exception)
                    {
                        // Every failure in the cycle, including a location-query error, is
                        // swallowed here, and subscribers learn of it only through this empty
                        // message.
                        var msg = new LocationErrorMessage();
                        WeakReferenceMessenger.Default.Send(msg, "LocationError");
                    }
                }
            }, token);
        }
    }
}
