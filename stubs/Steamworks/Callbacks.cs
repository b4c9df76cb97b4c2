// Stand-in for Steamworks.NET's callbacks, call results, handles and result structs; written for
// this project, not the library's code.
using System;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2
    }

    /// <summary>The handle of an asynchronous call; its result comes through a CallResult.</summary>
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    /// <summary>Receives every broadcast of type T while registered.</summary>
    public sealed class Callback<T> : CallbackDispatcher.ICallback, IDisposable where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate func;

        public Callback(DispatchDelegate func)
        {
            Register(func);
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        Type CallbackDispatcher.ICallback.CallbackType
        {
            get { return typeof(T); }
        }

        public void Register(DispatchDelegate func)
        {
            this.func = func;
            CallbackDispatcher.Register(this);
        }

        public void Unregister()
        {
            CallbackDispatcher.Unregister(this);
        }

        public void Dispose()
        {
            Unregister();
        }

        void CallbackDispatcher.ICallback.Dispatch(object param)
        {
            func?.Invoke((T)param);
        }
    }

    /// <summary>
    /// Receives the result of the one call it is set to; setting it to another call drops the
    /// earlier one.
    /// </summary>
    public sealed class CallResult<T> : CallbackDispatcher.ICallResult, IDisposable where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate func;
        private SteamAPICall_t call;
        private bool active;

        public CallResult(APIDispatchDelegate func = null)
        {
            this.func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                this.func = func;
            }
            Cancel();
            call = hAPICall;
            active = true;
            CallbackDispatcher.Register(hAPICall, this);
        }

        public bool IsActive()
        {
            return active;
        }

        public void Cancel()
        {
            if (active)
            {
                CallbackDispatcher.Unregister(call, this);
                active = false;
            }
        }

        public void Dispose()
        {
            Cancel();
        }

        void CallbackDispatcher.ICallResult.Dispatch(object param, bool ioFailure)
        {
            active = false;
            func?.Invoke((T)param, ioFailure);
        }
    }

    /// <summary>Broadcast when RequestCurrentStats has the user's stats and achievements.</summary>
    public struct UserStatsReceived_t
    {
        public EResult m_eResult;
    }

    /// <summary>Broadcast when StoreStats has stored the user's stats and achievements.</summary>
    public struct UserStatsStored_t
    {
        public EResult m_eResult;
    }

    /// <summary>The result of FindLeaderboard.</summary>
    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    /// <summary>The result of UploadLeaderboardScore.</summary>
    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
    }
}
