/*
 * Android entry point; the runtime calls CreateMauiApp, which hands app construction to
 * MauiProgram.
 */
using Android.App;
using Android.Runtime;

namespace IxteNex;

[Application]
public class MainApplication : MauiApplication
{
	public MainApplication(nint handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
	}

	protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
