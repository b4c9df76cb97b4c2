// Stand-in for Steamworks.NET's SteamAPI and its callback dispatch: an offline local platform whose
// callbacks and call results wait until RunCallbacks; written for this project, not the library's code.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>
        /// Starts the local platform. It is always there, so this succeeds; nothing is checked or
        /// contacted.
        /// </summary>
        public static bool Init()
        {
            return true;
        }

        /// <summary>Drops the callbacks and call results that have not been delivered yet.</summary>
        public static void Shutdown()
        {
            CallbackDispatcher.Clear();
        }

        /// <summary>Delivers the callbacks and call results completed since the last run.</summary>
        public static void RunCallbacks()
        {
            CallbackDispatcher.Run();
        }
    }

    /// <summary>
    /// Holds what the platform has completed until RunCallbacks delivers it: broadcasts go to every
    /// registered Callback of their type, results to the CallResult set to their call handle.
    /// </summary>
    internal static class CallbackDispatcher
    {
        internal interface ICallback
        {
            Type CallbackType { get; }

            void Dispatch(object param);
        }

        internal interface ICallResult
        {
            void Dispatch(object param, bool ioFailure);
        }

        private static readonly List<object> pendingCallbacks = new List<object>();
        private static readonly List<KeyValuePair<ulong, object>> pendingResults = new List<KeyValuePair<ulong, object>>();
        private static readonly List<ICallback> callbacks = new List<ICallback>();
        private static readonly Dictionary<ulong, ICallResult> callResults = new Dictionary<ulong, ICallResult>();
        private static ulong lastCall;

        /// <summary>Queues a broadcast such as UserStatsStored_t.</summary>
        internal static void Post(object param)
        {
            pendingCallbacks.Add(param);
        }

        /// <summary>Starts an asynchronous call whose result is ready at the next RunCallbacks.</summary>
        internal static SteamAPICall_t Complete(object result)
        {
            SteamAPICall_t call = new SteamAPICall_t(++lastCall);
            pendingResults.Add(new KeyValuePair<ulong, object>(call.m_SteamAPICall, result));
            return call;
        }

        internal static void Register(ICallback callback)
        {
            if (!callbacks.Contains(callback))
            {
                callbacks.Add(callback);
            }
        }

        internal static void Unregister(ICallback callback)
        {
            callbacks.Remove(callback);
        }

        internal static void Register(SteamAPICall_t call, ICallResult callResult)
        {
            callResults[call.m_SteamAPICall] = callResult;
        }

        internal static void Unregister(SteamAPICall_t call, ICallResult callResult)
        {
            ICallResult current;
            if (callResults.TryGetValue(call.m_SteamAPICall, out current) && current == callResult)
            {
                callResults.Remove(call.m_SteamAPICall);
            }
        }

        internal static void Clear()
        {
            pendingCallbacks.Clear();
            pendingResults.Clear();
            callResults.Clear();
        }

        /// <summary>
        /// Delivers what was pending when the run began; anything completed by a handler waits for
        /// the next run. A result whose handle no CallResult is set to is dropped.
        /// </summary>
        internal static void Run()
        {
            object[] broadcasts = pendingCallbacks.ToArray();
            KeyValuePair<ulong, object>[] results = pendingResults.ToArray();
            pendingCallbacks.Clear();
            pendingResults.Clear();
            foreach (object param in broadcasts)
            {
                foreach (ICallback callback in callbacks.ToArray())
                {
                    if (callback.CallbackType == param.GetType())
                    {
                        callback.Dispatch(param);
                    }
                }
            }
            foreach (KeyValuePair<ulong, object> result in results)
            {
                ICallResult callResult;
                if (callResults.TryGetValue(result.Key, out callResult))
                {
                    callResults.Remove(result.Key);
                    callResult.Dispatch(result.Value, false);
                }
            }
        }
    }
}
