using Android.App;
using Android.Content;
using Android.OS;
using CommunityToolkit.Mvvm.Messaging;
using IxteNex.Classes;
using IxteNex.Droid;

namespace IxteNex;

[Activity(MainLauncher = true)]
public class MainActivity : MauiAppCompatActivity
{
    /// <summary>
    /// BackgroundLocation only sends messages; the location service is started and stopped here
    /// because an Android service needs a context to run from.
    /// </summary>
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        WeakReferenceMessenger.Default.Register<StartServiceMessage>(this, (r, m) =>
        {
            StartService(new Intent(this, typeof(AndroidLocationService)));
        });
        WeakReferenceMessenger.Default.Register<StopServiceMessage>(this, (r, m) =>
        {
            StopService(new Intent(this, typeof(AndroidLocationService)));
        });
    }

    protected override void OnDestroy()
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        base.OnDestroy();
    }
}
