/*
 * Holds one animation's timing, easing and looping state, with fluent setters and play-control
 * methods. The nested TweenController owns the replay, pause and stop flags. Its Init zeroes the
 * timer, Check reports whether another step should run, and Tick advances the shared m_Timer by
 * scaled or unscaled frame time and returns the eased factor from TweenModeLerp. The loop counters
 * live on the Tween but are read and bumped only inside Tick, which reaches them because the
 * controller is nested. StopImmediately stops the tween through EasyTween, resets every field and
 * then removes it there.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EasyTweener
{
    public class Tween
    {
        /// <summary>
        /// Tween ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Tween时长
        /// </summary>
        public float Duration { get; set; }

        /// <summary>
        /// 缓动类型
        /// </summary>
        public TweenMode Mode { get; set; } = TweenMode.Normal;

        /// <summary>
        /// 动画结束回调事件
        /// </summary>
        public UnityEvent OnCompleted { get; private set; } = new UnityEvent();

        /// <summary>
        /// 是否使用不受缩放时间的Deltatime
        /// </summary>
        private bool m_isUnscaleTime;

        /// <summary>
        /// 协同关联
        /// </summary>
        private Coroutine m_coroutine;
        public Coroutine Coroutine
        {
            get
            {
                return m_coroutine;
            }
            set
            {
                // Replacing a running coroutine with another one stops the old one first;
                // assigning null, as reset does, only drops the reference without stopping
                // anything.
                if (m_coroutine != null && value != null)
                {
                    EasyTween.Instance.StopCoroutine(m_coroutine);
                }
                m_coroutine = value;
            }
        }

        /// <summary>
        /// 缓动值数据
        /// </summary>
        public TweenValue TweenValue { get; set; }

        /// <summary>
        /// 计时器
        /// </summary>
        private float m_Timer;

        /// <summary>
        /// 自定义的缓动曲线
        /// </summary>
        private AnimationCurve m_curve;

        public Tween()
        {
            Controller = new TweenController(this);
        }

        /// <summary>
        /// 每个Tween关联的控制器
        /// </summary>
        public class TweenController
        {
            /// <summary>
            /// Tween所属对象
            /// </summary>
            private Tween m_tween;

            /// <summary>
            /// 重播控制位
            /// </summary>
            public bool ReplayFlag { get; set; }

            /// <summary>
            /// 暂停控制位
            /// </summary>
            public bool PauseFlag { get; set; }

            /// <summary>
            /// 停止控制位
            /// </summary>
            public bool StopFlag { get; set; }

            public TweenController(Tween tween) => m_tween = tween;

            /// <summary>
            /// 初始化
            /// </summary>
            public void Init()
            {
                m_tween.m_Timer = 0;
                ReplayFlag = false;
                PauseFlag = false;
            }

            /// <summary>
            /// 检查缓动运动循环是否继续
            /// </summary>
            public bool Check()
            {
                // A stop request is consumed here, so it ends exactly one run; Init never clears
                // StopFlag, so this is the only place it is cleared during play.
                if (StopFlag)
                {
                    StopFlag = false;
                    return false;
                }
                return m_tween.m_Timer < m_tween.Duration;
            }

            public float Tick()
            {
                // A replay yields a factor of 0 for this one call and leaves m_Timer untouched.
                if (ReplayFlag)
                {
                    ReplayFlag = false;
                    return 0;
                }

                m_tween.m_Timer += m_tween.m_isUnscaleTime ? Time.unscaledDeltaTime : Time.deltaTime;

                //计算插值系数
                var t = m_tween.m_Timer / m_tween.Duration;
                // With m_loopTimes 3, the first two overshoots clamp t to 1, zero the timer and
                // count a loop. On the third, m_loopedTimes is 2, so t stays above 1,
                // TweenModeLerp clamps it to 1 and Check then sees m_Timer past Duration. A value
                // of -1 loops forever.
                if (t > 1)
                {
                    if (m_tween.m_loopedTimes < m_tween.m_loopTimes - 1
                        || m_tween.m_loopTimes == -1)
                    {
                        t = 1;
                        m_tween.m_Timer = 0;
                        m_tween.m_loopedTimes++;
                    }
                }

                //根据不同的Tween缓动方式计算t
                t = TweenModeLerp.Lerp(m_tween.Mode, t, m_tween.m_curve);

                return t;
            }
        }

        /// <summary>
        /// 整个Tween进行的Transform对象
        /// </summary>
        public Transform transform { get; set; }

        /// <summary>
        /// Tween控制器
        /// </summary>
        public TweenController Controller { get; private set; }

        /// <summary>
        /// 重新进行Tween动画
        /// </summary>
        public void Replay() => Controller.ReplayFlag = true;

        /// <summary>
        /// 暂停Tween动画
        /// </summary>
        public void Pause() => Controller.PauseFlag = true;

        /// <summary>
        /// 继续Tween动画
        /// </summary>
        public void Continue() => Controller.PauseFlag = false;

        /// <summary>
        /// 结束指定Tween动画
        /// </summary>
        public void Stop() => Controller.StopFlag = true;

        /// <summary>
        /// 直接结束指定Tween动画
        /// </summary>
        public void StopImmediately()
        {
            EasyTween.Instance.StopTween(this);
            reset();
            EasyTween.Instance.RemoveTween(this);
        }

        /// <summary>
        /// 设置是否使用不受缩放时间的Deltatime来更新动画
        /// </summary>
        public Tween SetIsUnscaleTime(bool b)
        {
            m_isUnscaleTime = b;
            return this;
        }

        /// <summary>
        /// 根据key来使用自定义的缓动曲线
        /// </summary>
        public Tween SetCustomCurve(string key)
        {
            // A later Mode assignment stops the curve from being used; if GetCurve returns null,
            // TweenModeLerp keeps the factor linear.
            Mode = TweenMode.Custom;
            m_curve = EasyTween.Instance.GetCurve(key);
            return this;
        }

        private int m_loopTimes = 1;
        private int m_loopedTimes = 0;
        public Tween SetLoopTimes(int times)
        {
            // Zero and negative counts other than -1 are ignored, which keeps the previous count.
            if (times <= 0 && times != -1)
            {
                return this;
            }
            m_loopTimes = times;
            return this;
        }

        private void reset()
        {
            // Returns the fields to their defaults, with ID set to -1. It also removes every
            // OnCompleted listener, including any added by a TweenSequence.
            ID = -1;
            Duration = 0;
            Mode = TweenMode.Normal;
            transform = null;
            Coroutine = null;
            OnCompleted.RemoveAllListeners();
            Controller.PauseFlag = false;
            Controller.ReplayFlag = false;
            Controller.StopFlag = false;
            m_Timer = 0;
            m_isUnscaleTime = false;
            m_curve = null;
            m_loopTimes = 1;
            m_loopedTimes = 0;
        }
    }
}
