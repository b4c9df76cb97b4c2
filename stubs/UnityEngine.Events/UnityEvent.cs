// Stand-in for Unity's UnityEngine.Events.UnityEvent and its generic forms; written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private static readonly Type[] Types = Type.EmptyTypes;

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            List<Delegate> calls = BeginInvoke(Types, new object[0]);
            foreach (Delegate d in calls)
            {
                if (AllowInvoke(d))
                {
                    ((UnityAction)d)();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private static readonly Type[] Types = { typeof(T0) };

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            List<Delegate> calls = BeginInvoke(Types, new object[] { arg0 });
            foreach (Delegate d in calls)
            {
                if (AllowInvoke(d))
                {
                    ((UnityAction<T0>)d)(arg0);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private static readonly Type[] Types = { typeof(T0), typeof(T1) };

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            List<Delegate> calls = BeginInvoke(Types, new object[] { arg0, arg1 });
            foreach (Delegate d in calls)
            {
                if (AllowInvoke(d))
                {
                    ((UnityAction<T0, T1>)d)(arg0, arg1);
                }
            }
        }
    }

    /// <summary>
    /// Unity also has a four-argument UnityEvent&lt;T0, T1, T2, T3&gt;; this stub stops at three,
    /// though UnityAction here has a four-argument form.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        private static readonly Type[] Types = { typeof(T0), typeof(T1), typeof(T2) };

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            List<Delegate> calls = BeginInvoke(Types, new object[] { arg0, arg1, arg2 });
            foreach (Delegate d in calls)
            {
                if (AllowInvoke(d))
                {
                    ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
                }
            }
        }
    }
}
