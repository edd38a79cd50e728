/*
 * App-wide static values plus the application's lifecycle and error hooks. Startup awaits
 * ClassMain work, and both exception handlers pass the exception's message and stack trace to
 * ClassMain.LogError together with the operator id.
 */
using IxteNex.Classes;

namespace IxteNex
{
    public partial class App : Application
    {
        public static string identifierForVendor = "";

        public static string CurrentMountainID;
        public static string CurrentStudentID;
        public static string SchoolID = "dT-C8sJLKT";
        public static string PlatformVersion = "3.3.3";
        public static bool licenseUpdateAvailable = false;

        /// <summary>
        /// Awaits ClassMain.DeleteOldCacheFiles; because the method is async void, no caller can
        /// await its completion.
        /// </summary>
        async private void OnAppStart()
        {
            await ClassMain.DeleteOldCacheFiles();
        }

        async private void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception ex = (Exception)args.ExceptionObject;

            // The message and stack trace are joined by "~~~" so that both travel as one log text.
            await ClassMain.LogError("App.Xaml.cs", OperatorUnique, ex.Message + "~~~" + ex.StackTrace);
        }
        async private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs args)
        {
            Exception ex = args.Exception;

            await ClassMain.LogError("App.Xaml.cs", OperatorUnique, ex.Message + "~~~" + ex.StackTrace);
        }
        protected override async void OnStart()
        {
            await ClassMain.StartConnectionWatcher();
        }
    }
}
