// Stand-in for Unity's ParticleSystem: its settings and play state over game time, no particles; written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    /// <summary>
    /// Playing from Play until Stop, or until the duration has passed in game time when it does not
    /// loop; never while its object is inactive. The duration, loop flag and curves are prefab data.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private float m_Constant;

            public MinMaxCurve(float constant)
            {
                m_Constant = constant;
            }

            public float constant
            {
                get { return m_Constant; }
                set { m_Constant = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>A view of the system's main settings; writing through a copy changes the system, as in the engine.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_System.m_Looping; }
                set
                {
                    m_System.Settle();
                    m_System.m_Looping = value;
                }
            }

            public MinMaxCurve startLifetime
            {
                get { return m_System.m_StartLifetime; }
                set { m_System.m_StartLifetime = value; }
            }

            public MinMaxCurve startSizeX
            {
                get { return m_System.m_StartSizeX; }
                set { m_System.m_StartSizeX = value; }
            }
        }

        /// <summary>A view of the system's emission settings.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_System.m_RateOverTime; }
                set { m_System.m_RateOverTime = value; }
            }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_StartSizeX = 1f;
        [SerializeField] private MinMaxCurve m_RateOverTime = 10f;

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        /// <summary>Game seconds played up to m_Mark.</summary>
        [NonSerialized] private float m_PlayedTime;
        [NonSerialized] private float m_Mark;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool isPlaying
        {
            get
            {
                Settle();
                return m_Playing && !m_Paused && gameObject != null && gameObject.activeInHierarchy;
            }
        }

        /// <summary>Starts (or resumes after Pause) this system, and its child systems unless told not to.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.PlaySelf();
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = false;
                system.m_Paused = false;
                system.m_PlayedTime = 0f;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.Settle();
                if (system.m_Playing)
                {
                    system.m_Paused = true;
                }
            }
        }

        /// <summary>Removes the particles; the stand-in has none, and the play state stays.</summary>
        public void Clear(bool withChildren = true)
        {
        }

        private void PlaySelf()
        {
            Settle();
            if (m_Paused)
            {
                m_Paused = false;
            }
            else if (!m_Playing)
            {
                m_Playing = true;
                m_PlayedTime = 0f;
            }
            m_Mark = Time.time;
        }

        /// <summary>Brings the played time up to now; a system that does not loop stops after its duration.</summary>
        private void Settle()
        {
            float now = Time.time;
            if (m_Playing && !m_Paused)
            {
                m_PlayedTime += Math.Max(0f, now - m_Mark);
                if (!m_Looping && m_PlayedTime >= m_Duration)
                {
                    m_Playing = false;
                    m_PlayedTime = 0f;
                }
            }
            m_Mark = now;
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren || gameObject == null)
            {
                return new[] { this };
            }
            return GetComponentsInChildren<ParticleSystem>(true);
        }
    }
}
