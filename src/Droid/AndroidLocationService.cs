/*
 * Runs location retrieval as an Android foreground service. Each start command shows an ongoing
 * notification built by NotificationHelper, then runs GetLocationService on a background task
 * under the cancellation token held in _cts. Destroying the service cancels that token. When the
 * background task ends after cancellation was requested, a StopServiceMessage is broadcast through
 * the weak-reference messenger. On Android O and later, the helper registers its notification
 * channel before the notification is built.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;


using AndroidX.Core.App;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using IxteNex.Classes;


using AndroidApp = Android.App.Application;
using AndroidOS = Android.OS;


namespace IxteNex.Droid
{
    [global::Android.App.Service()]
    public class AndroidLocationService : global::Android.App.Service
    {
        /// <summary>
        /// Shared by OnStartCommand, the background task's finally block and OnDestroy; it stays
        /// null until the first start command.
        /// </summary>
        CancellationTokenSource _cts;
        public const int SERVICE_RUNNING_NOTIFICATION_ID = 10001;
        /// <summary>
        /// Returning null means clients cannot bind, so the service can only be started.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        // Called from OnStart/OnStartCommand - prepare service to run in the foreground
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // A new source is made on every start command; a repeated start first cancels the
            // loop of the one it replaces, so only one loop runs.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();

            var notification = new NotificationHelper().GetServiceStartedNotification();
            // Reusing the same constant ID on each start replaces the one ongoing notification
            // rather than adding another.
            StartForeground(SERVICE_RUNNING_NOTIFICATION_ID, notification);

            Task.Run(() =>
            {
                try
                {
                    var service = new GetLocationService();

                    // Wait blocks this pool thread until Run completes, so the finally block runs
                    // only after location retrieval has stopped.
                    service.Run(_cts.Token).Wait();
                }
                catch (AndroidOS.OperationCanceledException)
                {
                    // No problem, task cancelled
                }
                finally
                {
                    // Only a cancelled run announces a stop; a run that ends on its own sends no
                    // message.
                    if (_cts.IsCancellationRequested)
                    {
                        var message = new StopServiceMessage();
                        WeakReferenceMessenger.Default.Send(message);
                    }
                }
            }, _cts.Token);

            // Sticky asks Android to recreate the service after the system kills it, calling
            // OnStartCommand again.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            // Stop the location retrieval
            if (_cts != null)
            {
                _cts.Token.ThrowIfCancellationRequested();

                _cts.Cancel();
            }

            base.OnDestroy();
        }
    }

    class NotificationHelper
    {

        static string foregroundChannelId = "9001";
        /// <summary>
        /// Taken once from the application context when the class is first used, so the
        /// notification is not tied to any activity.
        /// </summary>
        static Context context = AndroidApp.Context;

        public Notification GetServiceStartedNotification()
        {
            var notificationIntent = new Intent(context, typeof(MainActivity));
            notificationIntent.AddFlags(ActivityFlags.SingleTop);
            notificationIntent.PutExtra("Title", "Message");
            var pendingIntent = PendingIntent.GetActivity(context, 0, notificationIntent, (PendingIntentFlags)PendingIntentFlags.Immutable);

            var notificationBuilder = new NotificationCompat.Builder(context, foregroundChannelId)
                .SetContentTitle($"CALLELORSnow - Location")
                .SetContentText($"Your location is being shared while clocked in.")
                .SetSmallIcon(2131230962)
                .SetOngoing(true)
                .SetContentIntent(pendingIntent);

            // Notification channels exist only from API 26, so earlier versions skip channel
            // setup.
            if (global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notifChannel = new NotificationChannel(foregroundChannelId, "Title", NotificationImportance.High);
                notifChannel.Importance = NotificationImportance.High;
                notifChannel.EnableLights(true);
                notifChannel.EnableVibration(true);
                notifChannel.SetShowBadge(true);
                notifChannel.SetVibrationPattern(new long[] { 100, 200, 300 });
                var notifManager = context.GetSystemService(AndroidApp.NotificationService) as NotificationManager;

                // If no manager is returned, no channel is created and the notification is built
                // without one being registered.
                if (notifManager != null)
                {
                    notificationBuilder.SetChannelId(foregroundChannelId);
                    notifManager.CreateNotificationChannel(notifChannel);
                }
            }

            return notificationBuilder.Build();
        }
    }
}
