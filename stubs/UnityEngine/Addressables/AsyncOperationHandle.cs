// Stand-in for the Addressables package's UnityEngine.ResourceManagement.AsyncOperations:
// AsyncOperationHandle<T> with its Completed event and Result.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// A handle on one load. The stand-in loads at once, so a Completed handler added to a done
    /// operation is called right away, as the package does for finished operations.
    /// </summary>
    public partial struct AsyncOperationHandle<TObject>
    {
        private readonly Operation operation;

        internal AsyncOperationHandle(TObject result)
        {
            operation = new Operation { result = result };
        }

        public TObject Result { get { return operation != null ? operation.result : default(TObject); } }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (operation != null && value != null)
                {
                    value(this);
                }
            }
            remove
            {
            }
        }

        private sealed class Operation
        {
            public TObject result;
        }
    }
}
