// Stand-in for the engine's coroutine machinery: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation,
// and the scheduler the host runs each frame (nested enumerators wait for each other).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>An operation that finishes later; the stand-ins call MarkDone when it has.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unity's AsyncOperation also raises a completed event when it finishes; this stub has
        /// none, so callers can only poll isDone or yield the operation.
        /// </summary>
        bool m_IsDone;
        float m_Progress;

        public virtual bool isDone { get { return m_IsDone; } }
        public virtual float progress { get { return m_IsDone ? 1f : m_Progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Sets the progress shown while running (not an engine member).</summary>
        public void SetProgress(float value) { m_Progress = value; }
        /// <summary>Finishes the operation (not an engine member).</summary>
        public void MarkDone() { m_IsDone = true; }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Waiting;
        internal long m_YieldFrame;
        internal double m_ResumeTime;
        internal Coroutine() { }
    }

    /// <summary>The coroutine scheduler the host runs.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_Active = new List<Coroutine>();

        internal static void Clear() { foreach (Coroutine c in s_Active) c.m_Done = true; s_Active.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (Object.IsDead(owner)) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Active.Add(co);
            Advance(co);
            return co;
        }

        internal static void Finish(Coroutine co) { co.m_Done = true; co.m_Stack.Clear(); co.m_Waiting = null; }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner) Finish(routine);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Active) if (c.m_Owner == (object)owner) Finish(c);
        }

        /// <summary>Runs the coroutine until its next wait (or its end).</summary>
        internal static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.m_Done) return;
                if (Object.IsDead(co.m_Owner)) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Host.ReportException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.m_Stack.Push((IEnumerator)y); continue; }
                co.m_Waiting = y;
                co.m_YieldFrame = Time.frameCount;
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null) co.m_ResumeTime = Time.s_Time + wfs.m_Seconds;
                return;
            }
        }

        /// <summary>Resumes the coroutines whose wait is over. phase: 0 after Update, 1 fixed, 2 end of frame.</summary>
        internal static void Run(int phase)
        {
            Coroutine[] snapshot = s_Active.ToArray();
            foreach (Coroutine co in snapshot)
            {
                if (co.m_Done) continue;
                if (Object.IsDead(co.m_Owner)) { Finish(co); continue; }
                object w = co.m_Waiting;
                bool ready;
                if (w is WaitForEndOfFrame) ready = phase == 2;
                else if (w is WaitForFixedUpdate) ready = phase == 1 && Time.frameCount > co.m_YieldFrame;
                else if (phase != 0 || Time.frameCount <= co.m_YieldFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.s_Time >= co.m_ResumeTime - 1e-6;
                else if (w is Coroutine) ready = ((Coroutine)w).m_Done;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else ready = true;
                if (ready) Advance(co);
            }
            s_Active.RemoveAll(c => c.m_Done);
        }
    }

    /// <summary>Invoke / InvokeRepeating bookkeeping.</summary>
    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string name; public double time; public float rate; public bool cancelled; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Clear() { s_Entries.Clear(); }
        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            s_Entries.Add(new Entry { owner = owner, name = name, time = Time.s_Time + Math.Max(0f, time), rate = rate });
        }
        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries) if (e.owner == (object)owner && (name == null || e.name == name)) e.cancelled = true;
            s_Entries.RemoveAll(e => e.cancelled);
        }
        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.cancelled) continue;
                if (Object.IsDead(e.owner)) { e.cancelled = true; continue; }
                if (Time.s_Time < e.time - 1e-6) continue;
                if (e.rate > 0) e.time += e.rate; else e.cancelled = true;
                Messages.InvokeByName(e.owner, e.name, null);
            }
            s_Entries.RemoveAll(e => e.cancelled);
        }
    }
}
