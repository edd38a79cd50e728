// Stand-in for the Android API that MainApplication, MainActivity and Droid/AndroidLocationService
// use, and for MAUI's Android hosts (MauiApplication, MauiAppCompatActivity). There is no Android
// here: an application object makes the MAUI app, an activity makes its window, starting a service
// creates it and calls OnStartCommand, stopping it calls OnDestroy. Notifications are printed.
using Android.Content;
using Android.OS;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef }
}

namespace Android.OS
{
    public class Bundle { }

    public interface IBinder { }

    public enum BuildVersionCodes { O = 26 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at 34 here whatever runs the code; on a device Android reports that device's
            /// own API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)34;
        }
    }

    public class OperationCanceledException : System.OperationCanceledException { }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { SingleTop = 0x20000000 }

    public class Intent
    {
        public Intent(Context context, Type component) => Component = component;

        public Type Component { get; }

        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The flags are ignored and nothing is stored, while Android's AddFlags adds them to the
        /// intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }
    }

    public class Context
    {
        public const string NotificationService = "notification";

        static readonly Dictionary<Type, Android.App.Service> runningServices = new Dictionary<Type, Android.App.Service>();
        static int startId;

        /// <summary>
        /// Android calls the service later on its main thread; here OnCreate (first start only) and
        /// OnStartCommand both run before StartService returns. startId comes from one counter
        /// shared by all service types, not one per service.
        /// </summary>
        public void StartService(Intent service)
        {
            if (!runningServices.TryGetValue(service.Component, out var instance))
            {
                instance = (Android.App.Service)Activator.CreateInstance(service.Component);
                runningServices[service.Component] = instance;
                Console.WriteLine("[android] service " + service.Component.Name + " created");
                instance.OnCreate();
            }
            instance.OnStartCommand(service, Android.App.StartCommandFlags.None, ++startId);
        }

        public bool StopService(Intent service)
        {
            if (!runningServices.Remove(service.Component, out var instance))
            {
                return false;
            }
            Console.WriteLine("[android] service " + service.Component.Name + " destroyed");
            instance.OnDestroy();
            return true;
        }

        internal static void StopServices()
        {
            foreach (var service in runningServices.Values.ToList())
            {
                service.OnDestroy();
            }
            runningServices.Clear();
        }

        /// <summary>
        /// Each call makes a new NotificationManager, and any other name gives null, while Android
        /// also serves many other system services.
        /// </summary>
        public object GetSystemService(string name) => name == NotificationService ? new Android.App.NotificationManager() : null;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute { }

    public class Application : Context
    {
        public Application() => Context = this;

        public static Context Context { get; private set; }

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStop() { }

        protected virtual void OnRestart() { }

        protected virtual void OnDestroy() { }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformStop() => OnStop();

        internal void PerformRestart() => OnRestart();

        internal void PerformDestroy() => OnDestroy();
    }

    /// <summary>
    /// What the system calls to run the app's components through their lifecycle.
    /// </summary>
    public class Instrumentation
    {
        public void CallApplicationOnCreate(Application app) => app.OnCreate();

        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);

        public void CallActivityOnStop(Activity activity) => activity.PerformStop();

        public void CallActivityOnRestart(Activity activity) => activity.PerformRestart();

        public void CallActivityOnDestroy(Activity activity) => activity.PerformDestroy();

        /// <summary>
        /// Ends the app's process, which ends its services too.
        /// </summary>
        public void Finish(int resultCode, Bundle results) => Context.StopServices();
    }

    public enum StartCommandResult { NotSticky, Sticky }

    [Flags]
    public enum StartCommandFlags { None = 0 }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }

        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.NotSticky;

        public virtual void OnDestroy() { }

        public void StartForeground(int id, Notification notification)
        {
            Console.WriteLine("[android] notification " + id + ": " + notification.Title + " - " + notification.Text);
        }
    }

    public class Notification
    {
        public string Title { get; init; }

        public string Text { get; init; }
    }

    public enum NotificationImportance { High = 4 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Importance = importance;
        }

        public string Id { get; }

        public NotificationImportance Importance { get; set; }

        /// <summary>
        /// These settings, and the channel name, are dropped, while Android stores them on the
        /// channel; CreateNotificationChannel below registers nothing.
        /// </summary>
        public void EnableLights(bool lights) { }

        public void EnableVibration(bool vibration) { }

        public void SetShowBadge(bool showBadge) { }

        public void SetVibrationPattern(long[] pattern) { }
    }

    public class NotificationManager
    {
        public void CreateNotificationChannel(NotificationChannel channel) { }
    }

    [Flags]
    public enum PendingIntentFlags { Immutable = 0x4000000 }

    public class PendingIntent
    {
        public Intent Intent { get; private init; }

        /// <summary>
        /// The request code and flags are ignored; only the intent is kept.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }
}

namespace AndroidX.Core.App
{
    using Android.App;

    public static class NotificationCompat
    {
        public class Builder
        {
            string title, text;

            public Builder(Context context, string channelId) { }

            public Builder SetContentTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                this.text = text;
                return this;
            }

            /// <summary>
            /// The icon, ongoing flag, content intent and channel are accepted and dropped; Build
            /// keeps only the title and text.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetOngoing(bool ongoing) => this;

            public Builder SetContentIntent(PendingIntent intent) => this;

            public Builder SetChannelId(string channelId) => this;

            public Notification Build() => new Notification { Title = title, Text = text };
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant { }
}

namespace Microsoft.Maui
{
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Maui.Hosting;

    /// <summary>
    /// The Android application object of a MAUI app: OnCreate builds the MauiApp.
    /// </summary>
    public abstract class MauiApplication : Android.App.Application
    {
        protected MauiApplication(nint handle, Android.Runtime.JniHandleOwnership ownership) { }

        public static MauiApplication Current { get; private set; }

        public IServiceProvider Services { get; private set; }

        public IApplication Application { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    /// <summary>
    /// The activity that shows a MAUI app: OnCreate makes the app's window, OnStop and OnRestart
    /// send it to the background and back.
    /// </summary>
    public class MauiAppCompatActivity : Android.App.Activity
    {
        IWindow window;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            window = MauiApplication.Current.Application.CreateWindow(new Microsoft.Maui.ActivationState(new Microsoft.Maui.MauiContext(MauiApplication.Current.Services)));
            window.Created();
            window.Activated();
        }

        protected override void OnStop()
        {
            window.Deactivated();
            window.Stopped();
        }

        protected override void OnRestart()
        {
            window.Resumed();
            window.Activated();
        }

        protected override void OnDestroy()
        {
            window.Destroying();
        }
    }
}
