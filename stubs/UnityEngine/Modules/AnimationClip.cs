// Stand-in for Unity's AnimationClip and RuntimeAnimatorController: names, lengths and loop flags from the asset catalog; written for this project, not the engine's code.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length;
        [SerializeField] private bool m_Loop;

        public AnimationClip()
        {
        }

        /// <summary>Seconds, from the catalog's "length".</summary>
        public float length
        {
            get { return m_Length; }
        }

        public bool isLooping
        {
            get { return m_Loop; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The catalog's "clips": [{"name":..., "length":..., "loop":...}].</summary>
        [SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];

        /// <summary>Made by the asset store for a catalog entry.</summary>
        internal RuntimeAnimatorController()
        {
        }

        /// <summary>A copy of the clip list.</summary>
        public AnimationClip[] animationClips
        {
            get { return (AnimationClip[])m_Clips.Clone(); }
        }

        internal AnimationClip FindClip(string clipName)
        {
            foreach (AnimationClip clip in m_Clips)
            {
                if (clip != null && clip.name == clipName)
                {
                    return clip;
                }
            }
            return null;
        }
    }
}
