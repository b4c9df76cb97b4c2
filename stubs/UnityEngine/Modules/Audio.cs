// Stand-in for Unity's AudioSource and AudioClip: the play state over unscaled time, no sound; written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        /// <summary>Made by the asset store for a catalog entry.</summary>
        internal AudioClip()
        {
        }

        /// <summary>Seconds, from the catalog entry's "length".</summary>
        public float length
        {
            get { return m_Length; }
        }
    }

    /// <summary>
    /// A source plays from Play until its clip's length has passed in unscaled time (faster or slower
    /// with the pitch), or for ever when it loops; it is not playing while disabled or inactive.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        /// <summary>The clip position (seconds) at m_Mark, or the position Play starts from while stopped.</summary>
        [NonSerialized] private float m_Position;
        /// <summary>The unscaled time the position was last taken.</summary>
        [NonSerialized] private float m_Mark;
        [NonSerialized] private float m_OneShotEnd = float.NegativeInfinity;

        /// <summary>A new clip stops what was playing.</summary>
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(m_Clip, value))
                {
                    m_Playing = false;
                    m_Paused = false;
                    m_Position = 0f;
                }
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value < 0f ? 0f : value > 1f ? 1f : value; }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Settle();
                m_Pitch = value;
            }
        }

        public bool loop
        {
            get { return m_Loop; }
            set
            {
                Settle();
                m_Loop = value;
            }
        }

        /// <summary>The playback position in seconds.</summary>
        public float time
        {
            get
            {
                Settle();
                return m_Position;
            }
            set
            {
                Settle();
                m_Position = value < 0f ? 0f : value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                if (Time.unscaledTime < m_OneShotEnd)
                {
                    return true;
                }
                Settle();
                return m_Playing && !m_Paused;
            }
        }

        /// <summary>Plays the clip from the start, or from the time set while stopped.</summary>
        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            if (m_Playing)
            {
                m_Position = 0f;
            }
            m_Playing = true;
            m_Paused = false;
            m_Mark = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Position = 0f;
            m_OneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            Settle();
            if (m_Playing)
            {
                m_Paused = true;
            }
        }

        /// <summary>Brings the position up to now; a clip that ran out stops and rewinds, a looping one wraps.</summary>
        private void Settle()
        {
            float now = Time.unscaledTime;
            if (m_Playing && !m_Paused && m_Clip != null)
            {
                m_Position += Math.Max(0f, now - m_Mark) * Math.Abs(m_Pitch);
                float length = m_Clip.length;
                if (m_Position >= length)
                {
                    if (m_Loop && length > 0f)
                    {
                        m_Position %= length;
                    }
                    else
                    {
                        m_Playing = false;
                        m_Position = 0f;
                    }
                }
            }
            else if (m_Playing && m_Clip == null)
            {
                m_Playing = false;
            }
            m_Mark = now;
        }
    }
}
