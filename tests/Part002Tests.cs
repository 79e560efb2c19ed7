/*
 * These tests boot the log-in gate and the app-wide managers against a local server. They read and
 * edit that server's JSON data through server.Json and count the requests it received through
 * server.Received. Each test loads the Login scene with Boot and then drives the manager
 * singletons. Between calls it waits on their callbacks or state with Until, which steps engine
 * frames until a condition holds. The tests share static singletons, PlayerPrefs and the
 * loaded-scene list, so the Engine collection runs them one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using LorlaRo.Common;
using LorlaRo.Core;
using StandInSignIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 002_Core: the log-in gate and the app-wide managers, built as the start's CoreManagers scene
    /// (example/LoginScenes.cs) against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class Part002Tests : ServerTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the scenes are registered against this
        /// test's server address before each test body runs.
        /// </summary>
        public Part002Tests()
        {
            LoginScenes.Register(baseUrl);
        }

        /// <summary>
        /// Expression-bodied, so each access reads the current singleton, including one recreated
        /// after a scene load.
        /// </summary>
        static UserManager Users => UserManager.main;
        /// <summary>
        /// Null until any dialog has been shown; later assertions read the newest dialog's title or
        /// text, so a dialog raised after the one expected would change the outcome.
        /// </summary>
        static SimpleUserInterfaceBridge.Dialog LastDialog => SimpleUserInterfaceBridge.main.dialogs.LastOrDefault();

        /// <summary>The Login scene played until Main is active (or the frames run out).</summary>
        static bool Boot(string token = null, int frames = 300)
        {
            // Seeding the token before the load makes the gate try to resume that session; with
            // null, whatever PlayerPrefs already holds is left as it is.
            if (token != null) PlayerPrefs.SetString(UserKeys.LastSelderexLoginToken, token);
            Host.LoadScene("Login");
            // Returns false instead of failing when the frame budget runs out, so the theory can
            // assert that the gate stays shut; callers expecting success wrap it in Assert.True.
            return Host.RunUntil(() => SceneManager.GetActiveScene().name == "Main", frames);
        }

        /// <summary>
        /// Fails the test when the condition is still false after the frame budget, which is 300
        /// frames by default.
        /// </summary>
        static void Until(Func<bool> done, int frames = 300) => Assert.True(Host.RunUntil(done, frames));

        static void EmailLogin(string email, string password)
        {
            bool ok = false;
            // The password is MD5-hashed as the client sends it. Only the success callback is
            // given, so a refused log-in leaves ok false and Until fails after 300 frames.
            Users.Login(LoginType.Email, new SignEmailClassData { email = email, passwordHash = SecurityManager.HashMD5(password) }, onLoginSuccessCallback: () => ok = true);
            Until(() => ok);
        }

        [Fact]
        public void ProfileRefreshCompletionPairingBalancePictureAndGuestRename()
        {
            Assert.True(Boot());
            // guest rename: sent with the guest's token, the answer renames it
            Users.UpdateGuestPublicName("Zed");
            // The new name lands only once the server answers, so the test waits on the profile
            // instead of asserting at once.
            Until(() => Users.UserData.name == "Zed");

            // completion of the guest with username, e-mail and password; the server's message shown
            bool? completed = null;
            // The arguments are the log-in type, then username, e-mail and password; the callback
            // receives whether the completion succeeded.
            Users.CompleteUserProfile(LoginType.Email, "zed", "zed@example.test", "zed-pw", ok => completed = ok);
            Until(() => completed != null);
            Assert.True(completed);
            Assert.True(Users.UserData.hasCompleteAccount && !Users.UserData.isGuest);
            Assert.Equal(("zed", "zed@example.test"), (Users.UserData.username, Users.UserData.email));
            // The dialog must show the English text stored under the server's profile_completed
            // message, so that data and the client are checked together.
            Assert.Equal(server.Json("users.json")["messages"]["profile_completed"]["en"].ToString(), LastDialog.text);

            // pairing a Google account another profile holds: a warning, then its hard mode moves it
            SignInProviders.Install("anna.rossi@gmail.example");
            completed = null;
            Users.CompleteUserProfile(LoginType.Google, user_pair_uuid: Users.UserData.Uuid, callback: ok => completed = ok);
            Until(() => completed != null);
            // The first answer only warns: the binding is not added until the dialog is confirmed.
            Assert.Equal("Pairing", LastDialog.title);
            Assert.DoesNotContain(LoginType.Google, Users.UserData.boundSocials);
            // PressButton reports whether a button with that label was found; pressing OK sends
            // the moving request.
            Assert.True(SimpleUserInterfaceBridge.main.PressButton("OK"));
            Until(() => Users.UserData.boundSocials.Contains(LoginType.Google));
            // After the move, the first user on the server no longer carries the Google binding.
            Assert.Null(server.Json("users.json")["users"][0]["socials"]["google"]);

            // e-mail log-in loads the profile picture; refresh and balance read the server's account
            EmailLogin("anna@example.test", "anna-secret");
            // The picture arrives asynchronously after the e-mail log-in, so the test waits for
            // it; the width of 8 matches the served image.
            Until(() => Users.UserData.userImage != null);
            Assert.Equal(8, Users.UserData.userImage.texture.width);
            // users[0] is the account just logged in. Its server data is edited in place so the
            // following reads can only pass by refetching.
            server.Json("users.json")["users"][0]["public_name"] = "Anna R.";
            server.Json("users.json")["users"][0]["treasure_balance"] = 9.0;
            bool loaded = false;
            Users.LoadData(() => loaded = true);
            Until(() => loaded);
            Assert.Equal("Anna R.", Users.UserData.name);
            Users.UpdateBalance();
            // Waits on the edited field, because the balance request is answered a few frames
            // later.
            Until(() => Users.UserData.selderexTokenBalance.treasure_balance == 9f);
            // 12.5 and 3.25 are exact binary fractions, so exact float equality is reliable here.
            Assert.Equal((12.5f, 3.25f), (Users.UserData.selderexTokenBalance.balanceSum, Users.UserData.selderexTokenBalance.selderexManagedBalance));
        }

        [Fact]
        public void PairingAFacebookAccountNoProfileHoldsBindsIt()
        {
            // Unlike the Google case, no profile holds this Facebook account, so the binding
            // succeeds with no warning dialog.
            Assert.True(Boot());
            EmailLogin("anna@example.test", "anna-secret");
            SignInProviders.Install("anna.fb");
            bool? paired = null;
            Users.CompleteUserProfile(LoginType.Facebook, user_pair_uuid: Users.UserData.Uuid, callback: ok => paired = ok);
            Until(() => paired != null);
            Assert.True(paired);
            Assert.Contains(LoginType.Facebook, Users.UserData.boundSocials);
            // The server stores the provider account under the logged user's socials.
            Assert.Equal("anna.fb", server.Json("users.json")["users"][0]["socials"]["facebook"].ToString());
        }

        /// <summary>An asker of the project added like a scene holds it, asked once its Start has set its URL.</summary>
        static T Ask<T>(Action<T> download, Func<T, bool> answered) where T : Component
        {
            // Components added this way get their Start from the engine. One Host.Step runs it so
            // the asker's URL is set before download is called.
            var asker = new GameObject(typeof(T).Name).AddComponent<T>();
            Host.Step();
            download(asker);
            // The answered predicate decides when the asker's reply has been received; the asker
            // is returned for further calls.
            Until(() => answered(asker));
            return asker;
        }

        [Fact]
        public void UserLookUpTermsAndMarketplaceLinksWithLoginToken()
        {
            Assert.True(Boot());
            // a guest has no marketplace token: the page opens without one
            MarketplaceManager.main.OpenExternalURLWithLogin(baseUrl + "shop", false);
            // Host.OpenedUrls collects each URL the app asked to open, so its count tracks how
            // many pages were opened.
            Until(() => Host.OpenedUrls.Count == 1);
            Assert.Equal(baseUrl + "shop", Host.OpenedUrls[0]);

            EmailLogin("marco@example.test", "marco-secret");
            // Three ids are asked: a known user, an unknown id and the logged user. The reply
            // lists only the two that exist, in request order.
            var users = Ask<SelderexUsersInfoAsker>(a => a.Download(new[] { "0b5e2a8c-1f3d-4c8e-9a61-3c2f6d7e8a01", "nobody", Users.UserData.Uuid }), a => a.lastDataRecived.result);
            Assert.Equal(new[] { "Anna Rossi", "Marco Bianchi" }, users.lastDataRecived.users.Select(u => u.public_name));

            bool? terms = null;
            // The listener is attached before Download so the reply cannot be missed; terms is
            // true only when the call succeeded and the reply's result flag is set.
            Ask<UserTermsAsker>(a => { a.LastDataRecivedChanged += ok => terms = ok && a.lastDataRecived.result; a.Download(false, UserTermsType.M2E); }, a => terms != null);
            Assert.True(terms);
            bool loaded = false;
            // The profile is reloaded so UserData carries the terms flags the server now holds.
            Users.LoadData(() => loaded = true);
            Until(() => loaded);
            Assert.False(Users.UserData.termsMappingAccepted);
            Assert.True(Users.UserData.termsAppLoginAccepted);

            // the profile page opens with a one-use marketplace token that logs in as the same user
            bool? opened = null;
            // The callback gets a success flag and a message; the tab value becomes the
            // profile-tab query parameter.
            MarketplaceManager.main.OpenLoggedAccountOnMarketplace((ok, message) => opened = ok, MarketplaceManager.ProfileTab.MappingsRewards);
            Until(() => opened != null);
            string page = Host.OpenedUrls.Last();
            // The token is created for this request, so only its prefix and the surrounding query
            // are fixed.
            Assert.StartsWith(baseUrl + "marketplace/login-token?action=profile&token=mkt-", page);
            Assert.EndsWith("&connect-wallet=false&profile-tab=mappings-rewards", page);
            // The token is cut from after "token=" up to the next '&'.
            string token = page.Split("token=")[1].Split('&')[0];
            MarketplaceLoginTokenAskerData login = default;
            MarketplaceManager.main.AskForAMarketplaceLoginToken(token, (ok, data) => login = data, true);
            // The exchange is done when the reply carries a user uuid, which must be the logged
            // user's.
            Until(() => login.user_uuid != null);
            Assert.Equal(Users.UserData.Uuid, login.user_uuid);
            // used once: a second exchange fails with the server's error in a dialog
            MarketplaceManager.main.AskForAMarketplaceLoginToken(token, (ok, data) => login = data, true);
            // Waits for the failed reply; the server's error text is then expected in a dialog.
            Until(() => !login.result);
            Assert.Equal("Invalid or used login token", LastDialog.text);

            // The second argument becomes the land id in the path; the expected URL keeps the
            // double slash before "lands".
            MarketplaceManager.main.OpendLandInSite("8f2a", "77");
            // The three URLs are the shop page, the profile page and the land page, in that order.
            Until(() => Host.OpenedUrls.Count == 3);
            // The land link carries a fresh hex marketplace token plus the map-land action.
            Assert.Matches("^" + baseUrl + "marketplace//lands/77\\?login-token=mkt-[0-9a-f]+&action=map-land&connect-wallet=false$", Host.OpenedUrls[2]);
        }

        [Fact]
        public void LocalizedStringsOfEachGroupFollowChangeLanguage()
        {
            Assert.True(Boot());
            // One key from each string group, so each group manager is asked at least once.
            Enum[] keys = { GenericStringKey.Languages, SelderexLiveStringKey.EnterInSelderexLive, TreasureStringKey.Subscribe, SelderexARExpStringKey.OpenNewContentTitle,
                SelderexCommunityStringKey.SearchDotDotDot, CollectiblesStringKey.CollectibleLabel, SelderexExperiencesStringKey.Featured, NFTStringKey.OpenInAr,
                Map2EarnStringKey.MapToEarnLabel, TooltipStringKey.TooltipMicrophone, ClothesStringKey.Male, BroadcastStringKey.Broadcast_Username,
                ParlAIStringKey.ParlAISelectAI, MainAppStringKey.FirstOpeningPopUp_Title, ProfileStringKey.WalletConnect, DialogsStringKey.Title_Error };
            var holder = new GameObject("labels");
            var data = keys.Select(k =>
            {
                // The data component type is found by name in the assembly that defines
                // StringKeyData; for example GenericStringKey maps to GenericStringKeyData.
                var d = (StringKeyData)holder.AddComponent(typeof(StringKeyData).Assembly.GetType(k.GetType().Name + "Data"));
                // Reflection sets the first field, public or not, whose type is the key's enum, so
                // the component points at that key.
                d.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(f => f.FieldType == k.GetType()).SetValue(d, k);
                return d;
            }).ToList();
            // The groups covered must equal LoginScenes.GroupManagers' keys, so a group manager
            // added without a key here fails the test.
            Assert.Equal(LoginScenes.GroupManagers.Keys.OrderBy(g => g), data.Select(d => d.GroupStringKeyDataType).OrderBy(g => g));
            // Expected reads the server's localization XML for a language and returns the string
            // element whose name attribute matches each key, in key order.
            string[] Expected(string lang) => keys.Select(k => System.Xml.Linq.XDocument.Load(Path.Combine(server.DataFolder, "public/localization/selderex", lang + ".xml"))
                .Descendants("string").First(e => (string)e.Attribute("name") == k.ToString()).Value).ToArray();
            Assert.Equal(Expected("en"), data.Select(LocalizedStringsManager.main.GetString));

            var label = new GameObject("label", typeof(Text), typeof(GenericStringKeyData));
            label.GetComponent<GenericStringKeyData>().genericStringKey = GenericStringKey.Language;
            var listener = label.AddComponent<TextStringKeyLanguageListener>();
            listener.stringKeyData = label.GetComponent<GenericStringKeyData>();
            listener.toUpper = true;
            // One frame lets the listener write the text; toUpper turns the English string into
            // "LANGUAGE".
            Host.Step();
            Assert.Equal("LANGUAGE", label.GetComponent<Text>().text);

            var heard = new System.Collections.Generic.List<string>();
            // The will handler records the current language when it fires. "from En" therefore
            // proves the event comes before the switch.
            Action<Language> will = l => heard.Add("will " + l + " from " + LanguagesManager.main.ActualLanguage), changed = l => heard.Add("changed " + l);
            LanguagesManager.LanguageWillChanged += will;
            LanguagesManager.LanguageChanged += changed;
            LanguagesManager.main.ChangeLanguage(Language.It);
            // A second request for the same language; the single "will" entry asserted below shows
            // it raises no second change.
            LanguagesManager.main.ChangeLanguage(Language.It);
            // Waits until both the uppercase listener and the string managers serve the Italian
            // text.
            Until(() => label.GetComponent<Text>().text == "LINGUA" && LocalizedStringsManager.main.GetString(data[0]) == Expected("it")[0]);
            LanguagesManager.LanguageWillChanged -= will;
            LanguagesManager.LanguageChanged -= changed;
            Assert.Equal(new[] { "will It from En", "changed It" }, heard.Take(2));
            Assert.Single(heard, h => h.StartsWith("will"));
            Assert.Equal(Expected("it"), data.Select(LocalizedStringsManager.main.GetString));
            // The chosen language is persisted in PlayerPrefs under "Language".
            Assert.Equal("it", PlayerPrefs.GetString("Language"));
        }

        /// <summary>
        /// Comma-joined names of every loaded scene, in the engine's scene index order.
        /// </summary>
        static string Loaded => string.Join(",", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));

        [Fact]
        public void ChangeSceneManagerAndAdditiveLightingScenes()
        {
            // Extra scenes are built on demand when loaded; the lighting ones contain a Light.
            Host.RegisterScene("SelderexLive", () => new GameObject("Live"));
            Host.RegisterScene("CityLight", () => new GameObject("City Light", typeof(Light)));
            Host.RegisterScene("NightLight", () => new GameObject("Night Light", typeof(Light)));
            Assert.True(Boot());
            var switcher = AdditiveSceneSwitcher.main;
            // the default lighting scene comes with the home scene
            Until(() => switcher.actualLightingScenesName != "" && !switcher.IsSwitchingAdditiveScene);
            Assert.Equal("Main,SimpleLightScene", Loaded);

            var done = new System.Collections.Generic.List<string>();
            // Three requests are queued back to back. The middle one returns to the default while
            // a change is pending, and its callback never fires.
            switcher.ChangeLightData("CityLight", () => done.Add("city"));
            switcher.ChangeLightData("SimpleLightScene", () => done.Add("default"));
            switcher.ChangeLightData("NightLight", () => done.Add("night"));
            Until(() => !switcher.IsSwitchingAdditiveScene);
            Assert.Equal(new[] { "city", "night" }, done);
            // Only the last requested lighting scene stays loaded beside Main, and it becomes the
            // active scene.
            Assert.Equal(("Main,NightLight", "NightLight"), (Loaded, SceneManager.GetActiveScene().name));
            // Unloading the current lighting scene brings the default one back, as asserted below.
            switcher.UnloadSceneData("NightLight", () => done.Add("unloaded"));
            Until(() => done.Count == 3);
            Assert.Equal(("Main,SimpleLightScene", "SimpleLightScene"), (Loaded, switcher.actualLightingScenesName));

            // a scene change: Changing then Changed; lighting follows only into the home scene
            var statuses = new System.Collections.Generic.List<string>();
            Action<ChangeSceneStatus, SceneName> seen = (st, sc) => statuses.Add(st + " " + sc);
            ChangeSceneManager.ChangeSceneStatusChanged += seen;
            ChangeSceneManager.main.ChangeScene(SceneName.SelderexLive);
            Until(() => ChangeSceneManager.main.ChangeSceneStatus == ChangeSceneStatus.Changed);
            // Extra frames show that no lighting scene follows outside Main: the single-mode load
            // leaves only the new scene, with an empty lighting name.
            Host.Step(5);
            Assert.Equal(("SelderexLive", SceneName.SelderexLive, ""), (Loaded, ChangeSceneManager.main.ActualScene, switcher.actualLightingScenesName));
            // Loaded asynchronously with activation held back, so after ten frames the old scene
            // is still active.
            ChangeSceneManager.main.ChangeScene(SceneName.Main, async: true, allowSceneActivation: false);
            Host.Step(10);
            Assert.Equal("SelderexLive", SceneManager.GetActiveScene().name);
            // Releasing activation finishes the change, and Main's default lighting scene is
            // loaded again.
            ChangeSceneManager.main.AllowSceneChange();
            Until(() => Loaded == "Main,SimpleLightScene");
            ChangeSceneManager.ChangeSceneStatusChanged -= seen;
            // Each change raises Changing then Changed exactly once, in that order.
            Assert.Equal(new[] { "Changing SelderexLive", "Changed SelderexLive", "Changing Main", "Changed Main" }, statuses);
        }

        [Fact]
        public void OrientationEventsReachActivablesAndRotators()
        {
            Assert.True(Boot());
            // Set before the objects are built, so the first orientation seen is Portrait.
            Input.deviceOrientation = DeviceOrientation.Portrait;
            OrientationActivable shown = null;
            OrientationRotatorAndLocator rotator = null;
            Host.Build(() =>
            {
                // a turning frame, the panel fading inside it, and the panel's activable on the frame
                var frame = new GameObject("Frame", typeof(RectTransform), typeof(ActivableCanvasFadeView));
                var panel = new GameObject("Panel", typeof(RectTransform), typeof(CanvasGroup), typeof(CanvasFadeView));
                panel.transform.SetParent(frame.transform);
                frame.GetComponent<ActivableCanvasFadeView>().view = panel.GetComponent<CanvasFadeView>();
                shown = new GameObject("OnlyInPortrait").AddComponent<OrientationActivable>();
                shown.activable = frame.GetComponent<ActivableCanvasFadeView>();
                // The activable is active in Portrait, and the LandscapeLeft entry leaves active
                // unset.
                shown.Set("orientationCanvasGroup", new System.Collections.Generic.List<OrientationActivationData> { new OrientationActivationData { deviceOrientation = DeviceOrientation.Portrait, active = true }, new OrientationActivationData { deviceOrientation = DeviceOrientation.LandscapeLeft } });
                rotator = frame.AddComponent<OrientationRotatorAndLocator>();
                rotator.useActivable = true;
                rotator.activable = (ActivableCanvasFadeView)shown.activable;
                // Portrait has no turn or move; LandscapeRight turns 90 degrees about z and moves
                // the frame to x = 40.
                rotator.Set("orientationRotations", new System.Collections.Generic.List<OrientationRotatorAndLocator.OrientationRotation> {
                    new OrientationRotatorAndLocator.OrientationRotation { deviceOrientation = DeviceOrientation.Portrait },
                    new OrientationRotatorAndLocator.OrientationRotation { deviceOrientation = DeviceOrientation.LandscapeRight, eulers = new Vector3(0, 0, 90), setAlsoPos = true, pos = new Vector3(40, 0, 0) } });
            });
            var fade = (ActivableCanvasFadeView)shown.activable;
            Until(() => fade.Status == ActivationStatus.Active);

            Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
            Until(() => fade.Status == ActivationStatus.Deactive);
            // FaceUp is not taken as an orientation, so the manager keeps LandscapeLeft and
            // nothing changes.
            Input.deviceOrientation = DeviceOrientation.FaceUp;   // not considered: nothing moves
            Host.Step(3);
            Assert.Equal(DeviceOrientation.LandscapeLeft, DeviceOrientationManager.main.ActualDeviceOrientation);
            // the rotator fades out, turns and moves, then fades back in
            Input.deviceOrientation = DeviceOrientation.Portrait;
            Until(() => fade.Status == ActivationStatus.Active);
            Input.deviceOrientation = DeviceOrientation.LandscapeRight;
            Host.Step();
            // One frame after turning, the rotator has started fading out and has not yet turned.
            Assert.Equal((ActivationStatus.Deactivating, 0f), (fade.Status, rotator.transform.localEulerAngles.z));
            Until(() => fade.Status == ActivationStatus.Active);
            // The turn and move happen while hidden, then the frame fades back in. The angle is
            // rounded because Euler readback can differ by a fraction.
            Assert.Equal((90f, 40f), (Mathf.Round(rotator.transform.localEulerAngles.z), ((RectTransform)rotator.transform).anchoredPosition.x));
            // After ForcePosRot, the next orientation change keeps the forced pose instead of the
            // Portrait entry's zero angle.
            rotator.ForcePosRot(new Vector3(5, 0, 0), new Vector3(0, 0, 45));
            Input.deviceOrientation = DeviceOrientation.Portrait;
            Until(() => fade.Status == ActivationStatus.Active);
            Assert.Equal((45f, 5f), (Mathf.Round(rotator.transform.localEulerAngles.z), ((RectTransform)rotator.transform).anchoredPosition.x));

            var screen = new System.Collections.Generic.List<string>();
            ScreenOrientationManager.OrientationChanged now = o => screen.Add("now " + o), later = o => screen.Add("later " + o);
            ScreenOrientationManager.orientationChanged += now;
            ScreenOrientationManager.orientationChangedLastFrame += later;
            ScreenOrientationManager.main.SetScreenOrientation(ScreenOrientation.LandscapeRight);
            Host.Step(3);
            ScreenOrientationManager.orientationChanged -= now;
            ScreenOrientationManager.orientationChangedLastFrame -= later;
            // orientationChanged fires first and orientationChangedLastFrame afterwards; each
            // fires once within three frames.
            Assert.Equal(new[] { "now LandscapeRight", "later LandscapeRight" }, screen);
            // Setting LandscapeRight leaves only that autorotation allowed, so portrait
            // autorotation is off.
            Assert.True(Screen.autorotateToLandscapeRight && !Screen.autorotateToPortrait);
        }

        [Fact]
        public void VideoDownloaderKeepsTheFileAndItsStatusAndDataUpdaterRefreshesAfterALongPause()
        {
            Assert.True(Boot());
            var video = new GameObject("video").AddComponent<SelderexVideoDownloader>();
            // One frame so the downloader's Start runs before it is initialized.
            Host.Step();
            var statuses = new System.Collections.Generic.List<FileStatus>();
            video.FileStatusChanged += statuses.Add;
            video.Initialize("clip7", "intro.mp4", baseUrl + "videos/intro.mp4");
            Assert.Equal(Path.Combine(Application.persistentDataPath, "TempVideo/clip7/intro.mp4"), Path.GetFullPath(video.FilePath));
            video.Download();
            Until(() => video.FileStatus == FileStatus.Exists);
            Assert.Equal(FileStatus.OnDownload, statuses[0]);
            // The saved bytes must equal the file served from the server's public folder.
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.DataFolder, "public/videos/intro.mp4")), File.ReadAllBytes(video.FilePath));
            Assert.Equal(32f, video.FileSize);
            // DeleteFile acts at once: status and disk change without stepping a frame.
            video.DeleteFile();
            Assert.Equal((FileStatus.DoesNotExist, false), (video.FileStatus, File.Exists(video.FilePath)));
            // a missing file on the server leaves nothing on disk
            video.Initialize("clip8", "gone.mp4", baseUrl + "videos/gone.mp4");
            video.Download();
            // The first file's statuses already fill several entries. Requiring more than four
            // makes sure the DoesNotExist seen comes from the second download and not from
            // DeleteFile.
            Until(() => statuses.Count > 4 && video.FileStatus == FileStatus.DoesNotExist);
            Assert.False(File.Exists(video.FilePath));

            // the status poller is asked again only when the app resumes after more than 30 minutes
            int Polls() => server.Received.Count(q => q.Path == "/status");
            int polls = Polls();
            foreach (float minutes in new[] { 20f, 31f })
            {
                // paused: real time goes on, game time stands still
                Host.SetPause(true);
                (Time.timeScale, Host.DeltaTime) = (0, 60);
                // With 60 seconds per frame and game time stopped, 20 frames span 20 minutes and
                // 31 frames span 31 minutes.
                Host.Step((int)minutes);
                (Time.timeScale, Host.DeltaTime) = (1, 1f / 30f);
                Host.SetPause(false);
                // After resuming, the app gets frames to react; only the 31-minute pause exceeds
                // 30 minutes, so polls rise by exactly one.
                Host.RunFor(2);
            }
            Assert.Equal(polls + 1, Polls());
        }

        [Fact]
        public void SecurityManagerMd5AndFernetTokenAndAesRoundTrip()
        {
            // Lowercase 32-character hex digest.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SecurityManager.HashMD5("abc"));
            // the Fernet specification's own token for "hello"
            byte[] specKey = Convert.FromBase64String("cw_0x689RpI-jtRR7oE8h_eQsKImvJapLeSbXpwF4e4=".Replace('-', '+').Replace('_', '/'));
            // A fixed time and a fixed 0..15 IV make the token deterministic, so the whole string
            // can be compared.
            Assert.Equal("gAAAAAAdwJ6wAAECAwQFBgcICQoLDA0ODy021cpGVWKZ_eEwCGM4BLLF_5CV9dOPmrhuVUPgJobwOz7JcbmrR64jVmpU4IwqDA==",
                SimpleFernet.EncryptFernet(specKey, System.Text.Encoding.UTF8.GetBytes("hello"), new DateTime(1985, 10, 26, 8, 20, 0, DateTimeKind.Utc), Enumerable.Range(0, 16).Select(i => (byte)i).ToArray()));

            // Encrypt: a Fernet token of data2 and the Unix time, keyed by PBKDF2-SHA256 of the prefixed data1
            byte[] salt = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"), password = System.Text.Encoding.UTF8.GetBytes("PASSWORD_PREFIX_PLACEHOLDERdevice-1");
            // 426 iterations producing 32 bytes, checked against .NET's own PBKDF2-SHA256 below.
            byte[] key = SecurityManager.PBKDF2Sha256GetBytes(password, salt, 426);
            Assert.Equal(System.Security.Cryptography.Rfc2898DeriveBytes.Pbkdf2(password, salt, 426, System.Security.Cryptography.HashAlgorithmName.SHA256, 32), key);
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            // Encrypt is given "device-1" as data1 and "user-" as data2; the token is URL-safe
            // base64.
            byte[] token = Convert.FromBase64String(SecurityManager.Encrypt("device-1", "user-").Replace('-', '+').Replace('_', '/'));
            Assert.Equal(0x80, token[0]);
            // The HMAC over all bytes but the last 32 uses the first half of the derived key.
            Assert.Equal(new System.Security.Cryptography.HMACSHA256(key[..16]).ComputeHash(token[..^32]), token[^32..]);
            using var aes = System.Security.Cryptography.Aes.Create();
            aes.Key = key[16..];
            // Bytes 9 to 24 are the IV; the ciphertext lies between them and the 32-byte HMAC, and
            // the second key half decrypts it.
            string plain = System.Text.Encoding.UTF8.GetString(aes.DecryptCbc(token[25..^32], token[9..25]));
            // The plaintext is data2 followed by Unix seconds. Substring(5) skips the
            // five-character prefix, and two seconds of slack cover a clock tick.
            Assert.InRange(long.Parse(plain.Substring(5)), now, now + 2);
            Assert.StartsWith("user-", plain);

            var sealedText = SimpleAESEncryption.Encrypt("meet at the plaza", "pass-1");
            // Each call draws a new IV, so equal text and password give different IVs.
            Assert.NotEqual(sealedText.IV, SimpleAESEncryption.Encrypt("meet at the plaza", "pass-1").IV);
            Assert.Equal("meet at the plaza", SimpleAESEncryption.Decrypt(sealedText, "pass-1"));
            string wrong = null;
            // A wrong password may throw on padding or return other text; either way the plaintext
            // must not come back.
            try { wrong = SimpleAESEncryption.Decrypt(sealedText, "pass-2"); } catch (System.Security.Cryptography.CryptographicException) { }
            Assert.NotEqual("meet at the plaza", wrong);
        }

        class Permissions : PermissionAsker
        {
            /// <summary>
            /// Counts granted callbacks; the app's permission flow is otherwise unchanged.
            /// </summary>
            public int granted;
            protected override void OnPermissionCallback(bool ok) => granted += ok ? 1 : 0;
        }

        class Quality : QualityAndPerformanceSettingsManager
        {
            /// <summary>
            /// Exposes the protected trigger so the quality-change event can be raised directly.
            /// </summary>
            public void Lower() => TriggerSelderexQualityLevelChange();
        }

        [Fact]
        public void PermissionsQualityChangeCheatReportAndLandStats()
        {
            Assert.True(Boot());
            // granted at once; an asker on start and on enable asks twice at start, again on each enable
            var camera = new GameObject("camera permission");
            Host.Build(() => { var p = camera.AddComponent<Permissions>(); p.onEnable = true; p.permissionsEnum = PermissionsEnum.Camera; });
            Host.Step();
            camera.SetActive(false);
            camera.SetActive(true);
            // Start and enable give two grants at build, and re-enabling adds a third; no request
            // is left pending.
            Assert.Equal((3, false), (camera.GetComponent<Permissions>().granted, PermissionManager.main.IsSomeOneAsking));

            int changes = 0;
            Action heard = () => changes++;
            QualityAndPerformanceSettingsManager.SelderexQualityLevelChange += heard;
            new GameObject("quality").AddComponent<Quality>().Lower();
            QualityAndPerformanceSettingsManager.SelderexQualityLevelChange -= heard;
            // The event is raised once, synchronously, since no frame is stepped between trigger
            // and check.
            Assert.Equal(1, changes);

            // a cheat report goes out once it is accepted; an unknown account is refused and may be sent again
            int Reports() => server.Received.Count(q => q.Path == "/user/barone");
            bool? reported = null;
            // An unknown account is refused, so reported becomes false and the asker may be used
            // again.
            var barone = Ask<BaroneAsker>(a => { a.LastBaroneDataChanged += ok => reported = ok && a.lastBaroneData.result; a.Download("nobody", BaroneType.Emulator); }, a => reported != null);
            Assert.False(reported);
            reported = null;
            barone.Download(Users.UserData.Uuid, BaroneType.HaveNoSIM);
            Until(() => reported != null);
            // An accepted report marks the asker as done.
            Assert.True(reported == true && barone.alreadyDone);
            barone.Download(Users.UserData.Uuid, BaroneType.GPFFake);
            Host.Step(10);
            // The third Download sends nothing: only the refused and the accepted reports reached
            // the server.
            Assert.Equal(2, Reports());
            // The last report on the server is still the accepted one, not the GPFFake one.
            Assert.Equal("2", server.Received.Last(q => q.Path == "/user/barone")["cheating_type"]);

            bool? counted = null;
            // Stats are accepted with the logged user's oauth token and refused with an invalid
            // one.
            var stats = Ask<LandsSetStatsAsker>(a => { a.LastLandsStatsDataDataChanged += ok => counted = ok && a.lastLandsStatsData.result; a.Download("oauth", Users.UserData.oauthToken, "visit", "8a1e2f3c4d5b6a8"); }, a => counted != null);
            Assert.True(counted);
            counted = null;
            stats.Download("oauth", "not-a-token", "visit", "8a1e2f3c4d5b6a8");
            Until(() => counted != null);
            Assert.False(counted);
        }

        class PickLast : ILoginProfileSelector
        {
            public string offered;
            public void SelectAProfile(System.Collections.Generic.List<UserData> profiles, Action<bool, UserData> pick, Action close)
            {
                // Records the usernames offered, then picks the last profile at once without
                // closing.
                offered = string.Join(",", profiles.Select(u => u.username));
                pick(true, profiles.Last());
            }
        }

        [Fact]
        public void ProviderErrorsWalletLoginAndProfileChoice()
        {
            Assert.True(Boot());
            // Log-in errors become dialogs only outside the Login scene, so the test waits for
            // Main first.
            Until(() => ChangeSceneManager.main.ActualScene == SceneName.Main);   // log-in errors show as dialogs outside the Login scene
            var providers = SignInProviders.Install("");
            Users.Login(LoginType.Facebook);   // cancelled in the provider's sheet
            Until(() => LastDialog != null && Users.IsLogged);
            // After the failed provider log-in, the user is signed in again as a guest.
            Assert.Equal(("Error", "The sign-in was cancelled or failed.", true), (LastDialog.title, LastDialog.text, Users.UserData.isGuest));
            providers.Account = "marco.wc";
            providers.WeChatInstalled = false;
            Users.Login(LoginType.WeChat);
            // With WeChat reported missing, the log-in ends with that dialog and again a guest
            // session.
            Until(() => LastDialog.text == "WeChat is not installed." && Users.IsLogged);

            providers.Account = "0x9A8B7C6D5E4F3A2B1C0D9E8F7A6B5C4D3E2F1A0B";   // marco's wallet
            Users.Login(LoginType.Metamask);
            // The provider account is a wallet bound to a seeded user, so the log-in ends on that
            // profile.
            Until(() => Users.IsLogged && !Users.UserData.isGuest);
            Assert.Equal("marco", Users.UserData.username);

            // marco's log-in brings his linked studio profile: the selector picks it, with its picture
            var selector = new PickLast();
            Users.loginProfileSelector = selector;
            providers.Account = "marco.fb";
            // The picked profile is given a picture URL so its image load can be awaited.
            server.Json("users.json")["users"][2]["user_pic_url"] = "pics/anna.png";
            Users.Login(LoginType.Facebook);
            Until(() => selector.offered != null && Users.IsLogged);
            // The selector is offered both profiles linked to this log-in and picks the studio
            // one.
            Assert.Equal(("marco,marco_studio", "marco_studio"), (selector.offered, Users.UserData.username));
            Until(() => Users.UserData.userImage != null);
            // The saved token belongs to the picked profile's uuid on the server.
            Assert.Equal("e2c9a7b1-0d4f-4e6a-b8c3-5f1a2d3e4c03", (string)server.UserByToken(PlayerPrefs.GetString(UserKeys.LastSelderexLoginToken))["uuid"]);
        }

        [Theory]
        [InlineData("none", null, true, null)]
        [InlineData("none", "tok-anna-saved", true, "anna")]
        [InlineData("maintenance", null, false, null)]
        [InlineData("force", "tok-anna-saved", false, "anna")]
        public void LoginGateOpensMainOnlyWithoutMaintenanceOrForcedUpdate(string status, string token, bool opens, string user)
        {
            // The status file's mode sets what the server reports at start.
            server.Json("status.json")["mode"] = status;
            // A shorter frame budget is enough when the gate is expected to stay shut.
            Assert.Equal(opens, Boot(token, opens ? 300 : 150));
            // Even with the gate shut, a session exists: the saved one when a token was seeded, a
            // guest one otherwise.
            Assert.Equal(UserManagerStatus.LoggedIn, Users.Status);
            Assert.Equal(user == null, Users.UserData.isGuest);
            if (user != null) Assert.Equal(user, Users.UserData.username);
            Assert.True(SingletonOver<OverBaseInfoManager>.Main.LastOverBaseInfoData.result);
            var service = (SelderexServerServiceCenterManager)ServerServiceCenterProvider.MainServerService;
            Assert.True(service.LastServiceStatusData.result);
            // Each mode maps to its message type; any other mode means none.
            Assert.Equal(status switch { "maintenance" => ServiceStatusData.AppStatusMessageType.Maintenance, "force" => ServiceStatusData.AppStatusMessageType.ForceUpdate, _ => ServiceStatusData.AppStatusMessageType.None },
                service.LastServiceStatusData.appStatusMessageType);
            // the language file checked against the server and downloaded over the bundled one
            Assert.Equal("Languages (updated)", XMLLangLoader.main.GetString("Languages"));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Languages/SELDEREX/En/en.xml")));
            Assert.Equal(opens ? "Main" : "Login", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void LoginByEmailAndProviderLogoutAndWrongPasswordDialog()
        {
            Assert.True(Boot());
            string guestToken = PlayerPrefs.GetString(UserKeys.LastSelderexLoginToken);
            EmailLogin("anna@example.test", "anna-secret");
            Assert.Equal(("anna", false), (Users.UserData.username, Users.UserData.isGuest));
            string annaToken = PlayerPrefs.GetString(UserKeys.LastSelderexLoginToken);
            // Each log-in saves a new token, and the server knows the new one.
            Assert.NotEqual(guestToken, annaToken);
            Assert.NotNull(server.UserByToken(annaToken));

            // a provider's sign-in sheet hands a token for the chosen account
            SignInProviders.Install("marco.apple");
            Users.Login(LoginType.Apple);
            Until(() => Users.UserData.username == "marco" && Users.IsLogged);
            // RealLastLoginType records the provider used for the current session.
            Assert.Equal(LoginType.Apple, Users.UserData.RealLastLoginType);

            // log-out drops the saved token and signs in as a guest again
            Users.Logout();
            // Logout clears the saved token at once, before the guest sign-in runs.
            Assert.Equal("", PlayerPrefs.GetString(UserKeys.LastSelderexLoginToken));
            Until(() => Users.IsLogged);
            Assert.True(Users.UserData.isGuest);

            // a wrong password: the server's message in an error dialog, then back to a guest
            Users.Login(LoginType.Email, new SignEmailClassData { email = "anna@example.test", passwordHash = SecurityManager.HashMD5("nope") });
            Until(() => LastDialog != null);
            // The dialog comes first; the fallback guest session follows some frames later.
            Until(() => Users.IsLogged);
            Assert.Equal(server.Json("users.json")["messages"]["wrong_password"]["en"].ToString(), LastDialog.text);
            Assert.True(Users.UserData.isGuest);
        }

        [Fact]
        public void ALocalLanguageFileWithoutItsLanguage_IsReplaced()
        {
            string file = Path.Combine(Application.persistentDataPath, "Languages/SELDEREX/En/en.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A local file in the En folder holding only an It section.
            File.WriteAllText(file, "<languages><It><string name=\"Languages\">Lingue</string></It></languages>");
            Assert.True(Boot());
            // The file was replaced with the server's copy, whose English string is served.
            Assert.Equal("Languages (updated)", XMLLangLoader.main.GetString("Languages"));
        }

        [Fact]
        public void LightingSwitchBackDuringUnload_AndUnloadOfTheDefault_KeepOneDefaultScene()
        {
            Host.RegisterScene("CityLight", () => new GameObject("City Light", typeof(Light)));
            Assert.True(Boot());
            var switcher = AdditiveSceneSwitcher.main;
            Until(() => switcher.actualLightingScenesName != "" && !switcher.IsSwitchingAdditiveScene);
            var done = new System.Collections.Generic.List<string>();
            // Switching back to the default before CityLight finishes must leave exactly one
            // default scene loaded.
            switcher.ChangeLightData("CityLight");
            switcher.ChangeLightData("SimpleLightScene", () => done.Add("default"));
            Until(() => !switcher.IsSwitchingAdditiveScene);
            Assert.Equal(("default", "Main,SimpleLightScene"), (string.Join(",", done), Loaded));
            // Unloading the default lighting scene runs the callback but keeps that scene loaded.
            switcher.UnloadSceneData("SimpleLightScene", () => done.Add("unloaded"));
            Until(() => done.Count == 2);
            Assert.Equal("Main,SimpleLightScene", Loaded);
        }
    }
}
