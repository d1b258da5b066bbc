// A stand-in for the Unity engine: UnityEvents with their listeners, called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<in T0>(T0 arg0);
    public delegate void UnityAction<in T0, in T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
    {
        private readonly List<TAction> _calls = new List<TAction>();

        protected TAction[] Calls => _calls.ToArray();
        /// <summary>
        /// Listeners can only be added in this stub; Unity's UnityEvent can also take them away
        /// with RemoveListener and RemoveAllListeners.
        /// </summary>
        public void AddListener(TAction call) => _calls.Add(call);
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() => Array.ForEach(Calls, c => c());
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) => Array.ForEach(Calls, c => c(arg0));
    }

    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) => Array.ForEach(Calls, c => c(arg0, arg1));
    }

    // Interactable's fields need these types alone.
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
    }

    /// <summary>
    /// This stub, like the three-argument one above it, has no AddListener or Invoke, unlike Unity,
    /// where events with these arities have both.
    /// </summary>
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
    }
}
