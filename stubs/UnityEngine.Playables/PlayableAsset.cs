// Stand-in for Unity's UnityEngine.Playables.PlayableAsset and PlayableBinding; written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    /// <summary>
    /// A timeline asset: a placeholder that carries its length and the names of its tracks (filled
    /// by the asset loader from the catalog entry's "duration" in seconds and "tracks" list). Each
    /// track is an output whose sourceObject is a placeholder Object named after the track, the key
    /// for PlayableDirector.SetGenericBinding.
    /// </summary>
    public class PlayableAsset : ScriptableObject
    {
        [SerializeField] private double m_Duration;
        [SerializeField] private List<string> m_Tracks = new List<string>();
        [NonSerialized] private List<Object> m_TrackObjects;

        public virtual double duration
        {
            get { return m_Duration; }
        }

        public virtual IEnumerable<PlayableBinding> outputs
        {
            get
            {
                List<string> tracks = m_Tracks ?? new List<string>();
                if (m_TrackObjects == null)
                {
                    m_TrackObjects = new List<Object>();
                }
                for (int i = 0; i < tracks.Count; i++)
                {
                    if (i >= m_TrackObjects.Count)
                    {
                        m_TrackObjects.Add(new Object { name = tracks[i] });
                    }
                    yield return new PlayableBinding(tracks[i], m_TrackObjects[i]);
                }
            }
        }
    }

    /// <summary>One output of a playable asset: its stream (track) name and the object that stands for it.</summary>
    public struct PlayableBinding
    {
        private readonly string m_StreamName;
        private readonly Object m_SourceObject;

        internal PlayableBinding(string streamName, Object sourceObject)
        {
            m_StreamName = streamName;
            m_SourceObject = sourceObject;
        }

        public string streamName
        {
            get { return m_StreamName; }
        }

        public Object sourceObject
        {
            get { return m_SourceObject; }
        }
    }
}
