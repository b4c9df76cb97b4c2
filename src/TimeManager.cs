using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the timers and sets the game's time scale: a base scale (0 while paused, the configured
/// scale while a trap is being placed) times a speed factor (1x, 2x, 3x). Created on first use.
/// </summary>
public class TimeManager : TMonoSingleton<TimeManager>
{
    private readonly List<Timer> m_timers = new List<Timer>();

    /// <summary>
    /// The base time scale last set, 1 at first.
    /// </summary>
    public float BaseScale { get; private set; } = 1f;

    /// <summary>
    /// The speed factor last set, 1 at first.
    /// </summary>
    public float ScaleFactor { get; private set; } = 1f;

    /// <summary>
    /// Runs callback after delay seconds, loopTimes times (-1: without end).
    /// </summary>
    public Timer AddTimer(float delay, Action<float> callback, int loopTimes = 1)
    {
        return AddTimer(new Timer(delay, callback, loopTimes));
    }

    /// <summary>
    /// Starts counting the timer from now.
    /// </summary>
    public Timer AddTimer(Timer timer)
    {
        m_timers.Add(timer);
        return timer;
    }

    public void SetBaseTimeScale(float scale)
    {
        BaseScale = scale;
        Time.timeScale = BaseScale * ScaleFactor;
    }

    public void SetTimeScaleFactor(float factor)
    {
        ScaleFactor = factor;
        Time.timeScale = BaseScale * ScaleFactor;
    }

    private void Update()
    {
        // A finished timer is dropped before its last run, so a callback that throws cannot make
        // it run again; timers added by a callback start counting next frame.
        foreach (Timer timer in m_timers.ToArray())
        {
            if (!timer.Tick(out float elapsed))
            {
                continue;
            }
            if (timer.IsFinished)
            {
                m_timers.Remove(timer);
            }
            timer.Run(elapsed);
        }
    }
}
