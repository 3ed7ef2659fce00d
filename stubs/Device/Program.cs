// Stand-in for the Android device: the console entry. `dotnet run --project stubs/Device [-- --data DIR]`, then one command a line (see README).
using System;
using System.IO;

namespace Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var i = Array.IndexOf(args, "--data");
            var dataDir = i >= 0 && i + 1 < args.Length ? args[i + 1] : Path.Combine(Path.GetTempPath(), "renlavel-device");
            using (var device = new Device(dataDir))
            {
                Console.WriteLine(device.Start());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    Console.WriteLine("> " + line.Trim());
                    Console.WriteLine(device.Run(line));
                }
            }
        }
    }
}
