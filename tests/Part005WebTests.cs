/*
 * Tests the framework's web requests, asset bundles, loadable objects, partial-download clean-up
 * and connection check against the local HTTP server reached through the inherited server and
 * baseUrl. Each test adds the managers it needs as components on new GameObjects. It then advances
 * the engine with Host.Step or Host.RunUntil until a condition holds or the limit passes. It
 * checks the result through the server's list of received requests, Host.Logs, status enums and
 * the JSON the echo endpoints send back. Sharing the "Engine" collection keeps these tests from
 * running in parallel with one another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using AssetBundleHelpers;
using LorlaRo.Common;
using UnityEngine;
using Xunit;
using static Tests.Part006Tests;

namespace Tests
{
    /// <summary>
    /// Part 005's web side: requests through WebCommunicationManager, bundles through
    /// AssetBundlesManager, loadable objects, partial-download clean-up and the connection check,
    /// run against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class Part005WebTests : ServerTests
    {
        /// <summary>
        /// Counts the requests the server recorded for one exact path; tests use it to prove that
        /// several askers of one resource caused a single download.
        /// </summary>
        int Hits(string path) => server.Received.Count(r => r.Path == path);

        /// <summary>
        /// Builds an asker that starts its own request and records its outcome in ended, so a test
        /// can wait for ended.Count to reach the number of askers.
        /// </summary>
        SimpleWebCommunicationAsker Asker(Dictionary<string, bool> ended, string id, UWRType type, string path, params FormField[] fields)
        {
            var asker = new GameObject(id).AddComponent<SimpleWebCommunicationAsker>();
            asker.id = id;
            asker.url = baseUrl + path;
            asker.UWRType = type;
            asker.stringFormFields = fields.ToList();
            // None of the tests calls a send method on these askers; downloadOnStart is what
            // starts each request once the engine is stepped.
            asker.downloadOnStart = true;
            // The key adds the instance id because two askers may share a name. The shared test
            // makes two named "shared": keyed by name alone, the second result would overwrite the
            // first, and ended.Count would stop at 6 instead of 7.
            string key = asker.GetInstanceID().ToString();
            asker.WebCommunicationEnded += ok => ended[asker.name + "#" + key] = ok;
            return asker;
        }

        /// <summary>
        /// Parses the downloaded text as JSON. The echo endpoints answer with fields such as
        /// method, query, form, files, body, headers and contentType, which the asserts read back.
        /// </summary>
        static JsonNode Echo(WebCommunicationAsker asker) => JsonNode.Parse(asker.WebCommunicationObject.UWRHelper.RequestDownloadedText);

        [Fact]
        public void WebCommunicationManagerRunsEachRequestKindAndSharesOneRequestPerId()
        {
            // The manager must exist before the askers are stepped, since their requests go
            // through it.
            new GameObject("web").AddComponent<WebCommunicationManager>();
            var ended = new Dictionary<string, bool>();

            // The value holds a space and an ampersand, so it passes only if the query is
            // URL-encoded. Sent raw, the server would split at the ampersand and read city as
            // "Rome " with a stray " Milan" key.
            var get = Asker(ended, "get", UWRType.GET, "echo/get", new FormField("city", "Rome & Milan"), new FormField("n", "2"));
            // The second field is sent as a binary file part (three bytes, a file name and a MIME
            // type); the size check below expects exactly 3.
            var post = Asker(ended, "post", UWRType.POST, "echo/post", new FormField("user", "ann"), new FormField("avatar", null, true, new byte[] { 1, 2, 3 }, "a.bin", "application/octet-stream"));
            // The age is given as a JSON number node, so the body must carry 7 as a number; the
            // int cast below would throw on a JSON string.
            var json = Asker(ended, "json", UWRType.POSTCONBODYJSON, "echo/json", new FormField("user", "ann"), new FormField("age", null, node: new SimpleJSON.JSONNumber(7)));

            string upload = Path.Combine(Host.PersistentDataPath, "up.txt");
            File.WriteAllText(upload, "uploaded file body");
            var put = Asker(ended, "put", UWRType.PUT, "echo/put");
            put.webCommunicationHandlerType = WebCommunicationHandlerType.FileUpload;
            put.filePathToUpload = upload;

            // The file goes into a "down" folder that the test never creates, so the download
            // handler has to create the directory before it writes.
            string saved = Path.Combine(Host.PersistentDataPath, "down", "notes.txt");
            var download = Asker(ended, "download", UWRType.GET, "assets/notes.txt");
            download.webCommunicationHandlerType = WebCommunicationHandlerType.File;
            download.filePathWhereSave = saved;

            var shared1 = Asker(ended, "shared", UWRType.GET, "echo/shared");
            var shared2 = Asker(ended, "shared", UWRType.GET, "echo/shared");

            // Seven results are expected: get, post, json, put, download and the two askers
            // sharing the "shared" id.
            Assert.True(Host.RunUntil(() => ended.Count == 7, 3000));
            // The key is passed as the message, so a failure names the asker that ended badly.
            Assert.All(ended, e => Assert.True(e.Value, e.Key));

            JsonNode g = Echo(get);
            Assert.Equal("GET", (string)g["method"]);
            Assert.Equal("Rome & Milan", (string)g["query"]["city"]);
            Assert.Equal("2", (string)g["query"]["n"]);

            JsonNode p = Echo(post);
            Assert.Equal("POST", (string)p["method"]);
            Assert.Equal("ann", (string)p["form"]["user"]);
            Assert.Equal("a.bin", (string)p["files"]["avatar"]["fileName"]);
            Assert.Equal(3, (int)p["files"]["avatar"]["size"]);

            JsonNode j = Echo(json);
            Assert.StartsWith("application/json", (string)j["contentType"]);
            JsonNode body = JsonNode.Parse((string)j["body"]);
            Assert.Equal("ann", (string)body["user"]);
            Assert.Equal(7, (int)body["age"]);

            JsonNode u = Echo(put);
            Assert.Equal("PUT", (string)u["method"]);
            Assert.Equal("uploaded file body", (string)u["body"]);

            // The saved copy must match the file the server serves from its ServerData folder byte
            // for byte as text.
            Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "assets", "notes.txt")), File.ReadAllText(saved));

            // Two askers with the same id get one shared communication object, and the server sees
            // one request rather than two.
            Assert.Same(shared1.WebCommunicationObject, shared2.WebCommunicationObject);
            Assert.Equal(1, Hits("/echo/shared"));
        }

        [Fact]
        public void MissingPathReportsTheErrorAndReleasesTheRequest()
        {
            new GameObject("web").AddComponent<WebCommunicationManager>();
            var ended = new Dictionary<string, bool>();
            // The server has no such asset, so the request ends in failure.
            var missing = Asker(ended, "missing", UWRType.GET, "assets/none.txt");

            Assert.True(Host.RunUntil(() => ended.Count == 1, 2000));

            // After the failed request, the asker reports false, its status returns to None, it
            // drops its object, and the manager keeps no active request, so nothing stays held.
            Assert.False(ended.Values.Single());
            Assert.Equal(WebCommunicationObjectAskerStatus.None, missing.AskStatus);
            Assert.Null(missing.WebCommunicationObject);
            Assert.Empty(WebCommunicationManager.main.ActiveWebCommunicationsCopy);
        }

        [Fact]
        public void HttpProxyRequestReadsAnswerHeadersAndCode()
        {
            new GameObject("web").AddComponent<WebCommunicationManager>();
            // Sends a form post through the proxy request type directly, with no asker involved;
            // the manager component is still added first.
            var request = HttpProxyUnityWebRequest.Post(baseUrl + "echo/proxy", new Dictionary<string, string> { { "k", "v" } });
            // The custom header must reach the server, whose echo returns it under headers.
            request.SetRequestHeader("X-Test", "yes");
            request.StartSendWebRequest();

            Assert.True(Host.RunUntil(() => request.isDone, 2000));

            Assert.Null(request.error);
            Assert.Equal(200, request.responseCode);
            Assert.StartsWith("application/json", request.GetResponseHeader("Content-Type"));
            JsonNode echo = JsonNode.Parse(request.downloadHandlerText);
            Assert.Equal("v", (string)echo["form"]["k"]);
            Assert.Equal("yes", (string)echo["headers"]["X-Test"]);

            // A JSON post, also with the JSON-body type, sends its text as the body.
            var json = HttpProxyUnityWebRequest.Post(baseUrl + "echo/proxy", "{\"k\":\"v\"}");
            // The type is changed after Post and before StartSendWebRequest; the echoed body shows
            // that the raw JSON text was sent.
            json.uwrType = UWRType.POSTCONBODYJSON;
            json.StartSendWebRequest();
            Assert.True(Host.RunUntil(() => json.isDone, 2000));
            Assert.Equal("{\"k\":\"v\"}", (string)JsonNode.Parse(json.downloadHandlerText)["body"]);
        }

        [Fact]
        public void AFileBundleLoadCutShortIsExhumedByTheNextAsker()
        {
            // Puts the bundle file into the internal bundle folder, because File mode loads from
            // disk rather than from the server.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "ServerData", "assets", "testbundle.unity3d"), InternalDir.Bundle.Path + "/testbundle.unity3d");
            var manager = new GameObject("bundles").AddComponent<AssetBundlesManager>();
            manager.Mode = AssetBundlesLoadMode.File;
            var first = new GameObject("first").AddComponent<BundleUser>();
            var second = new GameObject("second").AddComponent<BundleUser>();

            // The first asker starts the load and leaves in the same frame, before anything is
            // stepped, so the load is still running when the second asker arrives.
            first.Ask("testbundle");
            first.Leave();
            second.Ask("testbundle");

            // The second asker must get the bundle, and the first must end as unavailable.
            Assert.True(Host.RunUntil(() => second.AskStatus != AssetBundleAskStatus.Waiting, 10));
            Assert.Equal(AssetBundleAskStatus.BundleAvailable, second.AskStatus);
            Assert.Equal(AssetBundleAskStatus.BundleUnavailable, first.AskStatus);
            Assert.Equal(4, second.AssetBundleLoaded.Bundle.LoadAllAssetsAsync().allAssets.Length);
            // The logs should show one "On Loading Dying" and one "Exhumed": the load abandoned by
            // the first asker is revived for the second instead of being started again.
            Assert.Single(Host.Logs, l => l.Contains("On Loading Dying"));
            Assert.Single(Host.Logs, l => l.Contains("Exhumed"));
        }

        [Fact]
        public void StoppingANestableCoroutineStopsItsBranchesAndAbortsItsRequest()
        {
            var host = new GameObject("host").AddComponent<WebCommunicationManager>();
            // Port 0 lets the OS pick a free port. The listener never accepts or answers, so the
            // request stays pending until something aborts it.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var ticks = new List<string>();
                IEnumerator Tick(string name)
                {
                    while (true)
                    {
                        ticks.Add(name);
                        yield return null;
                    }
                }

                // Builds the tree root, then child, then grandchild, and hangs the request off
                // child with the last flag false.
                NestableCoroutine root = host.StartNestableCoroutine(Tick("root"), true);
                host.StartNestedCoroutine(Tick("child"), root, out NestableCoroutine child, true);
                host.StartNestedCoroutine(Tick("grandchild"), child, true);
                var uwr = new UWRHelper();
                host.StartUWRNestedCoroutine(uwr, uwr.WaitForRequestGet("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/"), child, out NestableCoroutine request, false);
                var dead = new List<NestableCoroutine>();
                // Records the order in which the request and child coroutines die.
                child.coroutineDead += dead.Add;
                request.coroutineDead += dead.Add;
                // One step lets the request start, and it must still be pending.
                Host.Step();
                Assert.False(uwr.IsRequestDone);

                // Stopping child must stop grandchild and the request too. Over the next two steps
                // only root ticks, giving exactly two "root" entries.
                host.StopNestableCoroutine(child);
                ticks.Clear();
                Host.Step(2);

                Assert.Equal(new[] { "root", "root" }, ticks);
                Assert.Equal(CoroutineStatus.Running, root.Status);
                // The request coroutine dies before its parent, and its helper ends with the abort
                // error instead of hanging on the silent socket.
                Assert.Equal(new[] { request, child }, dead);
                Assert.True(uwr.IsRequestDone);
                Assert.Equal("Request aborted", uwr.RequestError);
            }
            finally
            {
                // The listener is stopped in finally so its port is released even when an assert
                // fails.
                silent.Stop();
            }
        }

        [Fact]
        public void ANestableCoroutineDiesAfterItsTrackedChildrenButNotItsBranches()
        {
            var host = new GameObject("host").AddComponent<WebCommunicationManager>();
            IEnumerator Frames(int count)
            {
                for (int i = 0; i < count; i++)
                {
                    yield return null;
                }
            }

            var dead = new List<string>();
            // The parent's own body finishes after one frame. The tracked child runs for 5 frames
            // and the untracked branch for 50.
            NestableCoroutine parent = host.StartNestableCoroutine(Frames(1), true);
            host.StartNestedCoroutine(Frames(5), parent, out NestableCoroutine tracked, true);
            host.StartNestedCoroutine(Frames(50), parent, out NestableCoroutine branch, false);
            parent.coroutineDead += c => dead.Add("parent");
            tracked.coroutineDead += c => dead.Add("tracked");

            // Three steps in, the parent body is done but the tracked child still has frames left,
            // so the parent waits in WaitingNested.
            Host.Step(3);
            Assert.Equal(CoroutineStatus.WaitingNested, parent.Status);
            Assert.True(Host.RunUntil(() => parent.Status == CoroutineStatus.Dead, 10));

            // The parent dies only after its tracked child. The branch, not tracked, keeps running
            // after its parent is dead.
            Assert.Equal(new[] { "tracked", "parent" }, dead);
            Assert.Equal(CoroutineStatus.Running, branch.Status);
        }

        /// <summary>An asker that uses one asset and all assets of a bundle for as long as its owner coroutine lives.</summary>
        class BundleUser : AssetBundleAsker
        {
            /// <summary>
            /// The owner is passed as a function because this iterator is created before the
            /// coroutine that runs it exists. Its handle arrives later through the start callback,
            /// so it must be read lazily. Both retrievals nest under that owner. The loop then
            /// keeps the owner alive until release returns true.
            /// </summary>
            public IEnumerator Use(string bundle, AssetFromBundle<GameObject> one, AllAssetsFromBundle all, Func<NestableCoroutine> owner, Func<bool> release)
            {
                Name = bundle;
                yield return this.StartNestedCoroutine(RetrieveAssetFromBundle(one, owner()), owner());
                yield return this.StartNestedCoroutine(RetrieveAssetsFromBundle(all, owner()), owner());
                while (!release())
                {
                    yield return null;
                }
            }

            public void Ask(string bundle)
            {
                // Name identifies the bundle, so it is set before asking.
                Name = bundle;
                AskForAssetBundle();
            }

            public void Leave()
            {
                // Gives up the bundle at once, even while it is still loading; the exhume test
                // relies on this.
                AssetBundleNoLongerNeeded(true);
            }

            /// <summary>
            /// These hooks are left empty; the tests read the asker's state directly.
            /// </summary>
            public override void OnAskStatusChanged() { }
            public override void OnAssetBundleWaiting() { }
            public override void OnLoadAssetWaiting(AssetFromBundleObject assetLoading) { }
        }

        [Fact]
        public void BundleFromServerGivesAssetsAndIsReleasedWhenItsOwnerCoroutineDies()
        {
            var manager = new GameObject("bundles").AddComponent<AssetBundlesManager>();
            // Stream mode fetches the bundle from the server URL, which Use sets as the asker's
            // Name.
            manager.Mode = AssetBundlesLoadMode.Stream;
            string url = baseUrl + "assets/testbundle.unity3d";

            bool release = false;
            var users = new List<BundleUser>();
            var owners = new List<NestableCoroutine>();
            var ones = new List<AssetFromBundle<GameObject>>();
            var alls = new List<AllAssetsFromBundle>();
            for (int i = 0; i < 2; i++)
            {
                var user = new GameObject("user" + i).AddComponent<BundleUser>();
                // With UnloadAll and the NoAssetInUse mode, each user gives up the bundle by
                // itself once its assets are no longer used. After the owner coroutines die, the
                // bundle can be unloaded.
                user.UnloadAll = true;
                user.AutomaticallyNotifyAssetBundleDisuseMode = AutomaticallyNotifyAssetBundleDisuseMode.NoAssetInUse;
                var one = new AssetFromBundle<GameObject>("Cube");
                var all = new AllAssetsFromBundle();
                // Each lambda needs its own copy of the index. Capturing i would read 2 after the
                // loop, so owners[2] would be out of range.
                int index = i;
                user.StartNestableCoroutine(user.Use(url, one, all, () => owners[index], () => release), c => owners.Add(c));
                users.Add(user);
                ones.Add(one);
                alls.Add(all);
            }

            // Waits until both users have received every asset of the bundle.
            Assert.True(Host.RunUntil(() => alls.All(a => a.AllBundleAssets.Length > 0), 2000));

            // Two users share one download, one loaded bundle and the same Cube instance.
            Assert.Equal(1, Hits("/assets/testbundle.unity3d"));
            GameObject cube = ones[0].Asset;
            Assert.Equal("Cube", cube.name);
            Assert.Same(cube, ones[1].Asset);
            // The bundle holds four assets in this order; the third is an 8-pixel-wide texture.
            Assert.Equal(new[] { "Cube", "Sphere", "red", "readme" }, alls[0].AllBundleAssets.Select(a => a.name));
            Assert.Equal(8, ((Texture2D)alls[0].AllBundleAssets[2]).width);
            AssetBundleLoaded loaded = users[0].AssetBundleLoaded;
            Assert.Same(loaded, users[1].AssetBundleLoaded);
            Assert.Equal(AssetBundleAskStatus.BundleAvailable, users[0].AskStatus);

            // Letting Use finish ends both owner coroutines, which should release the assets and
            // then the bundle.
            release = true;
            Assert.True(Host.RunUntil(() => owners.All(o => o.Status == CoroutineStatus.Dead) && users.All(u => u.AskStatus == AssetBundleAskStatus.BundleUnavailable), 600));

            Assert.Null(ones[0].Asset);
            Assert.Empty(alls[1].AllBundleAssets);
            Assert.Equal(LiveStatus.Dead, loaded.Status);
            // The == operator is used because Unity overloads it to report a destroyed object as
            // null, which a plain reference null check would miss.
            Assert.True(cube == null);
        }

        [Fact]
        public void LoadableObjectsAreSharedByIdAndQueuedUnderTheCap()
        {
            new GameObject("web").AddComponent<WebCommunicationManager>();
            Host.RegisterResource("TestTextures/blue2x2", new Texture2D(2, 2));
            var manager = new GameObject("loadables").AddComponent<LoadableObjectsManager>();
            manager.useQueue = true;
            // With the queue on and a cap of one, only one loadable object loads at a time and the
            // rest wait.
            manager.maxSimultaneousLoad = 1;
            var statuses = new Dictionary<string, List<LoadableObjectStatus>>();

            LoadableObjectAsker Ask(string name, LoadableObject loadableObject)
            {
                var asker = new GameObject(name).AddComponent<LoadableObjectAsker>();
                asker.loadableObjectsManager = manager;
                statuses[name] = new List<LoadableObjectStatus>();
                asker.OnLoadableObjectStatusChangedEvent += s => statuses[name].Add(s);
                asker.AskForALoadableObject(loadableObject);
                return asker;
            }

            // Each call builds a new object, but with the same Id "red". The second ask must get
            // the first instance back instead of starting another download.
            LoadableObject Web() => new LoadableObject { Id = "red", Url = baseUrl + "assets/red4x3.png", LoadType = LoadType.WebComunication, WebObjectType = WebCommunicationHandlerType.Texture };
            var first = Ask("first", Web());
            var second = Ask("second", Web());
            var resource = Ask("resource", new LoadableObject { Id = "res", Url = "TestTextures/blue2x2", LoadType = LoadType.Resources, ResourcesObjectType = ResourcesObjectType.Texture });

            Assert.Same(first.LoadableObject, second.LoadableObject);
            // The red texture takes the single slot at once, so the resource texture is left
            // Waiting.
            Assert.Equal(LoadableObjectStatus.Loading, first.LoadableObject.Status);
            Assert.Equal(LoadableObjectStatus.Waiting, resource.LoadableObject.Status);

            // The resource texture can only load after the red texture frees the slot, so this
            // also waits for the red one.
            Assert.True(Host.RunUntil(() => resource.LoadableObject.Status == LoadableObjectStatus.Loaded, 2000));

            Assert.Equal(1, Hits("/assets/red4x3.png"));
            var texture = (Texture2D)first.LoadableObject.Object;
            Assert.Equal(4, texture.width);
            Assert.Equal(3, texture.height);
            // The second asker joined an object already loading, so it hears only Loaded. The
            // queued resource goes through Waiting, Loading and Loaded.
            Assert.Equal(new[] { LoadableObjectStatus.Loading, LoadableObjectStatus.Loaded }, statuses["first"]);
            Assert.Equal(new[] { LoadableObjectStatus.Loaded }, statuses["second"]);
            Assert.Equal(new[] { LoadableObjectStatus.Waiting, LoadableObjectStatus.Loading, LoadableObjectStatus.Loaded }, statuses["resource"]);
            Assert.IsAssignableFrom<Texture>(resource.LoadableObject.Object);

            LoadableObject shared = first.LoadableObject;
            // Destroying one of two askers leaves the shared object Loaded. Destroying the last
            // one unloads it. One more step passes before the texture reads as destroyed, since
            // Unity's Destroy takes effect later in the frame.
            UnityEngine.Object.Destroy(first.gameObject);
            Host.Step();
            Assert.Equal(LoadableObjectStatus.Loaded, shared.Status);
            UnityEngine.Object.Destroy(second.gameObject);
            Host.Step();
            Assert.Equal(LoadableObjectStatus.Unloaded, shared.Status);
            Host.Step();
            Assert.True(texture == null);
        }

        [Fact]
        public void FilesOnDownloadManagerDeletesPartialFilesOnTheNextStart()
        {
            string persistent = Host.PersistentDataPath;
            string partial = Path.Combine(persistent, "partial.bin");
            string finished = Path.Combine(persistent, "finished.bin");
            File.WriteAllText(partial, "half");
            File.WriteAllText(finished, "all");

            new GameObject("files").AddComponent<FilesOnDownloadManager>();
            // The partial file stays registered as in progress. The finished one is removed again,
            // as a completed download would be.
            FilesOnDownloadManager.Main.Add(partial);
            FilesOnDownloadManager.Main.Add(finished);
            FilesOnDownloadManager.Main.Remove(finished);

            // Reset acts as a restart. The data path is assigned again so the new manager looks in
            // the same folder.
            Host.Reset();
            Host.PersistentDataPath = persistent;
            new GameObject("files").AddComponent<FilesOnDownloadManager>();

            // On start the manager deletes files still registered and clears its list, keeping
            // only the completed file.
            Assert.False(File.Exists(partial));
            Assert.True(File.Exists(finished));
            Assert.Empty(FilesOnDownloadManager.Main.paths);
        }

        [Fact]
        public void InternetConnectionManagerRatesPingsAndFallsBackWhenNoAnswerComes()
        {
            var changes = new List<InternetConnectionStatus>();
            Action changed = () => changes.Add(InternetConnectionManager.main.InternetConnectionStatus);
            // The event is static and outlives the test, so it is removed in finally.
            InternetConnectionManager.ConnectionTypeChanged += changed;
            try
            {
                var manager = new GameObject("net").AddComponent<InternetConnectionManager>();
                // Private settings are set by reflection so the manager pings localhost.
                Set(manager, "mainPingAddress", "127.0.0.1");
                Set(manager, "fallbackPingAddress", "127.0.0.1");
                // With the low-ping limit at -1, no measured ping can count as low. The first
                // result is rated NotGoodConnection, yet a connection still exists.
                Set(manager, "pingConsideredLow", -1f);

                Assert.True(Host.RunUntil(() => manager.lastPings.Count > 0, 600));
                Assert.Equal(InternetConnectionStatus.NotGoodConnection, manager.InternetConnectionStatus);
                Assert.True(manager.ThereIsAConnection);

                Host.Reset();
                changes.Clear();
                manager = new GameObject("net").AddComponent<InternetConnectionManager>();
                // Neither address can answer, so no ping result arrives.
                Set(manager, "mainPingAddress", "no-answer");
                Set(manager, "fallbackPingAddress", "no-answer");

                // Without answers the status must fall to SoBadConnection with an empty ping list
                // and the fallback flag off. The changes list shows GoodConnection first, then the
                // drop.
                Assert.True(Host.RunUntil(() => manager.InternetConnectionStatus == InternetConnectionStatus.SoBadConnection, 5000));
                Assert.True(manager.usefallbackPing == false);
                Assert.Empty(manager.lastPings);
                Assert.Equal(new[] { InternetConnectionStatus.GoodConnection, InternetConnectionStatus.SoBadConnection }, changes);
            }
            finally
            {
                InternetConnectionManager.ConnectionTypeChanged -= changed;
            }
        }

        [Fact]
        public void InternetConnectionManagerRetriesAFailedDnsLookup()
        {
            var manager = new GameObject("net").AddComponent<InternetConnectionManager>();
            Set(manager, "strHostName", new string('a', 300)); // too long: the lookup throws at once
            // A short retry interval lets the test see repeated attempts within a few steps.
            manager.dnsTestInterval = 0.1f;
            Host.Step(2);
            // After the failed lookup, dnsDone must stay false rather than the check giving up.
            Assert.False(manager.dnsDone);

            // Giving a resolvable name proves the manager retries the lookup on its own.
            Set(manager, "strHostName", "localhost");
            Assert.True(Host.RunUntil(() => manager.dnsDone, 200));
        }

        [Fact]
        public void AnAskerThatAsksForAnotherIdReleasesTheObjectItHeld()
        {
            Host.RegisterResource("TestTextures/blue2x2", new Texture2D(2, 2));
            Host.RegisterResource("TestTextures/green2x2", new Texture2D(2, 2));
            var manager = new GameObject("loadables").AddComponent<LoadableObjectsManager>();
            var asker = new GameObject("asker").AddComponent<LoadableObjectAsker>();
            asker.loadableObjectsManager = manager;
            LoadableObject Res(string id) => new LoadableObject { Id = id, Url = "TestTextures/" + id, LoadType = LoadType.Resources, ResourcesObjectType = ResourcesObjectType.Texture };
            // The asker's first request must not log OnRemoveAsker, since it holds nothing to give
            // up.
            asker.AskForALoadableObject(Res("blue2x2"));
            Assert.DoesNotContain(Host.Logs, l => l.Contains("OnRemoveAsker")); // a new asker has nothing to release
            LoadableObject held = asker.LoadableObject;
            Assert.True(Host.RunUntil(() => held.Status == LoadableObjectStatus.Loaded, 200));

            // Asking for another id must drop the held object. A few steps later it is unloaded
            // and gone from the manager's active list.
            asker.AskForALoadableObject(Res("green2x2"));
            Host.Step(3);
            Assert.Equal(LoadableObjectStatus.Unloaded, held.Status);
            Assert.DoesNotContain(held, manager.ActiveLoadableObjectCopy);
        }

        [Fact]
        public void ALoadableObjectsManagerWhoseQueueListCameBackAsAPlainListStillQueues()
        {
            new GameObject("web").AddComponent<WebCommunicationManager>();
            var manager = new GameObject("loadables").AddComponent<LoadableObjectsManager>();
            manager.useQueue = true;
            manager.maxSimultaneousLoad = 1;
            // Replaces the queue field with a plain list, and the cap must still hold.
            Set(manager, "_queueLoadableObjects", new List<LoadableObject>()); // as the engine deserializes the List<T> field
            LoadableObjectAsker Ask(string id)
            {
                var asker = new GameObject(id).AddComponent<LoadableObjectAsker>();
                asker.loadableObjectsManager = manager;
                asker.AskForALoadableObject(new LoadableObject { Id = id, Url = baseUrl + "assets/red4x3.png", LoadType = LoadType.WebComunication, WebObjectType = WebCommunicationHandlerType.Texture });
                return asker;
            }
            Ask("one");
            var second = Ask("two");
            // With one slot taken by "one", the second object must wait, then load once the slot
            // is free.
            Assert.Equal(LoadableObjectStatus.Waiting, second.LoadableObject.Status);
            Assert.True(Host.RunUntil(() => second.LoadableObject.Status == LoadableObjectStatus.Loaded, 2000));
        }

        /// <summary>
        /// Makes SetWebCommunicationObject callable, so a test can attach an asker to a shared
        /// request without asking.
        /// </summary>
        class Holder : SimpleWebCommunicationAsker { public void Hold() => SetWebCommunicationObject(); }

        [Fact]
        public void AnAskerThatNeverAskedLeavesTheSharedRequestRunning()
        {
            new GameObject("web").AddComponent<WebCommunicationManager>();
            var ended = new Dictionary<string, bool>();
            // A real asker starts the shared request, and one step lets it begin.
            Asker(ended, "shared", UWRType.GET, "echo/shared");
            Host.Step();
            var idle = new GameObject("idle").AddComponent<Holder>();
            (idle.id, idle.url) = ("shared", baseUrl + "echo/shared");
            // The idle asker attaches to the same id and then stops without ever asking. The
            // original request must still finish with success.
            idle.Hold();
            idle.Stop();
            Assert.True(Host.RunUntil(() => ended.Count == 1, 2000));
            Assert.True(ended.Values.Single());
        }
    }
}
