// `light <hexId>`: the light AR viewer against the backend stand-in: the land's experience fetched by its hex
// id, the Fake AR session and plane detection, the environment loaded and the player character placed (or the
// error dialog). Options: --frames <n> (the frame budget), --logs (echo the engine log).
using System;
using System.Linq;
using LorlaRo;
using StandInServer;
using UnityEngine;

namespace Example
{
    public static class LightStart
    {
        /// <summary>
        /// Returns 2 on a usage error, 0 when the flow ends with the player character placed, and 1
        /// otherwise. That includes a flow ended by an open dialog, as well as a frame budget that
        /// runs out.
        /// </summary>
        public static int Run(string[] args)
        {
            // args[0] is the command word, so the hex id must be args[1] and must not look like an
            // option; for example "light --frames 10" prints the usage and returns 2.
            if (args.Length < 2 || args[1].StartsWith("--"))
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- light <hexId>");
                return 2;
            }
            // With no --frames option the budget is 1800 frames; a value that is not an integer
            // makes int.Parse throw before the server starts.
            int frames = int.Parse(Program.Option(args, "--frames") ?? "1800");

            using (BackendServer server = new BackendServer())
            {
                // The server lives only inside this using block, so every step up to the return
                // runs while it still answers requests.
                string baseUrl = Program.StartServerAndEngine(server, args);
                Host.FrameSleepMs = 5;
                // The scene builders are registered before "Main" is loaded, and args[1] reaches
                // the scene as the light app's hex id.
                LightScenes.Register(baseUrl, args[1]);
                Host.LoadScene("Main");
                // RunUntil stops at the first frame where Ended is true or when the budget is
                // spent; false here means the budget ran out first.
                bool ended = Host.RunUntil(() => Ended, frames);
                // Print and the log echo run before Quit because they read managers, Time and
                // exceptions from the running engine.
                Print(ended);
                if (Host.EchoLogs)
                {
                    Host.Exceptions.ForEach(e => Console.WriteLine(e));
                }
                Host.Quit();
                // Only a placed character counts as success, so an error dialog that ends the flow
                // still exits with 1.
                return ended && PlayerCharacterController.theOneWithMainProvider != null ? 0 : 1;
            }
        }

        /// <summary>The flow's end: the character placed, or a dialog open.</summary>
        public static bool Ended
        {
            get
            {
                // Either condition ends the wait: the character registered with the main provider,
                // or any dialog of the bridge that is open.
                return PlayerCharacterController.theOneWithMainProvider != null
                    || (SimpleUserInterfaceBridge.main != null && SimpleUserInterfaceBridge.main.dialogs.Any(d => d.isOpen));
            }
        }

        static void Print(bool ended)
        {
            Console.WriteLine((ended ? "Ended" : "Still running") + " after " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s).");
            // When the AR or trackable manager is absent, the line shows "none" and 0 planes
            // instead of failing.
            Console.WriteLine("AR: " + (ArManager.main != null ? ArManager.main.ArSystem + " " + ArManager.main.ArSessionStatus : "none")
                + ", planes " + (TrackableManager.main != null ? TrackableManager.main.PlanesCount : 0)
                + ", main plane " + MainPlaneManager.main.Status + " at y " + MainPlaneManager.main.Height.ToString("0.00"));
            EnvironmentManager env = EnvironmentManager.main;
            Console.WriteLine("Environment: " + env.Status + ", " + env.LastEnvironmentData.selderexLiveEnvironmentType + " " + env.LastEnvironmentData.id
                + " (land " + env.LastEnvironmentData.environmentIndex + ", version " + env.LastEnvironmentData.version + ")");
            if (env.OverEnvironment != null)
            {
                // GetComponentsInChildren with true includes inactive children and the "All"
                // transform itself, which the next check skips.
                foreach (Transform child in env.OverEnvironment.all.GetComponentsInChildren<Transform>(true))
                {
                    if (child != env.OverEnvironment.all.transform)
                    {
                        Console.WriteLine("  " + child.name + " at " + child.position);
                    }
                }
            }
            PlayerCharacterController character = PlayerCharacterController.theOneWithMainProvider;
            if (character != null)
            {
                // The parent's name shows where the character was placed in the hierarchy.
                Console.WriteLine("Character under " + character.transform.parent.name + " at " + character.transform.position);
            }
            // Every dialog the bridge holds is printed, whether open or not.
            foreach (SimpleUserInterfaceBridge.Dialog dialog in SimpleUserInterfaceBridge.main.dialogs)
            {
                Console.WriteLine("Dialog: " + dialog.text);
            }
        }
    }
}
