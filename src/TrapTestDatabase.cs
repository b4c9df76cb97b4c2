/*
 * Collects per-test statistics for traps. One registry maps a trap to a callback that CountDamage
 * forwards damage to. The other tracks each controlled enemy from registration to removal,
 * subtracts its accumulated walking time, and adds the rest to a running total that is pushed to
 * TrapTestManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TrapTestDatabase
{
    private Dictionary<TrapBase, Action<float>> m_damageRegistry = new Dictionary<TrapBase, Action<float>>();
    public void RegisterDamage(TrapBase trap, Action<float> cb)
    {
        // A second registration for the same trap is ignored, so the first callback stays.
        if (!m_damageRegistry.ContainsKey(trap))
        {
            m_damageRegistry.Add(trap, cb);
        }
    }

    public void UnRegisterDamage(TrapBase trap)
    {
        if(trap == null)
        {
            return;
        }
        if (m_damageRegistry.ContainsKey(trap))
        {
            m_damageRegistry.Remove(trap);
        }
    }

    public void CountDamage(TrapBase trap, float damage)
    {
        if(trap == null)
        {
            return;
        }
        // A trap that was never registered is skipped;
        // the ?. only covers a null callback.
        Action<float> cb;
        if (m_damageRegistry.TryGetValue(trap, out cb))
        {
            cb?.Invoke(damage);
        }
    }


    private class ControlInfo
    {
        public float StartTime { get; set; }
        public float EndTime { get; set; }
        public float WalkTime { get; set; }
    }

    private Dictionary<EnemyController, ControlInfo> m_controlRegistry = new Dictionary<EnemyController, ControlInfo>();
    /// <summary>
    /// Controlled seconds summed over every enemy unregistered from this instance.
    /// </summary>
    private float m_controlTime = 0;
    public void RegisterControlTime(EnemyController enemy)
    {
        // Re-registering a tracked enemy keeps its original start time.
        if (m_controlRegistry.ContainsKey(enemy))
        {
            return;
        }
        ControlInfo info = new ControlInfo();
        info.StartTime = Time.time;
        m_controlRegistry.Add(enemy, info);
    }

    public void CountControlTime(EnemyController enemy)
    {
        ControlInfo info =  null;
        if (!m_controlRegistry.TryGetValue(enemy, out info))
        {
            return;
        }
        // Adds one frame's duration per call, so calling it on each frame the enemy walks totals
        // its walking seconds.
        info.WalkTime += Time.deltaTime;
    }

    public void UnRegisterControlTime(EnemyController enemy)
    {
        ControlInfo info = null;
        if (!m_controlRegistry.TryGetValue(enemy, out info))
        {
            return;
        }
        m_controlRegistry.Remove(enemy);
        info.EndTime = Time.time;

        // For start 10.0, end 13.5 and 1.2 seconds walked this gives 2.3; anything under 0.01,
        // negatives included, becomes 0, adds nothing and fires no event.
        float temp = info.EndTime - info.StartTime - info.WalkTime;
        temp = temp < 0.01f ? 0 : temp;

        if(temp <= 0f)
        {
            return;
        }

        m_controlTime += temp;
        // The listener receives the cumulative total, not this enemy's share.
        TSceneSingleton<TrapTestManager>.Instance.OnControlTimeChanged?.Invoke(m_controlTime);
    }
}
