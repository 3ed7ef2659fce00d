/*
 * Lets a plain Action be posted to a SynchronizationContext by wrapping it in a callback that
 * ignores the null state.
 */
using System;
using System.Threading;

namespace Fluid.Common
{
    public static class SynchronizationContextExtension
    {
        public static void Post(this SynchronizationContext context, Action action) => context.Post(state => action(), null);
    }
}
