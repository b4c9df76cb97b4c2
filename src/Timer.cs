using System;
using UnityEngine;

/// <summary>
/// A callback that TimeManager runs once its interval has passed, on scaled time unless set to
/// unscaled, as many times as asked. The callback gets the seconds counted since the timer was
/// added or last ran.
/// </summary>
public class Timer
{
    /// <summary>
    /// Slack for the float sum of frame times, so 30 frames of 1/60 s reach 0.5 s.
    /// </summary>
    private const float Epsilon = 1e-5f;

    private readonly float m_interval;
    private readonly Action<float> m_callback;
    private readonly int m_loopTimes;
    private int m_loopedTimes;
    private float m_elapsed;
    private bool m_isUnscaleTime;

    /// <summary>
    /// As with Tween.SetLoopTimes, -1 runs without end; 0 and other counts below 1 run once.
    /// </summary>
    public Timer(float interval, Action<float> callback, int loopTimes = 1)
    {
        m_interval = interval;
        m_callback = callback;
        m_loopTimes = loopTimes < 1 && loopTimes != -1 ? 1 : loopTimes;
    }

    /// <summary>
    /// Whether the timer counts unscaled time, so it runs on while the game is paused or slowed.
    /// </summary>
    public Timer SetIsUnscaleTime(bool b)
    {
        m_isUnscaleTime = b;
        return this;
    }

    /// <summary>
    /// Whether every run is done.
    /// </summary>
    internal bool IsFinished
    {
        get { return m_loopTimes != -1 && m_loopedTimes >= m_loopTimes; }
    }

    /// <summary>
    /// Counts this frame's time; when the interval has passed, counts a run, starts counting
    /// again and gives the seconds counted.
    /// </summary>
    internal bool Tick(out float elapsed)
    {
        m_elapsed += m_isUnscaleTime ? Time.unscaledDeltaTime : Time.deltaTime;
        elapsed = m_elapsed;
        if (m_elapsed + Epsilon < m_interval)
        {
            return false;
        }
        m_elapsed = 0f;
        m_loopedTimes++;
        return true;
    }

    internal void Run(float elapsed)
    {
        m_callback?.Invoke(elapsed);
    }
}
