// Stand-in for Splunk Mint (Splunk.Mint): the session start and events are written to the console.
using System;
using Android.Content;

namespace Splunk.Mint
{
    public enum MintLogLevel { Info = 4 }

    public static class Mint
    {
        public static void InitAndStartXamarinSession(Context context, string apiKey) => Console.WriteLine("[Mint] session started");
        public static void LogEvent(string eventName, MintLogLevel logLevel) => Console.WriteLine($"[Mint] {logLevel} {eventName}");
    }
}
