// Stand-in for Firebase (Firebase, Firebase.Analytics): events are written to the console.
using System;
using Android.Content;
using Android.OS;

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        private FirebaseApp() { }
        public static FirebaseApp GetInstance(string name) => new FirebaseApp();
    }
}

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private FirebaseAnalytics() { }
        public static FirebaseAnalytics GetInstance(Context context) => new FirebaseAnalytics();
        /// <summary>
        /// This only prints the event, whereas Firebase Analytics records it.
        /// </summary>
        public void LogEvent(string name, Bundle @params) => Console.WriteLine($"[Firebase] {name} {@params}");
    }
}
