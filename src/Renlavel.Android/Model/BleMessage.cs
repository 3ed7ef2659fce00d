/*
 * Pairs a node id string with a flag marking a client.
 */
using System;

namespace Renlavel.Android.Model
{
    public struct BleMessage
    {
        public String NodeId { get; set; }

        public bool IsClient { get; set; }
    }
}
