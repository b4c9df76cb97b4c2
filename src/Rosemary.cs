/*
 * Sends back enemies that stay in its trigger. Each entry starts a timer, and once that timer
 * exceeds Confusion the enemy returns to its EnemyController start position over BackTime.
 * Sent-back enemies go into HurtList so this trap never tracks them again, and leaving the trigger
 * early drops the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rosemary: TrapBase
{
    class EnemyInfo
    {
        public GameObject go;//敌人
        public float Timer;//计时器
    }

    [SerializeField]
    private ParticleSystem Fragrant;//图腾粒子
    private List<EnemyInfo> enemyInfos = new List<EnemyInfo>();

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        UpdateEnemyState();
    }
    
    public override bool OnTrapTrigger(GameObject other, GameObject triggerObject, bool isEnter)
    {
        if (!isEnter)
        {
            return false;
        }
        
        // Enemies already sent back are ignored.
        if (HurtList.Contains(other.GetInstanceID()))
        {
            return false;
        }

        EnemyInfo tempEnemy = new EnemyInfo();
        tempEnemy.go = other;
        tempEnemy.Timer = 0f;
        enemyInfos.Add(tempEnemy);
        Fragrant.Play();
        return true;
    }

    public override bool OnTrapTriggerExit(GameObject other, GameObject triggerObject)
    {
        // Removes only the first entry for other.
        for (int i = 0; i < enemyInfos.Count; i++)
        {
            if (enemyInfos[i].go == other)
            {
                enemyInfos.Remove(enemyInfos[i]);
                return true;
            }
        }

        return false;
    }

    private void UpdateEnemyState()
    {
        // Walks backward so removing an entry does not skip the next one.
        for (int i = enemyInfos.Count - 1; i >= 0; i--)
        {
            enemyInfos[i].Timer += Time.deltaTime;
            // Example: with Confusion 2, the enemy is sent back on the first step its time inside
            // passes 2 seconds.
            if (enemyInfos[i].Timer > GetConfusion())
            {
                enemyInfos[i].go.GetComponent<IBackPoint>().BackPoint(enemyInfos[i].go.GetComponent<EnemyController>().startPos, GetBackTime());
                HurtList.Add(enemyInfos[i].go.GetInstanceID());
                enemyInfos.Remove(enemyInfos[i]);
                
            }
        }
    }

    private float GetBackTime()
    {
        return (Info as TrapInfo_Rosemary).BackTime;
    }

    private float GetConfusion()
    {
        return (Info as TrapInfo_Rosemary).Confusion;
    }
}
