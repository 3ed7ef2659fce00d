/*
 * Runs a low-latency BLE scan with no filters and checks each advertisement itself. An
 * advertisement is kept only when its UUID equals Settings.BeaconUUID and its major equals the
 * current client's. Its minor then resolves either to the client or to the first item below it
 * with that minor. The chosen node id and a client flag go out as a local broadcast to
 * BleBroadcastReceiver. Start must run first, because results are matched against the client it
 * stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.Content;

using Renlavel.Android.Constants;
using Renlavel.Android.ViewModels;
using Renlavel.Android.Helpers;

namespace Renlavel.Android.Logic 
{
    public class BleScanManager : ScanCallback 
    {
        #region Fields

        private readonly Context _context;
        private readonly BluetoothAdapter _adapter;
        private ClientViewModel _clientViewModel;
        private bool _scanning;

        #endregion

        #region ctor

        public BleScanManager(Context context) : base()
        {
            _context = context;
            var bluetoothManager = (BluetoothManager)_context.GetSystemService(Context.BluetoothService);
            _adapter = bluetoothManager.Adapter;
        }
        #endregion

        #region Public Methods

        public void Start(ClientViewModel client)
        {
            // The client is stored before the early returns. A later Start during a running scan
            // therefore still switches the client that results are matched against.
            _clientViewModel = client;

            // The LE scanner can be null, for example while Bluetooth is off. No scan starts then.
            if (_adapter.BluetoothLeScanner == null)
                return;

            if (_scanning)
                return;
            
            BluetoothLeScanner scanner = _adapter.BluetoothLeScanner;
            _scanning = true;

            // An empty filter list delivers every advertisement, and matching happens in
            // OnScanResult.
            scanner.StartScan(new List<ScanFilter>(), new ScanSettings.Builder().SetScanMode(ScanMode.LowLatency).Build(), this);
        }
        #endregion

        public override void OnScanFailed([GeneratedEnum] ScanFailure errorCode) => base.OnScanFailed(errorCode);

        public override void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
        {
            var scanRecord = result.ScanRecord.GetBytes();

            if (BleScanHelper.GetGuidFromBle(scanRecord) == Settings.BeaconUUID)
            {
                int major = BleScanHelper.GetMajor(scanRecord);
                int minor = BleScanHelper.GetMinor(scanRecord);

                // A failed parse leaves 0, so a non-numeric BeaconMajor matches only beacons with
                // major 0.
                Int32.TryParse(_clientViewModel.BeaconMajor, out int clientMajor);
                if (clientMajor != major)
                {
                    //Beacon not from one of ours
                    return;
                }

                // As with the major, a non-numeric BeaconMinor parses to 0.
                Int32.TryParse(_clientViewModel.BeaconMinor, out int clientMinor);
                ListableNodeViewModel nodeViewModel = _clientViewModel;
                bool isClient = true;

                if (minor != clientMinor)
                {
                    //Check if client has item in children tree
                    //Ble msg for item
                    List<ItemViewModel> nodesFromMinor = _clientViewModel.GetDescendants<ItemViewModel>(false, node => node.BeaconMinor ==minor.ToString());

                    if (!nodesFromMinor.Any())
                        return;

                    // When several items share the minor, the first found is reported.
                    nodeViewModel = nodesFromMinor.First();
                    isClient = false;
                }

                Intent intent = new Intent(_context, typeof(BleBroadcastReceiver));
                intent.SetAction(BleBroadcastReceiver.BLE_RECEIVED);
                intent.PutExtra("nodeId", nodeViewModel.Node.Id.ToString());
                intent.PutExtra("isClient", isClient);

                // The local broadcast is delivered only to receivers registered within this app.
                LocalBroadcastManager.GetInstance(_context).SendBroadcast(intent);
            }

            // The base handler runs for every result, whether it matched or not.
            base.OnScanResult(callbackType, result);
        }
    }
}
