// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent with 0, 1 and 2 arguments.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>The listener list shared by every UnityEvent; Instantiate starts such fields empty.</summary>
    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();

        internal void Add(Delegate call)
        {
            calls.Add(call);
        }

        internal void Remove(Delegate call)
        {
            calls.RemoveAll(c => c.Equals(call));
        }

        /// <summary>A copy, so listeners may add or remove listeners while being invoked.</summary>
        internal Delegate[] Calls() => calls.ToArray();

        /// <summary>
        /// Clears every listener in the list. Unity's RemoveAllListeners keeps persistent,
        /// inspector-set listeners, but this stub has no persistent kind, so nothing survives the
        /// call.
        /// </summary>
        public void RemoveAllListeners()
        {
            calls.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
            {
                call(arg0);
            }
        }
    }

    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in Calls())
            {
                call(arg0, arg1);
            }
        }
    }
}
