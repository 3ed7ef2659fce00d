using System;
using System.Linq;

namespace Renlavel.Android.Helpers
{
    /// <summary>
    /// Reads an iBeacon advertisement: after the prefix 0x02 0x15 come the 16 bytes of the UUID,
    /// then major and minor, two bytes each, big-endian.
    /// </summary>
    public static class BleScanHelper
    {
        private static int PrefixIndex(byte[] scanRecord)
        {
            for (var i = 0; i + 22 < scanRecord.Length; i++)
            {
                if (scanRecord[i] == 0x02 && scanRecord[i + 1] == 0x15)
                    return i + 2;
            }
            return -1;
        }

        public static Guid GetGuidFromBle(byte[] scanRecord)
        {
            var start = PrefixIndex(scanRecord);
            if (start < 0)
                return Guid.Empty;

            var hex = string.Concat(scanRecord.Skip(start).Take(16).Select(b => b.ToString("x2")));
            return Guid.ParseExact(hex, "N");
        }

        public static int GetMajor(byte[] scanRecord) => ReadUInt16(scanRecord, 16);

        public static int GetMinor(byte[] scanRecord) => ReadUInt16(scanRecord, 18);

        private static int ReadUInt16(byte[] scanRecord, int offset)
        {
            var start = PrefixIndex(scanRecord);
            return start < 0 ? -1 : scanRecord[start + offset] * 0x100 + scanRecord[start + offset + 1];
        }
    }
}
