/*
 * Receives intents with the BLE_RECEIVED action and reads the node id and client flag from their
 * extras. It forwards these to the receiving context, which must implement BleDataInterface. Any
 * failure is only printed to the console.
 */
using System;

using Android.Content;
using Android.Views;

namespace Renlavel.Android.Logic
{
    [BroadcastReceiver(Enabled = true)]
    public class BleBroadcastReceiver : BroadcastReceiver
    {
        public interface BleDataInterface
        {
            void OnBleScanned(string nodeId, bool isClient);
        }

        /// <summary>
        /// Senders must set exactly this action. BleScanManager does, and the receiver ignores
        /// other actions.
        /// </summary>
        public static readonly string BLE_RECEIVED = "com.cydanor.BLE_RECEIVED";

        private BleDataInterface mInterface;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == BLE_RECEIVED)
            {
                try
                {
                    string nodeId = intent.GetStringExtra("nodeId");
                    // When the extra is missing, the node is treated as a client.
                    bool isClient = intent.GetBooleanExtra("isClient", true);
                    // The context must implement BleDataInterface; the cast throws otherwise, and
                    // that exception is logged by the catch below.
                    mInterface = (BleDataInterface)context;

                    // A null context casts to null, and the null-conditional call then does
                    // nothing.
                    mInterface?.OnBleScanned(nodeId, isClient);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
