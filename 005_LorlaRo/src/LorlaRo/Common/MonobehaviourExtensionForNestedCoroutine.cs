using System;
using System.Collections;
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Starts and stops nestable coroutines on a MonoBehaviour. A root is started with
    /// StartNestableCoroutine; StartNestedCoroutine hangs a child under a parent, so stopping the
    /// parent stops it too. The node is handed out (return value, ref or callback) before the first
    /// step of the routine runs, so the routine can already read it.
    /// </summary>
    public static class MonobehaviourExtensionForNestedCoroutine
    {
        public static NestableCoroutine StartNestableCoroutine(this MonoBehaviour monoBehaviour, IEnumerator routine, bool isTrackable = true)
        {
            NestableCoroutine nestableCoroutine = new NestableCoroutine();
            nestableCoroutine.Attach(monoBehaviour, null, isTrackable);
            nestableCoroutine.Run(routine);
            return nestableCoroutine;
        }

        public static void StartNestableCoroutine(this MonoBehaviour monoBehaviour, IEnumerator routine, ref NestableCoroutine nestableCoroutine)
        {
            nestableCoroutine = new NestableCoroutine();
            nestableCoroutine.Attach(monoBehaviour, null, true);
            nestableCoroutine.Run(routine);
        }

        /// <summary>
        /// The callback receives the node before the first step of the routine.
        /// </summary>
        public static NestableCoroutine StartNestableCoroutine(this MonoBehaviour monoBehaviour, IEnumerator routine, Action<NestableCoroutine> callback)
        {
            NestableCoroutine nestableCoroutine = new NestableCoroutine();
            nestableCoroutine.Attach(monoBehaviour, null, true);
            callback(nestableCoroutine);
            nestableCoroutine.Run(routine);
            return nestableCoroutine;
        }

        /// <summary>
        /// A nested coroutine keeps its parent waiting until it ends; a new branch does not.
        /// </summary>
        public static Coroutine StartNestedCoroutine(this MonoBehaviour monoBehaviour, IEnumerator routine, NestableCoroutine mainCoroutine, bool newBranch = false)
        {
            NestableCoroutine nestableCoroutine;
            return StartNestedCoroutine(monoBehaviour, routine, mainCoroutine, out nestableCoroutine, !newBranch);
        }

        public static Coroutine StartNestedCoroutine(this MonoBehaviour monoBehaviour, IEnumerator routine, NestableCoroutine mainCoroutine, out NestableCoroutine nestableCoroutine, bool isTrackable = true)
        {
            nestableCoroutine = new NestableCoroutine();
            nestableCoroutine.Attach(monoBehaviour, mainCoroutine, isTrackable);
            return nestableCoroutine.Run(routine);
        }

        /// <summary>
        /// Runs the helper's request routine as a nested coroutine; stopping it aborts the request.
        /// </summary>
        public static Coroutine StartUWRNestedCoroutine(this MonoBehaviour monoBehaviour, UWRHelper uwrHelper, IEnumerator routine, NestableCoroutine mainCoroutine)
        {
            NestableCoroutine nestableCoroutine;
            return StartUWRNestedCoroutine(monoBehaviour, uwrHelper, routine, mainCoroutine, out nestableCoroutine, true);
        }

        public static Coroutine StartUWRNestedCoroutine(this MonoBehaviour monoBehaviour, UWRHelper uwrHelper, IEnumerator routine, NestableCoroutine mainCoroutine, out NestableCoroutine nestableCoroutine, bool isTrackable = true)
        {
            nestableCoroutine = new UWRNestedCoroutine(uwrHelper);
            nestableCoroutine.Attach(monoBehaviour, mainCoroutine, isTrackable);
            return nestableCoroutine.Run(routine);
        }

        public static void StopNestableCoroutine(this MonoBehaviour monoBehaviour, NestableCoroutine nestableCoroutine)
        {
            if (nestableCoroutine != null)
            {
                nestableCoroutine.Stop();
            }
        }
    }
}
