using System;

namespace Fluid.Common
{
    public static class WeakEventExtension
    {
        /// <summary>
        /// Subscribes a handler that holds the target weakly and unsubscribes once it is collected.
        /// </summary>
        public static void SetWeakHandler<T>(this T target, Action<EventHandler> add, Action<EventHandler> remove, Action<T, EventArgs> handler) where T : class
        {
            var reference = new WeakReference<T>(target);
            EventHandler weakHandler = null;
            weakHandler = (sender, e) =>
            {
                if (reference.TryGetTarget(out var t))
                    handler(t, e);
                else
                    remove(weakHandler);
            };
            add(weakHandler);
        }
    }
}
