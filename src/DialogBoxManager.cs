/*
 * Decides when an enemy shows a speech bubble. Message configs are loaded once and grouped by
 * enemy ID. Show picks the first config that matches the enemy's health percent and the skill
 * being released. It then applies per-enemy and per-config limits before opening the DialogBox
 * view, and Clear forgets all counts and timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogBoxManager : TSingleton<DialogBoxManager>
{
    /// <summary>
    /// Keyed by enemy instance ID, then by config ID: how often each config fired and when it last
    /// fired or rolled.
    /// </summary>
    private Dictionary<int, Dictionary<int, RecordInfo>> m_RecordInfos =
        new Dictionary<int, Dictionary<int, RecordInfo>>();

    private Dictionary<int, List<MessageInfo>> m_CfgInfos = new Dictionary<int, List<MessageInfo>>();

    /// <summary>
    /// Keyed by enemy instance ID: the time until which that enemy's current bubble is still
    /// showing; no new bubble opens before then.
    /// </summary>
    private Dictionary<int, float> m_timeRecord = new Dictionary<int, float>();

    private class RecordInfo
    {
        public int Times;
        public float LastTriggerTime;
    }

    private DialogBoxManager()
    {
        Init();
    }

    private void Init()
    {
        foreach (var info in TSingleton<CfgManager>.Instance.GetTable<MessageInfoTable>())
        {
            if (!m_CfgInfos.TryGetValue(info.EnemyID, out var list))
            {
                list = new List<MessageInfo>();
                m_CfgInfos.Add(info.EnemyID, list);
            }
            list.Add(info);
        }
    }

    public void Clear()
    {
        m_RecordInfos.Clear();
        m_timeRecord.Clear();
    }

    public void Show(EnemyController enemy, int releaseSkillID = -1)
    {
        if (m_timeRecord.TryGetValue(enemy.GetInstanceID(), out float time))
        {
            if (time > Time.time)
            {
                return;
            }
        }

        var config = findConfig(enemy, releaseSkillID);
        if (config == null)
        {
            return;
        }

        if (!m_RecordInfos.TryGetValue(enemy.GetInstanceID(), out var record))
        {
            record = new Dictionary<int, RecordInfo>();
            m_RecordInfos.Add(enemy.GetInstanceID(), record);
        }

        if (!record.TryGetValue(config.ID, out RecordInfo info))
        {
            info = new RecordInfo();
            record.Add(config.ID, info);
        }

        // A config without IsRepeat fires at most once per enemy until Clear is called.
        if (info.Times >= 1 && !config.IsRepeat)
        {
            return;
        }

        // LastTriggerTime starts at 0, so a config with CD 10 cannot fire before Time.time reaches
        // 10.
        if (Time.time - info.LastTriggerTime < config.CD)
        {
            return;
        }

        if (!m_timeRecord.ContainsKey(enemy.GetInstanceID()))
        {
            m_timeRecord.Add(enemy.GetInstanceID(), 0);
        }

        // A failed roll still stamps LastTriggerTime, so the cooldown restarts and the config is
        // not rolled again on every call.
        if (Random.value > config.Probability)
        {
            info.LastTriggerTime = Time.time;
            return;
        }

        info.Times++;
        info.LastTriggerTime = Time.time;
        // Blocks this enemy's other messages until this one's Duration has passed.
        m_timeRecord[enemy.GetInstanceID()] = info.LastTriggerTime + config.Duration;

        TMonoSingleton<UIManager>.Instance.OpenView(
            UIViewName.DialogBox, new DialogBox.Package()
            {
                target = enemy.transform,
                dialogID = config.DialogKey,
                duration = config.Duration,
                offset = enemy.Top - enemy.transform.position,
            });
    }

    private MessageInfo findConfig(EnemyController enemy, int releaseSkillID)
    {
        // Health as a percentage, checked against HealthRange x..y inclusive; e.g. 30 of 120 gives
        // 25, which matches a range of (0, 50).
        float health = enemy.CurrHP * 100 / enemy.Info.Health;
        if (!m_CfgInfos.TryGetValue(enemy.Info.ID, out var infos))
        {
            return null;
        }

        foreach (var info in infos)
        {
            // The default releaseSkillID of -1 matches configs whose SkillID is -1; the first
            // match in table order wins.
            if (info.SkillID == releaseSkillID)
            {
                if (health <= info.HealthRange.y && health >= info.HealthRange.x)
                {
                    return info;
                }
            }
        }

        return null;
    }
}
