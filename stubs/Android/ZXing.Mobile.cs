// Stand-in for ZXing.Net.Mobile (ZXing.Mobile, ZXing.Net.Mobile.Android): the camera sees what the device console feeds (AndroidHost.FeedQr).
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }

    public class MobileBarcodeScanner
    {
        private static TaskCompletionSource<Result> s_open;

        public static void Initialize(Application app) { }

        public string TopText { get; set; }

        /// <summary>Waits until the camera sees a code (its Result) or the user goes back (null).</summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var scan = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (typeof(MobileBarcodeScanner))
            {
                s_open?.TrySetResult(null);
                s_open = scan;
            }
            return scan.Task;
        }

        internal static bool IsOpen
        {
            get { lock (typeof(MobileBarcodeScanner)) return s_open != null; }
        }

        /// <summary>Ends the open scan with a result for text, or null (cancelled) when text is null.</summary>
        internal static bool Close(string text)
        {
            TaskCompletionSource<Result> scan;
            lock (typeof(MobileBarcodeScanner))
            {
                scan = s_open;
                s_open = null;
            }
            return scan != null && scan.TrySetResult(text == null ? null : new Result(text, null, null, BarcodeFormat.QR_CODE));
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    /// <summary>Named by the app's imports only.</summary>
    public static class PermissionsHandler { }
}
