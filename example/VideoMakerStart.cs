// `videomaker --hexId <id> --outputFolderPath <dir> [--width --height --fov --renderSpeed --expType
// --inputMapPath --retryMaxTimes]`: the command-line video maker against the backend stand-in. Its
// behaviour reads these arguments from the process's command line itself and prints Success or Failed;
// this start runs frames until it quits, then prints the splat map placed (if any), the camera's path and
// the frames written. Option of the start: --logs (echo the engine log).
using System;
using System.IO;
using System.Linq;
using StandInServer;
using UnityEngine;

namespace Example
{
    public static class VideoMakerStart
    {
        public static int Run(string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(new Tee(console, printed));
            using (BackendServer server = new BackendServer())
            {
                LightScenes.RegisterVideoMaker(Program.StartServerAndEngine(server, args));
                Host.LoadScene("Main");
                // the positions the video camera takes, as the frames are taken along the spline
                var path = new System.Collections.Generic.List<Vector3>();
                Action record = () =>
                {
                    VideoMaker_MainBehaviour maker = UnityEngine.Object.FindObjectOfType<VideoMaker_MainBehaviour>();
                    Vector3 p = maker.cameraObj.transform.position;
                    if (maker.videoCameraSpace.activeSelf && (path.Count == 0 || path[path.Count - 1] != p))
                    {
                        path.Add(p);
                    }
                };
                Host.AfterFrame += record;
                Host.RunUntil(() => Host.QuitRequested, 20000);
                Host.AfterFrame -= record;
                GaussianSplatting.Runtime.GaussianSplatRenderer splat = UnityEngine.Object.FindObjectOfType<GaussianSplatting.Runtime.GaussianSplatRenderer>();
                if (splat != null)
                {
                    Console.WriteLine("Splat map " + Path.GetFileName(splat.m_Asset.sourcePath) + " under " + splat.transform.parent.name + " at " + splat.transform.localPosition + ", scale " + splat.transform.localScale);
                }
                Console.WriteLine("Camera path: " + path.Count + " positions" + (path.Count > 0 ? " from " + path[0] + " via " + path[path.Count / 2] + " to " + path[path.Count - 1] : ""));
                string folder = Program.Option(args, "--outputFolderPath");
                Console.WriteLine(folder != null && Directory.Exists(folder) ? Directory.GetFiles(folder, "*.jpg").Length + " frames in " + Path.GetFullPath(folder) : "No output folder.");
                if (Host.EchoLogs)
                {
                    Host.Exceptions.ForEach(e => Console.WriteLine(e));
                }
                Console.SetOut(console);
                return printed.ToString().Split('\n').Any(l => l.Trim() == "Success") ? 0 : 1;
            }
        }

        /// <summary>Writes to the console and keeps a copy.</summary>
        sealed class Tee : TextWriter
        {
            readonly TextWriter first, second;
            public Tee(TextWriter first, TextWriter second) { this.first = first; this.second = second; }
            public override System.Text.Encoding Encoding => first.Encoding;
            public override void Write(char value) { first.Write(value); second.Write(value); }
            public override void Write(string value) { first.Write(value); second.Write(value); }
        }
    }
}
