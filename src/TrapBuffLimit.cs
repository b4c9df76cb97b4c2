/*
 * Stops the same trap from triggering again too soon. Each trap instance maps to one of 16
 * TrapComboData slots, and a trigger is refused while that slot still holds the same instance ID,
 * written less than the configured interval ago. The slot list is built on first use, and the
 * interval is read once from the global settings table when the object is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class TrapBuffLimit
{
    private float intervalOfOomboCalculation;//获取触发检测间隔时间方便重复调用。

    private List<TrapComboData> trapComboLimit;

    private const int limitNumber = 16;

    public TrapBuffLimit()
    {
        intervalOfOomboCalculation = TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").IntervalOfOomboCalculation;
    }
    public  bool LimitingJudgment(TrapBase trap)
    {
        //获取ID，然后取余数，得到List中的下标
        int trapID = trap.GetInstanceID();
        // Example: instance ID -35 gives 35 % 16 = 3. Traps that share a slot overwrite each
        // other's entry, so switching between them is never blocked.
        int subscript = Math.Abs(trapID) % limitNumber;

        //若List为空则进行初始化；
        if (IfListNull())
            ConsList();

        //当List对应下标为空时，向下标内玩家缓冲区赋值；否则进行数值对比。
        if (IfListSubScriptEmpty(subscript))
        {
            trapComboLimit[subscript].DataWriting(trapID);
            return false;
        }
        if (ComparativeCalculation(trapID, subscript))
        {
            trapComboLimit[subscript].DataWriting(trapID);
            return false;
        }
        // A blocked trigger leaves the stored time as it was, so the interval keeps running from
        // the last allowed trigger.
        return true;
        
    }

    private bool IfListNull()
    {
        if (trapComboLimit == null)
            return true;
        return false;
    }
    //验证list的对应下标是否为空
    public bool IfListSubScriptEmpty(int subscript)
    {
        if (trapComboLimit[subscript].GetPropTime() == 0)
            return true;
        return false;
    }
    //对List进行初始化
    private void ConsList()
    {
        trapComboLimit = new List<TrapComboData>(limitNumber + 1);
        for(int i = 0; i < limitNumber; ++i)
            trapComboLimit.Add(new TrapComboData());
        
    }
    //进行数值对比
    private bool ComparativeCalculation(int trapID , int subScript)
    {
        if ( trapComboLimit[subScript].GetPropType() !=  trapID )
            return true;
        if (Time.time - trapComboLimit[subScript].GetPropTime() > intervalOfOomboCalculation)
            return true ;
        return false ;
    }
}
