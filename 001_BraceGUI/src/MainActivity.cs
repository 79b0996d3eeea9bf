/*
 * Launcher activity for the MAUI app on Android. The listed size, orientation, UI mode and density
 * changes are handled without recreating the activity.
 */
using Android.App;
using Android.Content.PM;

namespace BraceGUI;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
}
