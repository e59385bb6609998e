// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with listeners added in code.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners live in one delegate: Instantiate's copy skips delegates, so a copy starts with none, as in Unity.
    public abstract class UnityEventBase
    {
        protected Delegate calls;
        public void RemoveAllListeners() => calls = null;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls = Delegate.Combine(calls, call);
        public void RemoveListener(UnityAction call) => calls = Delegate.Remove(calls, call);
        public void Invoke() => ((UnityAction)calls)?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls = Delegate.Combine(calls, call);
        public void RemoveListener(UnityAction<T0> call) => calls = Delegate.Remove(calls, call);
        public void Invoke(T0 arg0) => ((UnityAction<T0>)calls)?.Invoke(arg0);
    }
}
