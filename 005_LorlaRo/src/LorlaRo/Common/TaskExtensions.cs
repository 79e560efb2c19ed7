/*
 * Lets a coroutine wait for a Task by yielding null until the task completes, then rethrowing the
 * task's AggregateException if it faulted; a canceled task ends quietly.
 */
using System.Collections;
using System.Threading.Tasks;

namespace LorlaRo.Common
{
    public static class TaskExtensions
    {
        public static IEnumerator AsIEnumerator(this Task task)
        {
            while (!task.IsCompleted)
            {
                yield return null;
            }

            if (task.IsFaulted)
            {
                throw task.Exception;
            }
        }
    }
}
