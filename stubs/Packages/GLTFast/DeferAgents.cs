// Stand-in for glTFast's defer agents (GLTFast.IDeferAgent, TimeBudgetPerFrameDeferAgent, UninterruptedDeferAgent):
// they decide when a load hands the rest of its work to the next frame.
using System.Diagnostics;
using System.Threading.Tasks;
using UnityEngine;

namespace GLTFast
{
    public interface IDeferAgent
    {
        bool ShouldDefer();
        Task BreakPoint();
    }

    /// <summary>Never defers: the whole load runs at once.</summary>
    public class UninterruptedDeferAgent : IDeferAgent
    {
        public bool ShouldDefer()
        {
            return false;
        }

        public Task BreakPoint()
        {
            return Task.CompletedTask;
        }
    }

    /// <summary>Defers to the next frame once the load has used more than its share of this frame's real time.</summary>
    public class TimeBudgetPerFrameDeferAgent : MonoBehaviour, IDeferAgent
    {
        [Range(0.01f, 1f)] public float frameBudget = 0.5f;
        readonly Stopwatch sinceFrameStart = Stopwatch.StartNew();
        TaskCompletionSource<bool> nextFrame;

        void Update()
        {
            sinceFrameStart.Restart();
            var waiting = nextFrame;
            nextFrame = null;
            waiting?.SetResult(true);
        }

        public bool ShouldDefer()
        {
            return sinceFrameStart.Elapsed.TotalSeconds > frameBudget * Time.deltaTime;
        }

        public Task BreakPoint()
        {
            if (!ShouldDefer())
            {
                return Task.CompletedTask;
            }
            if (nextFrame == null)
            {
                nextFrame = new TaskCompletionSource<bool>();
            }
            return nextFrame.Task;
        }
    }
}
