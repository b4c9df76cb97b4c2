// Stand-in for Unity's UnityEngine.Events.UnityEventBase; written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners of an event: persistent calls (inspector data, copied by Instantiate) and runtime
    /// delegates added by code (not copied). Invoke runs the persistent calls first, then the runtime
    /// listeners in the order they were added; the listeners are taken as they stand when Invoke
    /// starts, so adding or removing one during an invocation takes effect from the next one.
    /// A runtime listener whose target is a destroyed UnityEngine.Object is skipped.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls = new List<Delegate>();

        private List<PersistentCall> PersistentCalls
        {
            get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); }
        }

        private List<Delegate> Calls
        {
            get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
        }

        /// <summary>Removes the listeners added by code; the persistent (inspector) calls stay.</summary>
        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        /// <summary>
        /// Not in the engine's API (the editor does this): adds a persistent call, as the prefab
        /// loader does for listeners set in the inspector. argument is the raw text of the optional
        /// stored argument, or null.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, string argument = null)
        {
            PersistentCalls.Add(new PersistentCall(target, methodName, argument));
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                Calls.Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            if (call != null)
            {
                Calls.RemoveAll(d => d.Equals(call));
            }
        }

        /// <summary>Runs the persistent calls and returns the runtime listeners to call next.</summary>
        protected List<Delegate> BeginInvoke(Type[] eventTypes, object[] eventArgs)
        {
            List<Delegate> runtime = new List<Delegate>(Calls);
            if (PersistentCalls.Count > 0)
            {
                foreach (PersistentCall call in PersistentCalls.ToArray())
                {
                    call?.Invoke(eventTypes, eventArgs);
                }
            }
            return runtime;
        }

        protected static bool AllowInvoke(Delegate call)
        {
            Object target = call.Target as Object;
            return ReferenceEquals(target, null) || target != null;
        }
    }
}
