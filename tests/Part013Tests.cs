using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LorlaRo.Common;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 009 (GLTF loader), 013 (environments) and 014 (NFT items) against the server stand-in, in scenes
    /// built through Host.
    /// </summary>
    [Collection("Engine")]
    public class Part013Tests : IDisposable
    {
        readonly BackendServer server = new BackendServer();
        readonly string baseUrl;

        public Part013Tests()
        {
            Host.Reset();
            baseUrl = server.Start();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        static T Set<T>(T target, string field, object value)
        {
            Part006Tests.Set(target, field, value);
            return target;
        }

        /// <summary>A nestable coroutine that runs until the test ends, as a caller's task would.</summary>
        static NestableCoroutine Task(MonoBehaviour owner)
        {
            return owner.StartNestableCoroutine(Forever());
            static IEnumerator Forever() { while (true) yield return null; }
        }

        [Fact]
        public void GltfLoaderBuildsTheModelUnderItsParentAndReportsABrokenFile()
        {
            var parent = new GameObject("Parent");
            var loader = new GameObject("Loader").AddComponent<SelderexGLTFLoader>();
            var progress = new List<float>();
            var ends = new List<bool>();
            GameObject completed = null;
            loader.OnLoadingPercentage += progress.Add;
            loader.loadingEnd += ends.Add;
            Task load = loader.LoadUrl(baseUrl + "env/files/builder_env.glb", parent.transform, Task(parent.AddComponent<EmptyBehaviour>()), onLoadCompleted: go => completed = go);
            Assert.True(Host.RunUntil(() => load.IsCompleted, 100000));
            Host.Step();
            Assert.Equal(new[] { true }, ends);
            Assert.NotNull(completed);
            Assert.Same(parent.transform, completed.transform.parent);
            Assert.Equal(new[] { "EnvironmentRoot", "Floor", "Pavilion", "Lamp" }, completed.GetComponentsInChildren<Transform>().Skip(2).Select(t => t.name));
            Assert.Equal(1f, progress.Last());
            Assert.True(loader == null, "the loader removes itself once the model is handed over");

            var broken = new GameObject("Loader").AddComponent<SelderexGLTFLoader>();
            ends.Clear();
            broken.loadingEnd += ends.Add;
            completed = null;
            load = broken.LoadUrl(baseUrl + "env/files/broken.glb", parent.transform, Task(parent.GetComponent<EmptyBehaviour>()), onLoadCompleted: go => completed = go);
            Assert.True(Host.RunUntil(() => load.IsCompleted, 100000));
            Assert.Equal(new[] { false }, ends);
            Assert.Null(completed);
        }
    }

    public class EmptyBehaviour : MonoBehaviour { }
}
