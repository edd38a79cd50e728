// Stand-in for the MAUI Essentials services that the app calls. On plain net10.0 the package's
// versions throw NotImplementedInReferenceAssemblyException, so these classes, compiled into the app
// under the same full names, take their place (warning CS0436). Settings, read on each call:
//   IXTENEX_PREFS     file that keeps Preferences between starts (default: prefs.json in the app data folder)
//   IXTENEX_DATA      the app's data folder (default: ./phone-data); the cache folder is its cache/ subfolder
//   IXTENEX_POSITION  "latitude,longitude" that Geolocation reports (default: no fix)
//   IXTENEX_PHOTO     image file that the camera returns (default: the camera is cancelled)
// Launcher, PhoneDialer and Email print what the phone would open.
using System.Globalization;
using Microsoft.Maui.Devices.Sensors;
using Newtonsoft.Json;

namespace Microsoft.Maui.Storage
{
    public class Preferences
    {
        public static Preferences Default { get; } = new Preferences();

        static readonly object fileLock = new object();

        static string FilePath => Environment.GetEnvironmentVariable("IXTENEX_PREFS") ?? Path.Combine(FileSystem.AppDataDirectory, "prefs.json");

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        public T Get<T>(string key, T defaultValue)
        {
            lock (fileLock)
            {
                return Load().TryGetValue(key, out string value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
            }
        }

        public void Set<T>(string key, T value)
        {
            lock (fileLock)
            {
                var values = Load();
                values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Directory.CreateDirectory(Environment.GetEnvironmentVariable("IXTENEX_DATA") ?? Path.GetFullPath("phone-data")).FullName;

        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "cache")).FullName;
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }
}

namespace Microsoft.Maui.Media
{
    public class MediaPicker
    {
        public static MediaPicker Default { get; } = new MediaPicker();

        public bool IsCaptureSupported => true;

        public Task<Microsoft.Maui.Storage.FileResult> CapturePhotoAsync()
        {
            string photo = Environment.GetEnvironmentVariable("IXTENEX_PHOTO");
            Console.WriteLine(photo == null ? "[camera] cancelled (IXTENEX_PHOTO is not set)" : "[camera] photo " + photo);
            return Task.FromResult(photo == null ? null : new Microsoft.Maui.Storage.FileResult(photo));
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class Launcher
    {
        public static Task<bool> OpenAsync(string uri)
        {
            Console.WriteLine("[launcher] open " + uri);
            return Task.FromResult(true);
        }

        public static Task<bool> OpenAsync(Uri uri) => OpenAsync(uri.ToString());
    }

    /// <summary>
    /// The phone remembers what the user allowed in the preferences file, as Android keeps it
    /// between starts.
    /// </summary>
    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new()
        {
            return Task.FromResult(Microsoft.Maui.Storage.Preferences.Default.Get("permission." + typeof(T).Name, false) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        /// <summary>
        /// The user of this phone always allows what the app asks for.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new()
        {
            Microsoft.Maui.Storage.Preferences.Default.Set("permission." + typeof(T).Name, true);
            Console.WriteLine("[permission] " + typeof(T).Name + " allowed");
            return Task.FromResult(PermissionStatus.Granted);
        }

        public abstract class BasePermission { }

        public class LocationAlways : BasePermission { }
    }
}

namespace Microsoft.Maui.ApplicationModel.Communication
{
    public class PhoneDialer
    {
        public static PhoneDialer Default { get; } = new PhoneDialer();

        public bool IsSupported => true;

        public void Open(string number) => Console.WriteLine("[dialer] call " + number);
    }

    public class Email
    {
        public static Email Default { get; } = new Email();

        public bool IsComposeSupported => true;

        public Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine("[email] to " + string.Join(", ", message.To) + ": " + message.Subject);
            return Task.CompletedTask;
        }
    }
}

namespace Microsoft.Maui.Devices
{
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }
}

namespace Microsoft.Maui.Devices.Sensors
{
    public class Geolocation
    {
        public static Geolocation Default { get; } = new Geolocation();

        public static bool IsListeningForeground { get; private set; }

        public static event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged;

        public Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            string[] position = Environment.GetEnvironmentVariable("IXTENEX_POSITION")?.Split(',');
            if (position == null)
            {
                throw new FeatureNotEnabledException("No position: IXTENEX_POSITION is not set.");
            }
            return Task.FromResult(new Location(double.Parse(position[0], CultureInfo.InvariantCulture), double.Parse(position[1], CultureInfo.InvariantCulture), DateTimeOffset.Now));
        }

        /// <summary>
        /// Reports the position once when listening starts; this phone does not move.
        /// </summary>
        public static async Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request)
        {
            IsListeningForeground = true;
            LocationChanged?.Invoke(null, new GeolocationLocationChangedEventArgs(await Default.GetLocationAsync(new GeolocationRequest())));
            return true;
        }

        public static void StopListeningForeground() => IsListeningForeground = false;
    }
}

namespace Microsoft.Maui.Networking
{
    public class Connectivity
    {
        public static Connectivity Current { get; } = new Connectivity();

        /// <summary>
        /// This phone stays online, so the event is never raised.
        /// </summary>
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
