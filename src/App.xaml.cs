/*
 * Holds app-wide values as static members and, at start-up, copies the saved login state from
 * Preferences into them. Each saved value has a property that reads or writes one Preferences key,
 * and a Remove method that writes the getter's default back, so a removed value looks the same as
 * one never saved. The constructor picks the first page from the stored login flag.
 */
using IxteNex.Classes;

namespace IxteNex
{
    public partial class App : Application
    {
        public static readonly string appURL = Functions.URL;
        public static readonly string apiKey = Functions.Key;
        public const string AppName = "SnowHub CALLELOR";
        public static bool IsUserLoggedIn { get; set; }
        public static string UserPhone { get; set; }
        public static string OperatorUnique { get; set; }
        public static string UserVersion { get; set; }
        public static string ForemanAccessPassword { get; set; }


        public App()
        {
            // The handlers are attached before InitializeComponent, so errors raised during the
            // rest of start-up also reach them.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            InitializeComponent();

            // These are one-time copies: writing a Save property later does not change these
            // statics unless they are set again.
            IsUserLoggedIn = IsUserLoggedInSave;
            UserPhone = UserPhoneSave;
            OperatorUnique = OperatorUniqueSave;
            ForemanAccessPassword = ForemanAccessPasswordSave;

            // The App is made once a process, so no location service of this process runs yet.
            Preferences.Default.Set("LocationServiceRunning", false);

            UserVersion = "3.7";

            // On a first install the flag key is absent, so the getter returns false and the user
            // starts on LoginPage. Both choices are wrapped in a NavigationPage so later pages can
            // be pushed.
            if (IsUserLoggedIn == false)
            {
                MainPage = new NavigationPage(new LoginPage());
            }
            else
            {
                MainPage = new NavigationPage(new MainPage());
            }
            OnAppStart();
        }


        public static string OperatorUniqueSave
        {
            get
            {
                // An unset key yields "0", the same value RemoveOperatorUniqueSave writes.
                return Preferences.Default.Get<string>("OperatorUniqueSave", "0");
            }
            set
            {
                Preferences.Default.Set<string>("OperatorUniqueSave", value);
            }
        }
        public static void RemoveOperatorUniqueSave()
        {
            Preferences.Default.Set<string>("OperatorUniqueSave", "0");
        }


        public static string UserPhoneSave
        {
            get
            {
                return Preferences.Default.Get<string>("UserPhoneSave", "0");
            }
            set
            {
                Preferences.Default.Set<string>("UserPhoneSave", value);
            }
        }
        public static void RemoveUserPhone()
        {
            Preferences.Default.Set<string>("UserPhoneSave", "0");
        }







        public static bool IsUserLoggedInSave
        {
            get
            {
                return Preferences.Default.Get<bool>("IsUserLoggedInSave", false);
            }
            set
            {
                Preferences.Default.Set<bool>("IsUserLoggedInSave", value);
            }
        }
        public static void RemoveUserLoggedInSave()
        {
            Preferences.Default.Set<bool>("IsUserLoggedInSave", false);
        }


        public static string ForemanAccessPasswordSave
        {
            get
            {
                return Preferences.Default.Get<string>("ForemanAccessPasswordSave", "0");
            }
            set
            {
                Preferences.Default.Set<string>("ForemanAccessPasswordSave", value);
            }
        }
        public static void RemoveForemanAccessPassword()
        {
            Preferences.Default.Set<string>("ForemanAccessPasswordSave", "0");
        }




        protected override void OnSleep()
        {
        }

        /// <summary>
        /// Only resume is forwarded; OnSleep does nothing.
        /// </summary>
        protected override void OnResume()
        {
            MessagingService.NotifyAppResumed();
        }
    }
}
