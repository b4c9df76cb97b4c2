/*
 * Throws IThrown objects along the board's forward axis, at most UseTimePerEnemy times per object,
 * keyed by instance ID. OnTrapTrigger and OnTrapDamage refuse objects at the cap and create a zero
 * count for new ones. ExecuteObjectsInDamage throws during the first few calls after each
 * ForwardStateEnter and counts each throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpringBoard : TrapBase
{

    /// <summary>
    /// m_frame is incremented before the compare, so throws happen on calls 1 to 4 after
    /// ForwardStateEnter.
    /// </summary>
    private const int attackFrame = 5;//被弹飞时的帧数
    private int m_frame;//posted方式的当前帧
    private int UseTimePerEnemy = 2;//对一个敌人最多使用的次数
    private Dictionary<int, int> record = new Dictionary<int, int>();//记录使用次数

    public override bool OnTrapTrigger(GameObject other, GameObject triggerObject, bool isEnter)
    {
        if (other.GetComponent<IThrown>() == null)
        {
            return false;
        }

        int temp_ID = other.GetInstanceID();
        if (record.ContainsKey(temp_ID))
        {
            if (record[temp_ID] >= UseTimePerEnemy)
            {
                return false;
            }
        }
        else
        {
            // New objects start at zero uses, and the entry is kept even if base refuses.
            record[temp_ID] = 0;
        }
        return base.OnTrapTrigger(other, triggerObject, isEnter);
    }

    public override bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        int temp_ID = other.GetInstanceID();
        if (record.ContainsKey(temp_ID))
        {
            if (record[temp_ID] >= UseTimePerEnemy)
            {
                return false;
            }
        }
        else
        { 
            record[temp_ID] = 0;
        }
        return base.OnTrapDamage(other, damageObject, isEnter);
    }

    protected override void ExecuteObjectsInDamage()
    {
        m_frame++;
        if (m_frame < attackFrame)
        {
            float _OriginSize = GlobalInfos.Get<float>(TerrainAttribute.Size);
            // Example: Displacement 3 on terrain size 0.5 gives 1.5 units along forward.
            Vector3 _offset = Info.Displacement * transform.forward * _OriginSize;
        
            foreach (var item in inTrapDamageGameObjects)
            {
                IThrown ithrown = item.GetComponent<IThrown>();
                if (ithrown != null)
                {
                    ithrown.Thrown(transform.position, _offset, Info.Damage, this);
                    // Each call in the window counts as one use, so a single stroke can reach the
                    // cap; the record entry must already exist from OnTrapDamage.
                    record[item.GetInstanceID()]++;
                }
            }
        }
        base.ExecuteObjectsInDamage();
    }
    
    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        AudioManager.Instance.PlaySFX(AudioType.Props_Human_Springboard);
        m_frame = 0;
    }
}
