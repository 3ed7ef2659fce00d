/*
 * Launcher entry point that does nothing but start LaunchActivity; NoHistory keeps it off the back
 * stack once the user has left it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "@string/ApplicationTitle", Theme = "@style/SplashTheme", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            StartActivity(new Intent(Application.Context, typeof(LaunchActivity)));
        }
    }
}
