/*
 * Runs a clamp trap that grabs survivors in its damage zone and carries them while the trap moves.
 * For the first few damage calls after ForwardStateEnter, it hits each enemy once. It then locks
 * each survivor, parents it to the trap and moves it to the collider's centre. OnMoveStart and
 * OnMoveEnd disable and re-enable held enemies, while BackStateEnter and OnDestroy hand them back
 * to the enemy root.
 */
using System.Collections.Generic;
using EasyTweener;
using UnityEngine;

public class TrapCilp : TrapBase
{
    /// <summary>
    /// 多少帧进行伤害判定
    /// </summary>
    private const int m_damageFrame = 5;
    
    /// <summary>
    /// 伤害判定计时
    /// </summary>
    private int frame;

    /// <summary>
    /// Instance IDs hit this cycle. ForwardStateEnter clears the list, so each enemy is hit at most
    /// once per cycle.
    /// </summary>
    private List<int> m_damagedList = new List<int>();

    private List<EnemyController> m_enemyList = new List<EnemyController>();

    private Collider m_collider;

    protected override void _Place()
    {
        base._Place();
        m_collider = GetComponent<Collider>();
    }

    protected override void ExecuteObjectsInDamage()
    {
        frame++;
        if (frame < m_damageFrame)
        {
            foreach (var item in inTrapDamageGameObjects)
            {
                int instaceID = item.GetInstanceID();
                if (m_damagedList.Contains(instaceID))
                    continue;

                EnemyController enemy = item.GetComponent<EnemyController>();
                if (enemy == null)
                    continue;
                // A true result means the hit killed, so there is nothing to grab.
                if (enemy.GetDamage(Info.Damage, this))
                    continue;

                // Survivors are locked for AttackDuration and parented with their world pose kept,
                // then moved over 0.2 seconds toward the grab point.
                enemy.Locked(Info.AttackDuration);
                enemy.transform.SetParent(this.transform, true);
                Vector3 targetPos = m_collider.bounds.center;
                item.transform.DoTranslate(targetPos, 0.2f);
                m_damagedList.Add(instaceID);
                m_enemyList.Add(enemy);
            }
        }

        base.ExecuteObjectsInDamage();
    }

    protected override void OnMoveStart()
    {
        foreach (var item in m_enemyList)
        {
            // Unity's null check also skips enemies destroyed while held.
            if (item == null)
                continue;
            item.enabled = false;
            item.transform.SetParent(this.transform, true);
        }
    }

    protected override void OnMoveEnd()
    {
        foreach (var item in m_enemyList)
        {
            if (item == null)
                continue;
            item.enabled = true;
            item.transform.SetParent(TSingleton<EnemyGenerator>.Instance.enemyRoot.transform, true);
        }
    }

    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        frame = 0;
        m_damagedList.Clear();
    }

    public override void BackStateEnter()
    {
        base.BackStateEnter();
        foreach (var item in m_enemyList)
        {
            if (item == null)
                continue;
            item.transform.SetParent(TSingleton<EnemyGenerator>.Instance.enemyRoot.transform, true);
        }
        // After release the list is empty, so later move callbacks touch only enemies grabbed in a
        // later cycle.
        m_enemyList.Clear();
    }

    protected override void OnDestroy()
    {
        foreach (var item in m_enemyList)
        {
            if (item == null)
                continue;
            item.transform.SetParent(TSingleton<EnemyGenerator>.Instance.enemyRoot.transform, true);
            item.enabled = true;
            // On teardown, held enemies are also re-enabled and unstunned.
            item.UnStun();
        }
        m_enemyList.Clear();
        base.OnDestroy();
    }
}
