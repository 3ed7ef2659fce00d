using Android.Util;

namespace Fluid.Android
{
    /// <summary>
    /// An LRU cache holding at most an eighth of the memory the runtime may use, in KB.
    /// </summary>
    public class MemoryLimitedLruCache : LruCache
    {
        public MemoryLimitedLruCache() : base((int)(Java.Lang.Runtime.GetRuntime().MaxMemory() / 1024 / 8))
        {
        }
    }
}
