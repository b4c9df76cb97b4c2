// Stand-in for Unity's Animator and AnimatorStateInfo: the state last played, its time and the parameters, with no animation applied; written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One layer's state as the code reads it: the state last played on the animator, its normalized
    /// time and its clip's length (the clip named like the state in the controller).
    /// </summary>
    public struct AnimatorStateInfo
    {
        private string m_Name;
        private int m_ShortNameHash;
        private float m_NormalizedTime;
        private float m_Length;

        internal AnimatorStateInfo(string stateName, float normalizedTime, float length)
        {
            m_Name = stateName;
            m_ShortNameHash = Animator.StringToHash(stateName);
            m_NormalizedTime = normalizedTime;
            m_Length = length;
        }

        /// <summary>True for the state's name, alone or after the base layer's name ("Base Layer.Move").</summary>
        public bool IsName(string name)
        {
            if (m_Name == null || name == null)
            {
                return false;
            }
            return name == m_Name || name == "Base Layer." + m_Name;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        /// <summary>The clip's length in seconds, 0 when the controller has no clip of the state's name.</summary>
        public float length
        {
            get { return m_Length; }
        }

        public int shortNameHash
        {
            get { return m_ShortNameHash; }
        }
    }

    /// <summary>
    /// Keeps the state last played and its time: the time runs with the scaled game time multiplied
    /// by speed while the animator is enabled on an active object and not in playback mode, and is
    /// normalized by the length of the controller's clip of the state's name (it stays at its start
    /// when there is no such clip). Transitions (CrossFade) switch at once, so no transition is ever
    /// in progress. All layers share the one state.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        private class Parameter
        {
            public string name;
            public float value;
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;

        [NonSerialized] private float m_Speed = 1f;
        [NonSerialized] private List<Parameter> m_Parameters = new List<Parameter>();
        [NonSerialized] private List<string> m_PlayedStates = new List<string>();
        [NonSerialized] private string m_State;
        [NonSerialized] private float m_StartNormalizedTime;
        /// <summary>Seconds of state time (already multiplied by speed) up to m_Mark.</summary>
        [NonSerialized] private float m_StateTime;
        /// <summary>The game time the state time was last brought up to.</summary>
        [NonSerialized] private float m_Mark;
        [NonSerialized] private bool m_Playback;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_State = null;
                m_StateTime = 0f;
                m_StartNormalizedTime = 0f;
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Settle();
                m_Speed = value;
            }
        }

        // ---- states ----------------------------------------------------------------------------

        /// <summary>
        /// Plays the state from normalizedTime; without a time a state that is already playing goes
        /// on and another starts from 0.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Settle();
            if (!HasController() || stateName == null)
            {
                return;
            }
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == m_State)
                {
                    return;
                }
                normalizedTime = 0f;
            }
            Enter(stateName, normalizedTime);
        }

        /// <summary>Plays the state with that hash: one played before, or named like a clip of the controller.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Settle();
            if (!HasController())
            {
                return;
            }
            string stateName = FindState(stateNameHash);
            if (stateName == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            Play(stateName, layer, normalizedTime);
        }

        /// <summary>Switches at once (the fade is not modelled), as Play with the time offset.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        /// <summary>Switches at once (the fade is not modelled); a state already playing goes on.</summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
        {
            Settle();
            if (!HasController() || stateName == null || stateName == m_State)
            {
                return;
            }
            float length = ClipLength(stateName);
            Enter(stateName, length > 0f ? fixedTimeOffset / length : 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Settle();
            if (m_State == null || m_Controller == null)
            {
                return default(AnimatorStateInfo);
            }
            float length = ClipLength(m_State);
            float normalized = m_StartNormalizedTime + (length > 0f ? m_StateTime / length : 0f);
            return new AnimatorStateInfo(m_State, normalized, length);
        }

        /// <summary>Empty: no transition is ever in progress.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return default(AnimatorStateInfo);
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>Holds the state's time until StopPlayback.</summary>
        public void StartPlayback()
        {
            Settle();
            m_Playback = true;
        }

        public void StopPlayback()
        {
            Settle();
            m_Playback = false;
        }

        // ---- parameters ------------------------------------------------------------------------

        public void SetFloat(string name, float value)
        {
            Set(name, value);
        }

        public float GetFloat(string name)
        {
            return Get(name);
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value ? 1f : 0f);
        }

        private void Set(string name, float value)
        {
            foreach (Parameter p in m_Parameters)
            {
                if (p.name == name)
                {
                    p.value = value;
                    return;
                }
            }
            m_Parameters.Add(new Parameter { name = name, value = value });
        }

        private float Get(string name)
        {
            foreach (Parameter p in m_Parameters)
            {
                if (p.name == name)
                {
                    return p.value;
                }
            }
            return 0f;
        }

        // ---- internals -------------------------------------------------------------------------

        private bool HasController()
        {
            if (m_Controller == null)
            {
                Debug.LogWarning("Animator is not playing an AnimatorController");
                return false;
            }
            return true;
        }

        private void Enter(string stateName, float normalizedTime)
        {
            m_State = stateName;
            m_StartNormalizedTime = normalizedTime;
            m_StateTime = 0f;
            m_Mark = Time.time;
            if (!m_PlayedStates.Contains(stateName))
            {
                m_PlayedStates.Add(stateName);
            }
        }

        /// <summary>Brings the state time up to now when the animator is running.</summary>
        private void Settle()
        {
            float now = Time.time;
            if (m_State != null && !m_Playback && isActiveAndEnabled)
            {
                m_StateTime += Math.Max(0f, now - m_Mark) * m_Speed;
            }
            m_Mark = now;
        }

        private float ClipLength(string stateName)
        {
            AnimationClip clip = m_Controller == null ? null : m_Controller.FindClip(stateName);
            return clip == null ? 0f : clip.length;
        }

        private string FindState(int hash)
        {
            foreach (string played in m_PlayedStates)
            {
                if (StringToHash(played) == hash)
                {
                    return played;
                }
            }
            if (m_Controller != null)
            {
                foreach (AnimationClip clip in m_Controller.animationClips)
                {
                    if (clip != null && StringToHash(clip.name) == hash)
                    {
                        return clip.name;
                    }
                }
            }
            return null;
        }

        /// <summary>The CRC-32 of the name's UTF-8 bytes, the engine's name hash.</summary>
        internal static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }
    }
}
