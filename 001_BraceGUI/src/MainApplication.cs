/*
 * Android application entry point that builds the MAUI app through MauiProgram.CreateMauiApp,
 * using the handle constructor the Android runtime needs.
 */
using Android.App;
using Android.Runtime;

namespace BraceGUI;

[Application]
public class MainApplication : MauiApplication
{
	public MainApplication(IntPtr handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
	}

	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
