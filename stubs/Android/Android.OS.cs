// Stand-in for Android.OS and Android.Manifest (Mono.Android): bundles, parcels, permission names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _map = new Dictionary<string, object>();

        public static Bundle Empty { get; } = new Bundle();

        internal void Put(string key, object value) { lock (_map) _map[key] = value; }
        internal object Get(string key) { lock (_map) return _map.TryGetValue(key, out var v) ? v : null; }

        public void PutString(string key, string value) => Put(key, value);
        public string GetString(string key) => Get(key) as string;
        public void PutInt(string key, int value) => Put(key, value);
        public int GetInt(string key) => Get(key) is int i ? i : 0;

        public override string ToString()
        {
            lock (_map) return "Bundle[{" + string.Join(", ", _map.Select(p => p.Key + "=" + p.Value)) + "}]";
        }
    }

    /// <summary>Values written in order and read back in the same order.</summary>
    public sealed class Parcel : Java.Lang.Object
    {
        private readonly List<object> _values = new List<object>();
        private int _position;

        private Parcel() { }

        public void WriteInt(int val) => _values.Add(val);
        /// <summary>
        /// Reading past the last value, or reading a type other than the one written, throws here.
        /// Android's Parcel reads raw bytes and throws for neither.
        /// </summary>
        public int ReadInt() => (int)_values[_position++];
        public void WriteString(string val) => _values.Add(val);
        public string ReadString() => (string)_values[_position++];
    }

    [Flags]
    public enum ParcelableWriteFlags { }

    public interface IParcelable
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }
}

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string Camera = "android.permission.CAMERA";
        }
    }
}
