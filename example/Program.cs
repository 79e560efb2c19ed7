// The start: `dotnet run --project example -- <flow> [args]` plays the engine's part for one flow of
// the app (registers the scenes it loads, points the server settings at the in-process backend
// stand-in, runs frames until the flow ends) and prints the outcome.
using System;
using System.Linq;
using StandInServer;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string flow = args.Length > 0 ? args[0] : "";
            switch (flow)
            {
                case "login":
                    return LoginStart.Run(args);
                case "light":
                    return LightStart.Run(args);
                case "videomaker":
                    return VideoMakerStart.Run(args);
                default:
                    Console.Error.WriteLine("usage: dotnet run --project example -- login | light <hexId> | videomaker --hexId <id> --outputFolderPath <dir>");
                    return 2;
            }
        }

        /// <summary>What every start does first: starts the backend stand-in, resets the engine (its log echoed with --logs) and prints the stand-in's URL, which it returns.</summary>
        internal static string StartServerAndEngine(BackendServer server, string[] args)
        {
            string baseUrl = server.Start();
            Host.Reset();
            Host.EchoLogs = args.Contains("--logs");
            Console.WriteLine("Backend stand-in at " + baseUrl);
            return baseUrl;
        }

        /// <summary>The value after an option: null when the option is absent, "" when no value follows it.</summary>
        internal static string Option(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            return i < 0 ? null : (i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[i + 1] : "");
        }
    }
}
