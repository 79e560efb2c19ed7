// `login`: the log-in gate against the backend stand-in. Options: --token <t> (a token saved by an
// earlier session, so the gate logs in automatically), --status <none|maintenance|force|recommended|
// independent_message> (what the server's service status answers), --frames <n> (the frame budget).
using System;
using LorlaRo.Common;
using StandInServer;
using StandInSignIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class LoginStart
    {
        /// <summary>
        /// Returns 0 when the "Main" scene becomes active within the frame budget, and 1 otherwise.
        /// </summary>
        public static int Run(string[] args)
        {
            // Each option is null when it is absent, which turns off its step below.
            string token = Program.Option(args, "--token");
            string status = Program.Option(args, "--status");
            // With no --frames option the budget is 900 frames; a non-integer value makes
            // int.Parse throw.
            int frames = int.Parse(Program.Option(args, "--frames") ?? "900");

            using (BackendServer server = new BackendServer())
            {
                string baseUrl = Program.StartServerAndEngine(server, args);
                // The given status replaces the "mode" entry of the server's status.json before
                // any scene loads.
                if (status != null)
                {
                    server.Json("status.json")["mode"] = status;
                }

                Host.FrameSleepMs = 5;
                // Sign-in providers and scenes are set up before "Login" loads, because the gate
                // uses them from its first frames.
                SignInProviders.Install();
                LoginScenes.Register(baseUrl);
                // The token is saved and flushed before the gate's scene loads, so it is already
                // stored when the gate looks for a previous session.
                if (token != null)
                {
                    PlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, token);
                    PlayerPrefs.Save();
                }

                Host.LoadScene("Login");
                // Success means only that the active scene's name is "Main".
                bool reached = Host.RunUntil(() => SceneManager.GetActiveScene().name == "Main", frames);

                PrintOutcome(reached);
                Host.Quit();
                return reached ? 0 : 1;
            }
        }

        static void PrintOutcome(bool reached)
        {
            Console.WriteLine(reached
                ? "Main scene active after " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s)."
                : "The gate stayed blocked: active scene \"" + SceneManager.GetActiveScene().name + "\" after " + Time.frameCount + " frames.");
            // Each report is guarded by a null check, so a gate stopped part way still prints what
            // exists.
            if (UserManager.main != null)
            {
                UserData user = UserManager.main.UserData;
                Console.WriteLine("User: " + UserManager.main.Status + ", " + (user.isGuest ? "guest " : "") + "\"" + user.DisplayName + "\" (" + user.Uuid + ")");
            }
            if (LanguagesManager.main != null)
            {
                Console.WriteLine("Language: " + LanguagesManager.main.ActualLanguage);
            }
            // The as cast yields null for any other service type, which skips the status line.
            SelderexServerServiceCenterManager service = ServerServiceCenterProvider.MainServerService as SelderexServerServiceCenterManager;
            if (service != null && service.appStatusAsker != null)
            {
                ServiceStatusData data = service.LastServiceStatusData;
                // The status text is added in quotes only when it is not empty.
                Console.WriteLine("Service status: " + data.appStatusMessageType + (string.IsNullOrEmpty(data.text) ? "" : " \"" + data.text + "\""));
            }
            if (SingletonOver<OverBaseInfoManager>.Main != null)
            {
                Console.WriteLine("App info received: " + SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.result);
            }
            if (SimpleUserInterfaceBridge.main != null)
            {
                // Every dialog is listed with its title and text, open or not.
                foreach (SimpleUserInterfaceBridge.Dialog dialog in SimpleUserInterfaceBridge.main.dialogs)
                {
                    Console.WriteLine("Dialog: \"" + dialog.title + "\" " + dialog.text);
                }
            }
        }
    }
}
