/*
 * Lazily replays a source sequence in an endless cycle, enumerating the source afresh on each
 * pass.
 */
using System.Collections;
using System.Collections.Generic;

namespace Fluid.Common
{
    /// <summary>
    /// Repeats the source for ever; an empty source gives nothing.
    /// </summary>
    public class LoopEnumerable<T> : IEnumerable<T>
    {
        private readonly IEnumerable<T> _source;

        public LoopEnumerable(IEnumerable<T> source)
        {
            _source = source;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // A consumer must stop on its own, for example with Take. Otherwise this loop never
            // ends for a non-empty source.
            while (true)
            {
                var any = false;
                // Each pass starts a new enumeration of the source, so any change to the source
                // between passes shows up in the next round.
                foreach (var item in _source)
                {
                    any = true;
                    yield return item;
                }
                // Without this check an empty source would spin in the outer loop forever without
                // yielding anything.
                if (!any)
                    yield break;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
