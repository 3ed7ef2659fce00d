/*
 * These are shared test helpers. TestLanguage supplies three languages that a module initializer
 * registers before any test runs. UiContext is a single-thread SynchronizationContext that runs
 * posted callbacks in order. The assembly attribute runs the tests one at a time.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using Fluid.Localization;
using Xunit;

// GlobalContainer, Localization, LoggerManager and Sequencer hold static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fluid.Tests
{
    public class TestLanguage : Language
    {
        public static readonly TestLanguage En = new TestLanguage(1, "English", "en", "eng");
        public static readonly TestLanguage De = new TestLanguage(2, "Deutsch", "de", "deu");
        public static readonly TestLanguage Fr = new TestLanguage(3, "Français", "fr", "fra");

        /// <summary>
        /// The two-letter code fills two base parameters, and the last two are passed as null.
        /// </summary>
        private TestLanguage(int id, string name, string two, string three) : base(id, name, two, two, three, null, null) { }

        /// <summary>
        /// ModuleInitializer runs Setup when the assembly loads, before any test reads
        /// Language.All.
        /// </summary>
        [ModuleInitializer]
        internal static void Setup() => Initialize<TestLanguage>();
    }

    /// <summary>One thread that runs what is posted to it in order, like a UI thread.</summary>
    public sealed class UiContext : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        public readonly Thread Thread;

        public UiContext()
        {
            Thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                // The thread installs itself as the current context, then blocks on the queue and
                // runs each callback in post order.
                foreach (var (callback, state) in _queue.GetConsumingEnumerable()) callback(state);
            }) { IsBackground = true };
            Thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));
    }
}
