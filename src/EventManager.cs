/*
 * Routes events keyed by enum values to listeners of any Action or Func shape with up to four
 * parameters. Listeners sit in one list per key, in registration order. The Add and Remove
 * overloads all funnel into registerEventListener and removeEventListener, and RemoveEvent drops a
 * whole key. Each dispatch looks the key up and invokes only the listeners that pass an is test
 * against the delegate type built from the call's type arguments, so DispatchEvent<long> skips an
 * Action<int> listener. Unique variants do nothing when more than one listener is registered, and
 * TR[] variants collect one slot per listener.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class EventManager : TSingleton<EventManager>
{
    /// <summary>
    /// Keys are boxed enum values, and enum equality compares the type as well as the value, so two
    /// enum types that share a number stay separate keys. Each list holds distinct delegates in the
    /// order they were first added.
    /// </summary>
    private Dictionary<Enum, List<Delegate>> events = new Dictionary<Enum, List<Delegate>>();

    /// <summary>
    /// The constructor is private, so no other code can create an instance with new.
    /// </summary>
    private EventManager()
    {

    }

    /// <summary>
    /// The typed overloads let callers pass method groups or lambdas that convert to a concrete
    /// Action or Func. That stored type is what later dispatch calls must match.
    /// </summary>
    public void AddEventListener(Enum eventType, Action handler)
    {
        registerEventListener(eventType, handler);
    }
    public void AddEventListener<T1>(Enum eventType, Action<T1> handler)
    {
        registerEventListener(eventType, handler);
    }
    public void AddEventListener<T1, T2>(Enum eventType, Action<T1, T2> handler)
    {
        registerEventListener(eventType, handler);
    }
    public void AddEventListener<T1, T2, T3>(Enum eventType, Action<T1, T2, T3> handler)
    {
        registerEventListener(eventType, handler);
    }
    public void AddEventListener<T1, T2, T3, T4>(Enum eventType, Action<T1, T2, T3, T4> handler)
    {
        registerEventListener(eventType, handler);
    }
    /// <summary>
    /// Func overloads register listeners whose return values the out-result dispatch overloads
    /// read. An Action with the same parameters is a different type, and those overloads never call
    /// it.
    /// </summary>
    public void AddEventListener<TR>(Enum eventType, Func<TR> handler)
    {
        registerEventListener(eventType, handler);
    }
    public void AddEventListener<T1, TR>(Enum eventType, Func<T1, TR> handler)
    {
        registerEventListener(eventType, handler);
    }
    public void AddEventListener<T1, T2, TR>(Enum eventType, Func<T1, T2, TR> handler)
    {
        registerEventListener(eventType, handler);
    }
    public void AddEventListener<T1, T2, T3, TR>(Enum eventType, Func<T1, T2, T3, TR> handler)
    {
        registerEventListener(eventType, handler);
    }
    public void AddEventListener<T1, T2, T3, T4, TR>(Enum eventType, Func<T1, T2, T3, T4, TR> handler)
    {
        registerEventListener(eventType, handler);
    }

    /// <summary>
    /// Each tuple pairs a key with an already-built delegate, and they are registered in array
    /// order under the same duplicate rule as the single overloads.
    /// </summary>
    public void AddEventListenerGroup((Enum, Delegate)[] eventGroup)
    {
        for (int i = 0; i < eventGroup.Length; i++)
        {
            registerEventListener(eventGroup[i].Item1, eventGroup[i].Item2);
        }
    }

    /// <summary>
    /// Duplicates are judged by delegate equality, which compares target and method. Registering
    /// the same method on the same object twice keeps one entry, but two separately written lambdas
    /// are distinct and both stay.
    /// </summary>
    private void registerEventListener(Enum eventType, Delegate callback)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (!delegates.Contains(callback))
            {
                // Appending keeps registration order, which is the order in which dispatch invokes
                // listeners.
                delegates.Add(callback);
            }
        }
        else
        {
            // This is the first listener for the key, so the list is created here. It stays in the
            // dictionary afterward, even if every listener is removed again.
            List<Delegate> l = new List<Delegate>();
            l.Add(callback);
            events.Add(eventType, l);
        }
    }


    /// <summary>
    /// Removal needs a delegate equal to the registered one, so keep the original delegate or use
    /// the same method group on the same target. A lambda written again at the removal site doesn't
    /// match, and nothing is removed.
    /// </summary>
    public void RemoveEventListener(Enum eventType, Action handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<T1>(Enum eventType, Action<T1> handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<T1, T2>(Enum eventType, Action<T1, T2> handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<T1, T2, T3>(Enum eventType, Action<T1, T2, T3> handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<T1, T2, T3, T4>(Enum eventType, Action<T1, T2, T3, T4> handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<TR>(Enum eventType, Func<TR> handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<T1, TR>(Enum eventType, Func<T1, TR> handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<T1, T2, TR>(Enum eventType, Func<T1, T2, TR> handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<T1, T2, T3, TR>(Enum eventType, Func<T1, T2, T3, TR> handler)
    {
        removeEventListener(eventType, handler);
    }
    public void RemoveEventListener<T1, T2, T3, T4, TR>(Enum eventType, Func<T1, T2, T3, T4, TR> handler)
    {
        removeEventListener(eventType, handler);
    }

    /// <summary>
    /// Mirrors AddEventListenerGroup, so passing an array that holds the same delegates undoes that
    /// registration.
    /// </summary>
    public void RemoveEventListenerGroup((Enum, Delegate)[] eventGroup)
    {
        for (int i = 0; i < eventGroup.Length; i++)
        {
            removeEventListener(eventGroup[i].Item1, eventGroup[i].Item2);
        }
    }

    /// <summary>
    /// Drops every listener of this key at once, along with the key itself, so later dispatches for
    /// it log nothing.
    /// </summary>
    public void RemoveEvent(Enum eventType)
    {
        if (events.ContainsKey(eventType))
        {
            events.Remove(eventType);
        }
    }

    /// <summary>
    /// Unknown keys and unregistered delegates are ignored. Removing the last listener leaves an
    /// empty list under the key, and DispatchEvent for that key then logs an error because no
    /// listener matched; a key that was never registered logs nothing.
    /// </summary>
    private void removeEventListener(Enum eventType, Delegate callback)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            delegates.Remove(callback);
        }
    }

    /// <summary>
    /// Runs the key's listener only when at most one is registered. With an empty list, nothing
    /// runs and nothing is logged.
    /// </summary>
    public void DispatchUniqueEvent(Enum eventType)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            // Two or more listeners make the call return silently, without invoking any of them or
            // logging.
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                // A single listener of another delegate shape is reported through the error log
                // instead of throwing, and the call then ends.
                if (d is not Action callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else callback();
            }
        }
    }
    /// <summary>
    /// The generic argument decides which listener type is accepted. Passing a short to a listener
    /// registered as Action&lt;int&gt; fails the check unless the call names int explicitly.
    /// </summary>
    public void DispatchUniqueEvent<T1>(Enum eventType, T1 arg1)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Action<T1> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else callback(arg1);
            }
        }
    }
    public void DispatchUniqueEvent<T1, T2>(Enum eventType, T1 arg1, T2 arg2)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Action<T1, T2> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else callback(arg1, arg2);
            }
        }
    }
    public void DispatchUniqueEvent<T1, T2, T3>(Enum eventType, T1 arg1, T2 arg2, T3 arg3)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Action<T1, T2, T3> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else callback(arg1, arg2, arg3);
            }
        }
    }

    public void DispatchUniqueEvent<T1, T2, T3, T4>(Enum eventType, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Action<T1, T2, T3, T4> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else callback(arg1, arg2, arg3, arg4);
            }
        }
    }

    /// <summary>
    /// result is set to default first so that every return path assigns the out parameter. Callers
    /// get default when the key is missing, has several listeners or holds a mismatched one.
    /// </summary>
    public void DispatchUniqueEvent<TR>(Enum eventType, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Func<TR> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else result = callback();
            }
        }
    }
    /// <summary>
    /// Same result rule as the parameterless form: on return, result is either default or the
    /// single listener's value.
    /// </summary>
    public void DispatchUniqueEvent<T1, TR>(Enum eventType, T1 arg1, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Func<T1, TR> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else result = callback(arg1);
            }
        }
    }
    public void DispatchUniqueEvent<T1, T2, TR>(Enum eventType, T1 arg1, T2 arg2, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Func<T1, T2, TR> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else result = callback(arg1, arg2);
            }
        }
    }
    public void DispatchUniqueEvent<T1, T2, T3, TR>(Enum eventType, T1 arg1, T2 arg2, T3 arg3, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Func<T1, T2, T3, TR> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else result = callback(arg1, arg2, arg3);
            }
        }
    }

    public void DispatchUniqueEvent<T1, T2, T3, T4, TR>(Enum eventType, T1 arg1, T2 arg2, T3 arg3, T4 arg4, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            if (delegates.Count > 1)
            {
                return;
            }
            foreach (var d in delegates)
            {
                if (d is not Func<T1, T2, T3, T4, TR> callback)
                {
                    Debug.LogError("执行出错: " + eventType);
                }
                else result = callback(arg1, arg2, arg3, arg4);
            }
        }
    }

    /// <summary>
    /// Calls every listener whose type is Action, in registration order, and skips the others
    /// silently. The error is logged only when none matched, including when the key's list is
    /// empty.
    /// </summary>
    public void DispatchEvent(Enum eventType)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            // If a listener adds a new listener or removes a present one under this same key
            // during the loop, the list changes and the List enumerator throws
            // InvalidOperationException.
            foreach (var d in delegates)
            {
                if (d is Action callback)
                {
                    findDelegate = true;
                    callback();
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }
    /// <summary>
    /// Listeners of other shapes under the same key, such as an Action&lt;string&gt; beside an
    /// Action&lt;int&gt;, are passed over, so one key can serve several signatures.
    /// </summary>
    public void DispatchEvent<T1>(Enum eventType, T1 arg1)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Action<T1> callback)
                {
                    findDelegate = true;
                    callback(arg1);
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }
    public void DispatchEvent<T1, T2>(Enum eventType, T1 arg1, T2 arg2)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Action<T1, T2> callback)
                {
                    findDelegate = true;
                    callback(arg1, arg2);
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }
    public void DispatchEvent<T1, T2, T3>(Enum eventType, T1 arg1, T2 arg2, T3 arg3)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Action<T1, T2, T3> callback)
                {
                    findDelegate = true;
                    callback(arg1, arg2, arg3);
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }

    public void DispatchEvent<T1, T2, T3, T4>  (Enum eventType, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Action<T1, T2, T3, T4> callback)
                {
                    findDelegate = true;
                    callback(arg1, arg2, arg3, arg4);
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }

    /// <summary>
    /// Each matching listener overwrites result, so the last matching one in registration order
    /// decides: listeners that return 1 and then 2 leave result at 2.
    /// </summary>
    public void DispatchEvent<TR>(Enum eventType, out TR result)
    {
        result = default;
        // A missing key leaves result at default without logging.
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Func<TR> callback)
                {
                    findDelegate = true;
                    result = callback();
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }
    public void DispatchEvent<T1, TR>(Enum eventType, T1 arg1, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Func<T1, TR> callback)
                {
                    findDelegate = true;
                    result = callback(arg1);
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }
    public void DispatchEvent<T1, T2, TR>(Enum eventType, T1 arg1, T2 arg2, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Func<T1, T2, TR> callback)
                {
                    findDelegate = true;
                    result = callback(arg1, arg2);
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }
    public void DispatchEvent<T1, T2, T3, TR>(Enum eventType, T1 arg1, T2 arg2, T3 arg3, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Func<T1, T2, T3, TR> callback)
                {
                    findDelegate = true;
                    result = callback(arg1, arg2, arg3);
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }

    public void DispatchEvent<T1, T2, T3, T4, TR>(Enum eventType, T1 arg1, T2 arg2, T3 arg3, T4 arg4, out TR result)
    {
        result = default;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            bool findDelegate = false;
            foreach (var d in delegates)
            {
                if (d is Func<T1, T2, T3, T4, TR> callback)
                {
                    findDelegate = true;
                    result = callback(arg1, arg2, arg3, arg4);
                }
            }
            if (!findDelegate)
                Debug.LogError("执行出错: " + eventType);
        }
    }

    /// <summary>
    /// Allocates one slot per registered listener, matching or not, so slot i always belongs to
    /// listener i. Mismatched slots keep default, and an error is logged for each. An unknown key
    /// leaves result null, while an empty list yields a zero-length array.
    /// </summary>
    public void DispatchEvent<TR>(Enum eventType, out TR[] result)
    {
        result = null;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            result = new TR[delegates.Count];
            for (int i = 0; i < delegates.Count; i++)
            {
                if (delegates[i] is not Func<TR> callback)
                {
                    result[i] = default;
                    Debug.LogError("执行出错: " + eventType);
                }
                else result[i] = callback();
            }
        }
    }
    /// <summary>
    /// When the out variable has an array type, overload resolution picks this form over the
    /// single-result one because TR[] is more specific. To read a single result from a
    /// Func&lt;int[]&gt; listener, spell out the type argument, as in DispatchEvent&lt;int[]&gt;.
    /// </summary>
    public void DispatchEvent<T1, TR>(Enum eventType, T1 arg1, out TR[] result)
    {
        result = null;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            result = new TR[delegates.Count];
            for (int i = 0; i < delegates.Count; i++)
            {
                if (delegates[i] is not Func<T1, TR> callback)
                {
                    result[i] = default;
                    Debug.LogError("执行出错: " + eventType);
                }
                else result[i] = callback(arg1);
            }
        }
    }
    public void DispatchEvent<T1, T2, TR>(Enum eventType, T1 arg1, T2 arg2, out TR[] result)
    {
        result = null;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            result = new TR[delegates.Count];
            for (int i = 0; i < delegates.Count; i++)
            {
                if (delegates[i] is not Func<T1, T2, TR> callback)
                {
                    result[i] = default;
                    Debug.LogError("执行出错: " + eventType);
                }
                else result[i] = callback(arg1, arg2);
            }
        }
    }
    public void DispatchEvent<T1, T2, T3, TR>(Enum eventType, T1 arg1, T2 arg2, T3 arg3, out TR[] result)
    {
        result = null;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            result = new TR[delegates.Count];
            for (int i = 0; i < delegates.Count; i++)
            {
                if (delegates[i] is not Func<T1, T2, T3, TR> callback)
                {
                    result[i] = default;
                    Debug.LogError("执行出错: " + eventType);
                }
                else result[i] = callback(arg1, arg2, arg3);
            }
        }
    }

    public void DispatchEvent<T1, T2, T3, T4, TR>(Enum eventType, T1 arg1, T2 arg2, T3 arg3, T4 arg4, out TR[] result)
    {
        result = null;
        if (events.TryGetValue(eventType, out List<Delegate> delegates))
        {
            result = new TR[delegates.Count];
            for (int i = 0; i < delegates.Count; i++)
            {
                if (delegates[i] is not Func<T1, T2, T3, T4, TR> callback)
                {
                    result[i] = default;
                    Debug.LogError("执行出错: " + eventType);
                }
                else result[i] = callback(arg1, arg2, arg3, arg4);
            }
        }
    }

    /// <summary>
    /// Returns 0 both for a key that was never registered and for one whose listeners were all
    /// removed, so the count can't tell those cases apart.
    /// </summary>
    public int GetEventListenerCount(Enum eventType)
    {
        return !events.TryGetValue(eventType, out List<Delegate> delegates) ? 0 : delegates.Count;
    }

    /// <summary>
    /// Lists each key, with one indented line per listener written as Target:Method. Static-method
    /// listeners have a null Target and print nothing before the colon.
    /// </summary>
    public override string ToString()
    {
        string outStr = "";
        foreach (var kvps in events)
        {
            outStr += $"{kvps.Key}: \n";
            foreach (var action in kvps.Value)
            {
                outStr += $"    {action.Target}:{action.Method}\n";
            }
        }
        return outStr;
    }
}
