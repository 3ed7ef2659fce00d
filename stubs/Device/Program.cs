// Stand-in for the Android device: the console entry. `dotnet run --project stubs/Device [-- --data DIR]`, then one command a line (see README).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var i = Array.IndexOf(args, "--data");
            var dataDir = i >= 0 && i + 1 < args.Length ? args[i + 1] : Path.Combine(Path.GetTempPath(), "renlavel-device");
            var device = new Device(dataDir, startServer: !args.Contains("--no-server"));
            Console.WriteLine(device.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line.Trim());
                if (line.Trim() == "restart")
                {
                    // A new process on the same data folder; this one keeps the server and hands it the input.
                    Android.App.AndroidHost.Kill();
                    RunChild(dataDir);
                    break;
                }
                Console.WriteLine(device.Run(line));
            }
            device.Dispose();
        }

        private static void RunChild(string dataDir)
        {
            var start = new ProcessStartInfo(Environment.ProcessPath) { RedirectStandardInput = true, UseShellExecute = false };
            if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet") start.ArgumentList.Add(typeof(Program).Assembly.Location);
            foreach (var arg in new[] { "--data", dataDir, "--no-server" }) start.ArgumentList.Add(arg);
            using (var child = Process.Start(start))
            {
                string line;
                while (!child.HasExited && (line = Console.ReadLine()) != null)
                {
                    child.StandardInput.WriteLine(line);
                    child.StandardInput.Flush();
                    if (line.Trim() == "quit") break;
                }
                child.StandardInput.Close();
                child.WaitForExit();
            }
        }
    }
}
