// Stand-in for the Wwise sound engine's calls that the tree's AK files make: RTPC values, states and
// switches are kept in memory and nothing is played; written for this project, not the integration's code.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public enum AKRESULT
{
    AK_Success = 1,
    AK_Fail = 2,
    AK_InvalidParameter = 3,
    AK_IDNotFound = 4
}

/// <summary>Where an RTPC value was set: on one game object or for all.</summary>
public enum AkRtpcValueType
{
    AkRtpcValue_Global = 1,
    AkRtpcValue_GameObject = 2
}

public static class AkSoundEngine
{
    private static readonly Dictionary<uint, float> globalRtpcs = new Dictionary<uint, float>();
    private static readonly Dictionary<(uint rtpc, int gameObject), float> gameObjectRtpcs = new Dictionary<(uint, int), float>();
    private static readonly Dictionary<uint, uint> states = new Dictionary<uint, uint>();
    private static readonly Dictionary<(uint group, int gameObject), uint> switches = new Dictionary<(uint, int), uint>();

    /// <summary>Sets the RTPC's global value.</summary>
    public static AKRESULT SetRTPCValue(uint in_rtpcID, float in_value)
    {
        globalRtpcs[in_rtpcID] = in_value;
        return AKRESULT.AK_Success;
    }

    /// <summary>Sets the RTPC's value on a game object; a null object sets the global value.</summary>
    public static AKRESULT SetRTPCValue(uint in_rtpcID, float in_value, GameObject in_gameObjectID)
    {
        if (in_gameObjectID == null)
        {
            return SetRTPCValue(in_rtpcID, in_value);
        }
        gameObjectRtpcs[(in_rtpcID, in_gameObjectID.GetInstanceID())] = in_value;
        return AKRESULT.AK_Success;
    }

    /// <summary>
    /// Asked for a game object's value, gives it if one was set there, else the global value;
    /// io_rValueType tells which was given. AK_IDNotFound when the RTPC was never set.
    /// </summary>
    public static AKRESULT GetRTPCValue(uint in_rtpcID, GameObject in_gameObjectID, uint in_playingID, out float out_rValue, ref int io_rValueType)
    {
        if (io_rValueType == (int)AkRtpcValueType.AkRtpcValue_GameObject && in_gameObjectID != null
            && gameObjectRtpcs.TryGetValue((in_rtpcID, in_gameObjectID.GetInstanceID()), out out_rValue))
        {
            return AKRESULT.AK_Success;
        }
        if (globalRtpcs.TryGetValue(in_rtpcID, out out_rValue))
        {
            io_rValueType = (int)AkRtpcValueType.AkRtpcValue_Global;
            return AKRESULT.AK_Success;
        }
        out_rValue = 0f;
        return AKRESULT.AK_IDNotFound;
    }

    /// <summary>Makes the state the current one of its group.</summary>
    public static AKRESULT SetState(uint in_stateGroup, uint in_state)
    {
        states[in_stateGroup] = in_state;
        return AKRESULT.AK_Success;
    }

    /// <summary>Sets the switch of its group on a game object, which must be given.</summary>
    public static AKRESULT SetSwitch(uint in_switchGroup, uint in_switchState, GameObject in_gameObjectID)
    {
        if (in_gameObjectID == null)
        {
            return AKRESULT.AK_InvalidParameter;
        }
        switches[(in_switchGroup, in_gameObjectID.GetInstanceID())] = in_switchState;
        return AKRESULT.AK_Success;
    }

    /// <summary>Posts a trigger; nothing plays, so it only succeeds.</summary>
    public static AKRESULT PostTrigger(uint in_triggerID, GameObject in_gameObjectID)
    {
        return AKRESULT.AK_Success;
    }
}

/// <summary>
/// The native calls behind the tree's AkAudioSourceChangeCallbackInfo: the info is a one-byte block of
/// unmanaged memory holding whether other audio is playing, which nothing here ever sets.
/// </summary>
public static class AkSoundEnginePINVOKE
{
    public static IntPtr CSharp_new_AkAudioSourceChangeCallbackInfo()
    {
        IntPtr info = Marshal.AllocHGlobal(1);
        Marshal.WriteByte(info, 0);
        return info;
    }

    public static void CSharp_delete_AkAudioSourceChangeCallbackInfo(IntPtr jarg1)
    {
        Marshal.FreeHGlobal(jarg1);
    }

    public static bool CSharp_AkAudioSourceChangeCallbackInfo_bOtherAudioPlaying_get(IntPtr jarg1)
    {
        return Marshal.ReadByte(jarg1) != 0;
    }
}
