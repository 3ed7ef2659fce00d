/*
 * Diffs and reapplies 64-bit flag masks; base 1100 and merged 1010 give added 0010 and removed
 * 0100, and merging those restores 1010.
 */
namespace Fluid.Common
{
  public class BitMask
  {
    public const long All = -1;
    public const long None = 0;

    public static long GetAddedMask(long baseMask, long mergedMask) => mergedMask & ~baseMask;

    public static long GetRemovedMask(long baseMask, long mergedMask) => baseMask & ~mergedMask;

    public static long GetMergedMask(long baseMask, long addedMask, long removedMask) =>
      (baseMask | addedMask) & ~removedMask;
  }
}
