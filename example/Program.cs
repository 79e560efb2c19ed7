// The start: `dotnet run --project example -- <flow> [args]` plays the engine's part for one flow of
// the app (registers the scenes it loads, points the server settings at the in-process backend
// stand-in, runs frames until the flow ends) and prints the outcome.
using System;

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
    }
}
