/*
 * Plays appended tweens one after another, with queued callbacks between them, while tweens
 * inserted at time positions are started by a child sequence built from waits and callbacks. Each
 * appended tween is detached from the global runner and paused, and its completion calls
 * onNextTween. That method runs the callbacks tagged for the next index, then resumes the next
 * tween. The child is flagged so it keeps playing until the inserted tween with the latest end
 * finishes, and the completion callback fires only once neither the main chain nor the child is
 * playing. On completion or stop, all state is reset and the instance is handed to
 * EasyTween.Instance.RecycleSequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace EasyTweener
{

    public class TweenSequence
    {
        /// <summary>
        /// Is Playing
        /// </summary>
        public bool IsPlaying { get => isPlay(); }

        /// <summary>
        /// 添加Tween
        /// </summary>
        public TweenSequence Append(Tween tween)
        {
            // A null tween is ignored and the chain stays usable.
            if (tween == null)
            {
                return this;
            }

            // The sequence, not the global runner, decides when this tween runs: it stays paused
            // until onNextTween calls Continue on it.
            EasyTween.Instance.DetachTween(tween);

            tween.Pause();
            tween.OnCompleted.AddListener(onNextTween);
            m_sequence.Add(tween);
            return this;
        }

        /// <summary>
        /// 插入Tween
        /// </summary>
        /// <param name="position">插入位置 (0 - Duration(SEQ))</param>
        public TweenSequence Insert(float position, Tween tween)
        {
            var pair = new InsertTweenInfo {
                Tween = tween,
                Position = position
            };

            EasyTween.Instance.DetachTween(tween);

            tween.Pause();

            // Keeps the list ascending by Position, and the strict comparison puts equal positions
            // after existing ones. For example, with positions 1 and 3, inserting 3 appends at the
            // end and inserting 2 lands at index 1.
            for (int i = 0; i < m_insertSequence.Count; i++)
            {
                var info = m_insertSequence[i];
                if (position < info.Position)
                {
                    m_insertSequence.Insert(i, pair);
                    return this;
                }
            }

            m_insertSequence.Add(pair);
            return this;
        }

        /// <summary>
        /// 添加回调
        /// </summary>
        public TweenSequence AddCallback(Action callback)
        {
            // The index equals the number of tweens appended so far. For
            // Append(a).AddCallback(f).Append(b), f gets Index 1 and runs when a completes, before
            // b continues.
            var info = new CallbackInfo {
                Callback = callback,
                Index = m_sequence.Count
            };
            m_callbackQueue.Enqueue(info);
            return this;
        }

        /// <summary>
        /// 添加在上一个Tween动画之前播放的回调
        /// </summary>
        public TweenSequence AddPreCallback(Action callback)
        {
            // With nothing appended, a pre-callback gets Index 0, the same as a plain callback,
            // and runs at Play.
            if (m_sequence.Count == 0)
            {
                return AddCallback(callback);
            }

            // Index Count - 1 makes it run just before the last appended tween starts.
            var info = new CallbackInfo {
                Callback = callback,
                Index = m_sequence.Count - 1
            };
            // Keeps the queue ordered by index so an earlier callback never waits behind a later one.
            m_callbackQueue = new Queue<CallbackInfo>(m_callbackQueue.Append(info).OrderBy(c => c.Index));
            return this;
        }

        /// <summary>
        /// 等待时间
        /// </summary>
        public TweenSequence Wait(float duration)
        {
            // A 0-to-1 ValueTween with an empty setter only spends the duration, so it acts as a
            // delay step.
            var t = ValueTween.To(() => 0, v => { }, 1, duration);
            Append(t);
            return this;
        }

        private Action m_onPause;
        /// <summary>
        /// 设置暂停回调
        /// </summary>
        public TweenSequence OnPuase(Action callback)
        {
            // Replaces any earlier pause callback, unlike OnCompleted, which accumulates with +=.
            m_onPause = callback;
            return this;
        }

        private Action m_onContinue;
        /// <summary>
        /// 设置继续回调
        /// </summary>
        public TweenSequence OnContinue(Action callback)
        {
            m_onContinue = callback;
            return this;
        }

        private Action m_onCompleted;
        /// <summary>
        /// 设置完成后的回调
        /// </summary>
        public TweenSequence OnCompleted(Action callback)
        {
            m_onCompleted += callback;
            return this;
        }

        /// <summary>
        /// 设置所有的Tween动画都更新为不受缩放时间
        /// </summary>
        public TweenSequence SetIsUnscaleMode(bool isUnscale)
        {
            // The mode is applied lazily, to each appended tween as it starts and to inserted
            // tweens when the child is built at Play.
            m_isSetTimeScaleMode = true;
            m_isUnscale = isUnscale;
            return this;
        }

        /// <summary>
        /// 进行Sequence Tween动画
        /// </summary>
        public TweenSequence Play()
        {
            m_isPlaying = true;
            // Starting at -1 lets the first onNextTween run the Index 0 callbacks and then advance
            // to tween 0.
            m_curIndex = -1;
            m_curCallbackIndex = 0;

            playInsertTweenSequence();
            onNextTween();
            return this;
        }

        public void Pause()
        {
            // Repeated Pause calls do nothing, so m_onPause fires once per actual pause.
            if (m_isPause)
            {
                return;
            }

            m_isPause = true;
            m_sequence[m_curIndex].Pause();
            m_insertSeq?.Pause();
            // Inserted tweens run on their own once the child has started them, so they pause
            // here too; the rest are still held paused.
            for (int i = 0; m_insertSeq != null && i < m_insertSeq.m_curCallbackIndex; i++)
            {
                m_insertSequence[i].Tween.Pause();
            }

            m_onPause?.Invoke();
        }

        public void Continue()
        {
            if (!m_isPause)
            {
                return;
            }

            m_isPause = false;
            m_sequence[m_curIndex].Continue();
            m_insertSeq?.Continue();
            // Only the inserted tweens the child has started go on; the rest wait for their turn.
            for (int i = 0; m_insertSeq != null && i < m_insertSeq.m_curCallbackIndex; i++)
            {
                m_insertSequence[i].Tween.Continue();
            }

            m_onContinue?.Invoke();
        }

        /// <summary>
        /// 结束Sequence
        /// </summary>
        public void Stop()
        {
            // Only the running tween needs stopping, because later ones are still held paused. The
            // completion callback runs before clear recycles the instance.
            if (m_curIndex >= 0 && m_curIndex < m_sequence.Count)
            {
                m_sequence[m_curIndex].StopImmediately();
            }

            stopInsertTweens();
            m_insertSeq?.StopImmediately();
            m_onCompleted?.Invoke();
            clear();
        }

        /// <summary>
        /// Same teardown as Stop, but the completion callback is not invoked.
        /// </summary>
        public void StopImmediately()
        {
            if (m_curIndex >= 0 && m_curIndex < m_sequence.Count)
            {
                m_sequence[m_curIndex].StopImmediately();
            }

            stopInsertTweens();
            m_insertSeq?.StopImmediately();
            clear();
        }

        /// <summary>
        /// 当前动画完成回调
        /// </summary>
        private void onNextTween()
        {
            // The queue is sorted by index, so the loop stops at the first callback not meant for
            // the next step. m_curCallbackIndex counts the callbacks run, which Pause and Continue
            // use on the child.
            while (m_callbackQueue.Count > 0)
            {
                var info = m_callbackQueue.Peek();

                //如果回调不属于下一个动画前执行的则跳过
                if (info.Index != m_curIndex + 1)
                {
                    break;
                }

                info.Callback();
                m_callbackQueue.Dequeue();
                m_curCallbackIndex++;
            }

            // Also reached right away with no appended tweens, where -1 >= -1. A child keeps
            // m_isPlaying set, so its own onCompleted returns early until the endTween listener
            // clears it.
            if (m_curIndex >= m_sequence.Count - 1)
            {
                if (!m_isChild)
                {
                    m_isPlaying = false;
                }
                onCompleted();
                return;
            }

            m_curIndex++;

            if (m_isSetTimeScaleMode)
            {
                m_sequence[m_curIndex].SetIsUnscaleTime(m_isUnscale);
            }
            m_sequence[m_curIndex].Continue();
        }

        private void playInsertTweenSequence()
        {
            if (m_insertSequence.Count == 0)
            {
                return;
            }

            // lastTime moves only when a wait is added, so small gaps add up. For positions 0.01
            // and 0.03, the deltas are 0.01 (no wait) and 0.03 (Wait(0.03) measured from 0).
            float lastTime = 0;
            float endTime = -1;
            Tween endTween = null;

            m_insertSeq = EasyTween.Instance.Sequence();
            m_insertSeq.m_isChild = true;

            foreach (var info in m_insertSequence)
            {
                if (m_isSetTimeScaleMode)
                {
                    info.Tween.SetIsUnscaleTime(m_isUnscale);
                }

                // endTween is the inserted tween that ends latest. On ties the earlier one is
                // kept, because the comparison is strict.
                var time = info.Position + info.Tween.Duration;

                if (time > endTime)
                {
                    endTime = time;
                    endTween = info.Tween;
                }

                var deltaTime = info.Position - lastTime;
                if (deltaTime > 0.02f)
                {
                    m_insertSeq.Wait(deltaTime);
                    lastTime = info.Position;
                }

                // The callback's index is the child's current step count, so each Continue runs
                // only after the waits added before it.
                m_insertSeq.AddCallback(info.Tween.Continue);
            }

            endTween.OnCompleted.AddListener(() => {
                var insertSeq = m_insertSeq;
                if (insertSeq == null)
                {
                    return;
                }

                // The child recycles itself on completion, so it is released here first.
                m_insertSeq = null;
                insertSeq.m_isPlaying = false;
                insertSeq.onCompleted();
            });

            if (m_isSetTimeScaleMode)
            {
                m_insertSeq.SetIsUnscaleMode(m_isUnscale);
            }
            // The child's completion goes to the parent's onCompleted, which finishes the parent
            // only if the main chain has also stopped playing.
            m_insertSeq.OnCompleted(onCompleted);
            m_insertSeq.Play();
        }

        private void onCompleted()
        {
            // Called both when the main chain ends and when the child ends. Whichever comes first
            // returns here, and the second one completes and clears.
            if (IsPlaying)
            {
                return;
            }

            m_onCompleted?.Invoke();
            clear();
        }

        private void stopInsertTweens()
        {
            // m_insertSeq exists only after Play started inserted tweens, so before that nothing
            // is stopped.
            if (m_insertSeq == null)
            {
                return;
            }

            foreach (var info in m_insertSequence)
            {
                info.Tween.StopImmediately();
            }
        }

        /// <summary>
        /// True while either the main chain or the child sequence is playing.
        /// </summary>
        private bool isPlay()
        {
            var t = false;

            if (m_insertSeq != null)
            {
                t = t || m_insertSeq.IsPlaying;
            }

            return t || m_isPlaying;
        }

        private void clear()
        {
            // Resets m_isChild too, so a pooled instance reused later behaves as a top-level
            // sequence.
            m_insertSequence.Clear();
            m_sequence.Clear();
            m_callbackQueue.Clear();
            m_curIndex = 0;
            m_curCallbackIndex = 0;
            m_onCompleted = null;
            m_insertSeq = null;
            m_isPlaying = false;
            m_isChild = false;
            m_isSetTimeScaleMode = false;
            m_isUnscale = false;
            m_onContinue = null;
            m_onPause = null;
            m_isPause = false;

            EasyTween.Instance.RecycleSequence(this);
        }

        /// <summary>
        /// m_curIndex is the index of the appended tween now running, or -1 before the first step
        /// after Play.
        /// </summary>
        private int m_curIndex;
        private int m_curCallbackIndex;

        /// <summary>
        /// The child that schedules inserted tweens. It is set in playInsertTweenSequence and
        /// nulled when its latest-ending tween completes.
        /// </summary>
        private TweenSequence m_insertSeq;
        private List<Tween> m_sequence = new List<Tween>();
        private List<InsertTweenInfo> m_insertSequence = new List<InsertTweenInfo>();
        private Queue<CallbackInfo> m_callbackQueue = new Queue<CallbackInfo>();
        private bool m_isSetTimeScaleMode;
        private bool m_isUnscale;
        private bool m_isPlaying;
        private bool m_isChild;
        private bool m_isPause;

        /// <summary>
        /// Index is the appended-tween index this callback must run before.
        /// </summary>
        private struct CallbackInfo
        {
            public Action Callback;
            public int Index;
        }

        /// <summary>
        /// Position is the offset from Play, in the same units as Tween.Duration, at which the
        /// child continues Tween.
        /// </summary>
        private struct InsertTweenInfo
        {
            public Tween Tween;
            public float Position;
        }
    }
}
