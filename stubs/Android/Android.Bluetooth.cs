// Stand-in for Android.Bluetooth and Android.Bluetooth.LE (Mono.Android): a scanner whose results the device console feeds as iBeacon advertisements.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Bluetooth
{
    public class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter { get; } = new BluetoothAdapter();
    }

    public class BluetoothAdapter : Java.Lang.Object
    {
        public LE.BluetoothLeScanner BluetoothLeScanner { get; } = new LE.BluetoothLeScanner();
    }
}

namespace Android.Bluetooth.LE
{
    public class BluetoothLeScanner : Java.Lang.Object
    {
        internal static readonly List<ScanCallback> Scans = new List<ScanCallback>();

        /// <summary>
        /// Filters and settings are ignored, unlike Android, which reports only advertisements that
        /// match the filters.
        /// </summary>
        public void StartScan(IList<ScanFilter> filters, ScanSettings settings, ScanCallback callback)
        {
            lock (Scans) if (!Scans.Contains(callback)) Scans.Add(callback);
        }
    }

    public class ScanFilter : Java.Lang.Object { }

    public enum ScanMode { LowLatency = 2 }

    public enum ScanCallbackType { AllMatches = 1 }

    public enum ScanFailure { }

    public class ScanSettings : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetScanMode(ScanMode scanMode) => this;
            public ScanSettings Build() => new ScanSettings();
        }
    }

    public class ScanRecord : Java.Lang.Object
    {
        private readonly byte[] _bytes;
        internal ScanRecord(byte[] bytes) { _bytes = bytes; }
        public byte[] GetBytes() => _bytes;
    }

    public class ScanResult : Java.Lang.Object
    {
        internal ScanResult(byte[] record) { ScanRecord = new ScanRecord(record); }
        public ScanRecord ScanRecord { get; }
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result) { }
        public virtual void OnScanFailed([GeneratedEnum] ScanFailure errorCode) { }
    }
}
