using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Genetics.Attributes;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renlavel.Android.Tests
{
    /// <summary>
    /// Each test gets a new device with an empty data folder, the content server on the app's port,
    /// and the app started from its launcher. Run checks that the screen's [Splice] fields are bound.
    /// </summary>
    public abstract class DeviceTestBase : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "renlavel-test-" + Guid.NewGuid().ToString("N"));
        protected readonly Device Device;
        protected string Screen;

        protected DeviceTestBase()
        {
            Device = new Device(DataDir);
            Screen = Device.Start();
        }

        protected string Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Screen = Device.Run(command);
                Assert.DoesNotContain("error: ", Screen);
                AssertSpliced(AndroidHost.CurrentActivity);
            }
            return Screen;
        }

        /// <summary>From a new device to the venue list: through the first-run tutorial.</summary>
        protected string ToVenueList() => Run("tap CloseButton");

        private static void AssertSpliced(object screen)
        {
            if (screen == null) return;
            for (var type = screen.GetType(); type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Where(f => f.GetCustomAttribute<SpliceAttribute>() != null))
                    Assert.True(field.GetValue(screen) != null, type.Name + "." + field.Name + " is not bound");
        }

        public void Dispose()
        {
            Device.Dispose();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
