// Stand-in for Unity's UnityEngine.Playables.PlayableDirector; written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    /// <summary>
    /// Plays a PlayableAsset in time only: nothing is animated. Play starts (from 0 after a stop)
    /// and raises played; each frame while playing, time advances by the frame's delta (scaled for
    /// GameTime, unscaled for UnscaledGameTime and DSPClock, not at all for Manual); when it reaches
    /// the asset's duration the director stops, as with the engine's wrap mode None. Stop (while
    /// playing or paused) resets time to 0 and raises stopped; Pause raises paused; Resume goes on
    /// playing. Bindings are kept per key object.
    /// </summary>
    public class PlayableDirector : MonoBehaviour
    {
        [Serializable]
        private class Binding
        {
            public Object key;
            public Object value;
        }

        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private DirectorUpdateMode m_UpdateMethod = DirectorUpdateMode.GameTime;
        [SerializeField] private List<Binding> m_SceneBindings = new List<Binding>();
        [NonSerialized] private double m_Time;
        [NonSerialized] private bool m_GraphValid;
        [NonSerialized] private PlayState m_State = PlayState.Paused;

        [field: NonSerialized]
        public event Action<PlayableDirector> played;

        [field: NonSerialized]
        public event Action<PlayableDirector> paused;

        [field: NonSerialized]
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset
        {
            get { return m_PlayableAsset; }
            set
            {
                if (m_PlayableAsset == value)
                {
                    return;
                }
                if (m_GraphValid)
                {
                    Stop();
                }
                m_PlayableAsset = value;
            }
        }

        public DirectorUpdateMode timeUpdateMode
        {
            get { return m_UpdateMethod; }
            set { m_UpdateMethod = value; }
        }

        public PlayState state
        {
            get { return m_State; }
        }

        public double time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>The asset's duration in seconds, 0 without an asset.</summary>
        public double duration
        {
            get { return m_PlayableAsset != null ? m_PlayableAsset.duration : 0d; }
        }

        public void Play()
        {
            if (m_PlayableAsset == null)
            {
                return;
            }
            if (!m_GraphValid)
            {
                m_GraphValid = true;
                m_Time = 0d;
            }
            if (m_State == PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            Play();
        }

        public void Pause()
        {
            if (!m_GraphValid || m_State != PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (!m_GraphValid || m_State == PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Stop()
        {
            if (!m_GraphValid)
            {
                return;
            }
            m_GraphValid = false;
            m_State = PlayState.Paused;
            m_Time = 0d;
            stopped?.Invoke(this);
        }

        /// <summary>Applies the current time to the bound objects in the engine; nothing is animated here.</summary>
        public void Evaluate()
        {
        }

        public void SetGenericBinding(Object key, Object value)
        {
            if (ReferenceEquals(key, null))
            {
                throw new ArgumentNullException(nameof(key));
            }
            foreach (Binding b in m_SceneBindings)
            {
                if (ReferenceEquals(b.key, key))
                {
                    b.value = value;
                    return;
                }
            }
            m_SceneBindings.Add(new Binding { key = key, value = value });
        }

        public Object GetGenericBinding(Object key)
        {
            foreach (Binding b in m_SceneBindings)
            {
                if (ReferenceEquals(b.key, key))
                {
                    return b.value;
                }
            }
            return null;
        }

        private void Update()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            switch (m_UpdateMethod)
            {
                case DirectorUpdateMode.GameTime:
                    m_Time += Time.deltaTime;
                    break;
                case DirectorUpdateMode.UnscaledGameTime:
                case DirectorUpdateMode.DSPClock:
                    m_Time += Time.unscaledDeltaTime;
                    break;
            }
            if (m_Time >= duration)
            {
                Stop();
            }
        }
    }
}
