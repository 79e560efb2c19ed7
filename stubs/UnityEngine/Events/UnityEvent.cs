// Stand-in for the engine's UnityEngine.Events.UnityEvent and UnityEvent<T0>, whose runtime listeners
// are called in the order they were added (the UnityAction delegates are in Core/UnityAction.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A list of parameterless listeners invoked together.</summary>
    [Serializable]
    public partial class UnityEvent
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        /// <summary>Calls a copy of the list, so a listener may add others while it runs.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>A list of one-argument listeners invoked together.</summary>
    [Serializable]
    public partial class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
