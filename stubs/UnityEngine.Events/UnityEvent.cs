// Stand-in for UnityEngine.Events: UnityAction and UnityEvent with runtime listeners only (no persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c.Equals(call));
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }

    /// <summary>
    /// Unlike Unity's UnityEvent&lt;T0&gt;, this stub has no RemoveListener or RemoveAllListeners
    /// override, so a single listener cannot be taken off; only RemoveAllListeners clears them.
    /// </summary>
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
    }
}
