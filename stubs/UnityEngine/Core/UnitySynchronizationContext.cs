// Stand-in for the engine's UnitySynchronizationContext: on the thread that runs the frames, an `await` resumes in
// the frame loop (after Update, where the engine runs its delayed tasks) instead of on a pool thread.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        static readonly UnitySynchronizationContext s_Main = new UnitySynchronizationContext();
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> m_Queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();

        [ModuleInitializer]
        internal static void Install()
        {
            Host.AfterReset += () =>
            {
                lock (s_Main.m_Queue) s_Main.m_Queue.Clear();
                SetSynchronizationContext(s_Main);
            };
            Host.BeforeFrame += () => { if (Current != s_Main) SetSynchronizationContext(s_Main); };
            Host.AfterUpdate += s_Main.Execute;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (m_Queue) m_Queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            d(state);
        }

        /// <summary>Runs what was posted before this frame's turn; what they post runs in the next frame's.</summary>
        void Execute()
        {
            KeyValuePair<SendOrPostCallback, object>[] due;
            lock (m_Queue)
            {
                due = m_Queue.ToArray();
                m_Queue.Clear();
            }
            foreach (KeyValuePair<SendOrPostCallback, object> work in due)
            {
                try { work.Key(work.Value); }
                catch (System.Exception e) { Host.ReportException(e); }
            }
        }
    }
}
