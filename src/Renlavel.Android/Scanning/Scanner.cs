/*
 * Opens a ZXing camera scanner that decodes only QR codes, then extracts a client id and a node id
 * from the scanned text. A null scan result returns null with no dialog. A code missing either id
 * shows an error alert and also returns null. Otherwise both ids come back in a ScanResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;

using Fluid.Common;
using Fluid.Logging;
using Renlavel.Android.Fragments;
using Renlavel.Android.Model.Dialog;
using Renlavel.Android.Helpers;

using ZXing;
using ZXing.Mobile;

namespace Renlavel.Android.Scanning
{
    public class Scanner
    {
        public static async Task<ScanResult> Show(Activity activity, string topText)
        {
            MobileBarcodeScanningOptions scanOptions = new MobileBarcodeScanningOptions();
            // Limiting the formats to QR_CODE means other barcode types are not decoded.
            scanOptions.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE };

            MobileBarcodeScanner scanner = new MobileBarcodeScanner();
            scanner.TopText = topText;

            ZXing.Result scanResult = await scanner.Scan(scanOptions);
            if (scanResult == null)
                return null;

            Guid? clientId, nodeId;
            UrlHelper.ExtractIdsFromQrUrl(scanResult.Text, out clientId, out nodeId);

            // Both ids are required; a code holding no id yields neither, is treated as invalid and
            // is reported to the user.
            if (!clientId.HasValue || !nodeId.HasValue)
            {
                AlertDialogFragment fragment =
                    new AlertDialogFragment(new AlertDialogItem(
                        activity.GetString(Resource.String.TID_Dlg_Scan_Error_Title),
                        activity.GetString(Resource.String.TID_Dlg_Scan_Error), "Ok"));
                // The alert is shown on the given activity's fragment manager under the tag
                // "Error".
                fragment.Show(activity.FragmentManager, "Error");
                return null;

            }
            return new ScanResult
            {
                ClientId = clientId.Value,
                NodeId = nodeId.Value
            };
        }
    }

    
    /// <summary>
    /// Filled only by Show after both ids were found in the QR text.
    /// </summary>
    public class ScanResult
    {
        public Guid ClientId { get; set; }
        public Guid NodeId { get; set; }
    }
}
