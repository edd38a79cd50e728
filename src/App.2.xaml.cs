using IxteNex.Classes;

namespace IxteNex
{
    public partial class App : Application
    {
        public static string identifierForVendor = "";

        public static string OperatorUnique = "hi_5pSFplTKS5";
         
        public static string CurrentMountainID;
        public static string CurrentStudentID;
        public static string SchoolID = "dT-C8sJLKT";
        public static string PlatformVersion = "3.3.3";
        public static bool licenseUpdateAvailable = false;

        public App()
        {
            // Registered before InitializeComponent so a crash while building the first page is
            // still logged.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            // Only fires when a faulted task with an unread exception is finalized, so the log can
            // arrive well after the failure.
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            InitializeComponent();

            string[] Drives = ClassMain.GetLogicalDrives();
            // A C: or Z: drive marks a desktop or dev machine, which opens DevPage instead of a
            // login page.
            if (Drives.Contains("C:\\") || Drives.Contains("Z:\\"))
            {
                MainPage = new NavigationPage(new DevPage());
            }
            else
            {

                switch (App.operatingSystem)
                {
                    case "Android":
                        MainPage = new NavigationPage(new AndroidAccountLoginPage());
                        OnAppStart();
                        break;
                    case "iOS":
                        MainPage = new NavigationPage(new IOSAccountLoginPage());
                        OnAppStart();
                        break;
                    case "Windows":
                        // Windows skips OnAppStart, so the cache is never cleared there.
                        MainPage = new NavigationPage(new DevPage());
                        break;
                    default:
                        MainPage = new NavigationPage(new AccountLoginPage());
                        OnAppStart();
                        break;
                }
            }
        } 
        /// <summary>
        /// async void so the constructor can start cache cleanup without waiting; an exception here
        /// reaches the unhandled-exception handler.
        /// </summary>
        async private void OnAppStart()
        {
            await ClassMain.DeleteOldCacheFiles();
        }

        async private void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception ex = (Exception)args.ExceptionObject;

            // Message and stack trace are joined with "~~~" into one string for the log.
            await ClassMain.LogError("App.Xaml.cs", OperatorUnique, ex.Message + "~~~" + ex.StackTrace);
        }
        async private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs args)
        {
            Exception ex = args.Exception;

            await ClassMain.LogError("App.Xaml.cs", OperatorUnique, ex.Message + "~~~" + ex.StackTrace);
        }
        protected override async void OnStart()
        {
            // Runs on every launch, after the constructor has already chosen MainPage.
            await ClassMain.StartConnectionWatcher();
        }
    }
}
