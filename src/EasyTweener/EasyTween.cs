using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EasyTweener
{
    /// <summary>
    /// Runs every tween as a coroutine on this object, keeps the running tweens so those on one
    /// Transform can be stopped together, pools sequences and serves the named curves. It is
    /// created on first use; the curves come from the TweenCurves asset.
    /// </summary>
    public class EasyTween : TMonoSingleton<EasyTween>
    {
        /// <summary>
        /// Tweens started here and not yet ended, detached or removed.
        /// </summary>
        private readonly List<Tween> m_tweens = new List<Tween>();

        private readonly Stack<TweenSequence> m_sequencePool = new Stack<TweenSequence>();

        private readonly Dictionary<string, AnimationCurve> m_curves = new Dictionary<string, AnimationCurve>();

        private int m_lastID;

        protected override void Awake()
        {
            base.Awake();
            TweenCurves asset = Resources.Load<TweenCurves>(TweenCurves.ResourcePath);
            if (asset == null)
            {
                Debug.LogErrorFormat("[EasyTween]: no TweenCurves asset at '{0}', custom curves fall back to linear.", TweenCurves.ResourcePath);
                return;
            }
            foreach (TweenCurves.NamedCurve named in asset.Curves)
            {
                m_curves[named.name] = named.curve;
            }
        }

        /// <summary>
        /// A cleared sequence from the pool, or a new one.
        /// </summary>
        public TweenSequence Sequence()
        {
            return m_sequencePool.Count > 0 ? m_sequencePool.Pop() : new TweenSequence();
        }

        /// <summary>
        /// Returns a cleared sequence to the pool; one already in the pool is not added twice.
        /// </summary>
        public void RecycleSequence(TweenSequence sequence)
        {
            if (!m_sequencePool.Contains(sequence))
            {
                m_sequencePool.Push(sequence);
            }
        }

        /// <summary>
        /// Hands the tween over to its sequence: it keeps running, but stopping the tweens of its
        /// Transform no longer reaches it.
        /// </summary>
        public void DetachTween(Tween tween)
        {
            m_tweens.Remove(tween);
        }

        /// <summary>
        /// Forgets an ended tween.
        /// </summary>
        public void RemoveTween(Tween tween)
        {
            m_tweens.Remove(tween);
        }

        /// <summary>
        /// Stops the coroutine that runs the tween, so it neither moves on nor completes.
        /// </summary>
        public void StopTween(Tween tween)
        {
            if (tween.Coroutine != null)
            {
                StopCoroutine(tween.Coroutine);
            }
        }

        /// <summary>
        /// The curve named key, or null (with a warning) when there is none.
        /// </summary>
        public AnimationCurve GetCurve(string key)
        {
            if (key != null && m_curves.TryGetValue(key, out AnimationCurve curve))
            {
                return curve;
            }
            Debug.LogWarningFormat("[EasyTween]: no curve named '{0}'.", key);
            return null;
        }

        /// <summary>
        /// Stops every running tween on target that no sequence holds: Stop leaves the values
        /// where they are without completing, StopImmediately also clears the tweens.
        /// </summary>
        internal void StopAllTween(Transform target, bool immediately)
        {
            foreach (Tween tween in m_tweens.ToArray())
            {
                if (tween.transform != target)
                {
                    continue;
                }
                if (immediately)
                {
                    tween.StopImmediately();
                }
                else
                {
                    tween.Stop();
                }
            }
        }

        /// <summary>
        /// Creates a tween and starts running it from the next frame. begin runs on its first
        /// running frame (so set-up calls and a pause made right after creation come first) and
        /// reads the start value; update gets the eased progress every running frame, and on the
        /// last one the progress of t = 1 (1, or a custom curve's value at 1).
        /// </summary>
        internal Tween Play(Transform target, TweenValue value, float duration, TweenMode mode, UnityAction onComplete,
            Action begin, Action<float> update)
        {
            Tween tween = new Tween();
            tween.ID = ++m_lastID;
            tween.transform = target;
            tween.TweenValue = value;
            tween.Duration = duration;
            tween.Mode = mode;
            if (onComplete != null)
            {
                tween.OnCompleted.AddListener(onComplete);
            }
            m_tweens.Add(tween);
            tween.Coroutine = StartCoroutine(run(tween, begin, update));
            return tween;
        }

        private IEnumerator run(Tween tween, Action begin, Action<float> update)
        {
            int id = tween.ID;
            bool hasTarget = tween.transform != null;
            bool started = false;
            bool completed = false;
            Tween.TweenController controller = tween.Controller;
            controller.Init();

            while (true)
            {
                yield return null;

                // A destroyed target ends the tween without completing it.
                if (hasTarget && tween.transform == null)
                {
                    break;
                }
                // A stop request ends it where it is, paused or not, without completing.
                if (controller.StopFlag)
                {
                    break;
                }
                if (controller.PauseFlag)
                {
                    continue;
                }

                if (!started)
                {
                    started = true;
                    begin();
                }
                // A zero duration jumps to the end: the timer would divide by it.
                update(tween.Duration > 0f ? controller.Tick() : TweenModeLerp.Lerp(tween.Mode, 1f));

                // StopImmediately from inside update has cleared the tween.
                if (tween.ID != id)
                {
                    yield break;
                }
                if (controller.StopFlag)
                {
                    break;
                }
                if (!controller.Check())
                {
                    completed = true;
                    break;
                }
            }

            if (completed)
            {
                tween.OnCompleted.Invoke();
            }
            RemoveTween(tween);
        }
    }
}
