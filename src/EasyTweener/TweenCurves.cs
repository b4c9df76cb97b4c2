using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyTweener
{
    /// <summary>
    /// The named easing curves that tweens pick with SetCustomCurve. It is kept as an asset that
    /// EasyTween loads from Resources when it is created. Each curve maps the tween's progress
    /// (0..1) to the share of the way from start to end.
    /// </summary>
    [CreateAssetMenu(menuName = "EasyTweener/Tween Curves")]
    public class TweenCurves : ScriptableObject
    {
        /// <summary>
        /// Resources path of the asset.
        /// </summary>
        public const string ResourcePath = "EasyTweener/TweenCurves";

        [SerializeField] private List<NamedCurve> curves = new List<NamedCurve>();

        public List<NamedCurve> Curves
        {
            get { return curves; }
        }

        [Serializable]
        public class NamedCurve
        {
            public string name;

            public AnimationCurve curve;
        }
    }
}
