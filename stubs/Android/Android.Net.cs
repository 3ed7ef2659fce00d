// Stand-in for Android.Net and Android.Locations (Mono.Android): URIs, and connectivity that the device console switches on and off.
using Android.App;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text) { _text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => System.Uri.TryCreate(_text, System.UriKind.Absolute, out var u) ? u.Scheme : null;
        public string Path => System.Uri.TryCreate(_text, System.UriKind.Absolute, out var u) ? (u.IsFile ? u.LocalPath : u.AbsolutePath) : _text;

        public override string ToString() => _text;
    }

    public enum ConnectivityType { Wifi = 1 }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected) { IsConnected = connected; }
        public bool IsConnected { get; }
    }

    /// <summary>Online as AndroidHost.SetOnline says: a connected Wi-Fi, or no active network.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => AndroidHost.Online ? new NetworkInfo(true) : null;
        public NetworkInfo GetNetworkInfo(ConnectivityType networkType) => new NetworkInfo(AndroidHost.Online && networkType == ConnectivityType.Wifi);
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object { }
}
