// Stand-in for the Android device: starts the content server and the app as Android would, and turns typed commands into touches, sensor input and screen readings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Widget;
using Renlavel.Android;
using Renlavel.Android.Constants;

namespace Stubs
{
    public class Device : IDisposable
    {
        public ContentServer Server { get; }

        public Device(string dataDir, string contentDir = null, bool startServer = true)
        {
            AndroidHost.DataDir = dataDir;
            AndroidHost.Logcat = null;
            if (startServer)
                Server = new ContentServer(contentDir, new Uri(Settings.ServerUrl).Port, Settings.ApiUsername, Settings.ApiPassword);
        }

        /// <summary>Starts the server, then the app: the Application, then the MainLauncher activity.</summary>
        public string Start()
        {
            Server?.Start();
            // A new process: the app's statics start empty, as Android gives them (tests start many devices in one process).
            AndroidApplication.Container = null;
            AndroidApplication.BeaconIntroMessageShown = false;
            var launcher = typeof(AndroidApplication).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            typeof(AndroidHost).GetMethod(nameof(AndroidHost.Start)).MakeGenericMethod(typeof(AndroidApplication), launcher).Invoke(null, null);
            return Settle();
        }

        /// <summary>Runs one command line and returns what the screen shows once the app is idle.</summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string Rest(int from) => string.Join(" ", words.Skip(from));
            int Int(int i) => int.Parse(words[i], CultureInfo.InvariantCulture);
            bool done;
            switch (words[0].ToLowerInvariant())
            {
                case "screen": done = true; break;
                case "tap": done = Tap(Rest(1)); break;
                case "item": done = AndroidHost.ClickItem(Int(1)); break;
                case "child": done = AndroidHost.ClickChild(Int(1), Int(2)); break;
                case "back": done = AndroidHost.Back(); break;
                case "dialog": done = AndroidHost.PressDialogButton(Rest(1)); break;
                case "page": done = AndroidHost.Page(Int(1)); break;
                case "marker": done = AndroidHost.TapMarker(Int(1)); break;
                case "qr": done = AndroidHost.FeedQr(Rest(1)); break;
                case "beacon": done = AndroidHost.FeedBle(Guid.Parse(words[1]), Int(2), Int(3)) > 0; break;
                case "seek": done = AndroidHost.FindView(words[1]) is SeekBar bar && AndroidHost.Seek(bar, Int(2)); break;
                case "pref": done = AndroidHost.SetPreference(words[1], Rest(2)); break;
                case "wait": System.Threading.Thread.Sleep(Int(1)); done = true; break;
                case "offline": AndroidHost.SetOnline(false); Server?.Stop(); done = true; break;
                case "online": Server?.Start(); AndroidHost.SetOnline(true); done = true; break;
                case "restart": AndroidHost.Kill(); return Start();
                default: return "unknown command: " + words[0];
            }
            var screen = Settle();
            return done ? screen : "(nothing took '" + line.Trim() + "')\n" + screen;
        }

        private static bool Tap(string target)
        {
            var view = AndroidHost.FindView(target);
            return view != null ? AndroidHost.Tap(view) : AndroidHost.SelectMenuItem(target);
        }

        private string Settle()
        {
            AndroidHost.WaitIdle(300, 20000);
            return Screen();
        }

        /// <summary>The current activity, its shown views with ids and texts, its menu, map markers and open dialogs.</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            var activity = AndroidHost.CurrentActivity;
            text.AppendLine("== " + (activity?.GetType().Name ?? "(no activity)"));
            foreach (var (depth, view) in AndroidHost.VisibleViews())
            {
                var id = view.Id > 0 ? AndroidHost.IdName(view.Id) : null;
                var shown = AndroidHost.TextOf(view);
                if (id == null && string.IsNullOrEmpty(shown)) continue;
                text.Append(new string(' ', 2 * depth)).Append(view.GetType().Name);
                if (id != null) text.Append(" #").Append(id);
                if (!string.IsNullOrEmpty(shown)) text.Append(" \"").Append(shown.Replace("\n", " ")).Append('"');
                if (!view.Enabled) text.Append(" (disabled)");
                text.AppendLine();
            }
            if (AndroidHost.MenuItems.Count > 0) text.AppendLine("menu: " + string.Join(", ", AndroidHost.MenuItems));
            var markers = AndroidHost.Markers;
            for (var i = 0; i < markers.Count; i++) text.AppendLine("marker " + i + ": " + markers[i].Title + (markers[i].Snippet == null ? "" : " | " + markers[i].Snippet));
            if (AndroidHost.Scanning) text.AppendLine("camera: scanning for a QR code");
            foreach (var dialog in AndroidHost.Dialogs) text.AppendLine("dialog: " + AndroidHost.Describe(dialog));
            foreach (var error in AndroidHost.Errors) text.AppendLine("error: " + error.GetType().Name + ": " + error.Message);
            return text.ToString().TrimEnd();
        }

        public void Dispose()
        {
            AndroidHost.Kill();
            Server?.Stop();
        }
    }
}
