/*
 * Counts combos built from different trap categories that hit in quick succession. It raises the
 * caller's buff count each time the running combo reaches another multiple of a configured
 * minimum. ComboJudgment sorts the trap into a category and keeps only the previous and newest
 * ComboData entries. It then compares the gap between them with the current window. A list of trap
 * instances already in the chain makes repeat hits from the same instance count only after a
 * configured delay, and a gap longer than the window resets both the count and the chain.
 */
using System.Collections.Generic;
using UnityEngine;

//陷阱联动：不同陷阱的连续作用
public class TrapCombo : ComboBase
{
    private List<ComboData> comboDatas = new List<ComboData>();
    private List<int> continueList = new List<int>();
    private TrapType markTrapType;
    /// <summary>
    /// Gap between the previous trigger and the newest one, set in TrapComparison and then read
    /// again in ComboJudgment.
    /// </summary>
    private float abandonTime;
    private bool damageType = true;
    private const float quitTime = 0.3f;


    public TrapCombo()
    {
       ComboBuffCount = 0;
       // Starting window in seconds; after the first combo it is replaced by the configured time
       // for the current trap category.
       ComboTime = 3;
    }
    public override void ComboJudgment(TrapBase trap, Vector3 attackDirection, ToolType toolType, ref int BuffCount)
    {
        if (JudgeTrapMember(trap.Info.BaseInfo.Type) == false)
            return;
        TrapNumber();
        int trapId = trap.Info.BaseInfo.ID;
        int trapInstanceId = trap.GetInstanceID();
        comboDatas.Add(new ComboData(trapId));
        // The Add above and the trim in TrapNumber leave at most two entries here, so the
        // comparison always uses the last two triggers.
        TrapComparison(trapId);
        if (continueList.Contains(trapInstanceId))
        {
            // A repeat hit from an instance already in the chain counts only if it came more than
            // the record-9 time after the previous trigger.
            if(abandonTime <= TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(9).Time )
                return;
        }
        else
        {
            continueList.Add(trapInstanceId);
            // The first instance of a chain only starts the chain and never adds a buff.
            if(continueList.Count == 1)
                return;
        }
        if (comboDatas.Count <= 1)
            return;
        AddBuff(ref BuffCount);
    }

    private void TrapNumber()
    {
        if (comboDatas.Count > 1)
        {
            ComboData last = comboDatas[comboDatas.Count - 1];
            comboDatas.Clear();
            comboDatas.Add(last);
        }
    }
    private bool TrapComparison(int id)
    {
        if (comboDatas.Count <= 1)
        {
            ComboBuffCount = 0;
            return false;
        }
            
        abandonTime = comboDatas[1].PropTime - comboDatas[0].PropTime;
        if (abandonTime <= ComboTime)
        {
            ComboTime = GetComboTime();
            return true;
        }
        ComboBuffCount = 0;
        continueList.Clear();
        return false;
    }
    private float GetComboTime()
    {
        float time = 0;
        switch (markTrapType)
        {
            case TrapType.Displacement: //位移
                time = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(1).Time;
                break;
            case TrapType.Offset:
                time = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(2).Time;
                break;
            case TrapType.CausingSpecialEffect:
                time = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(5).Time;
                break;
            case TrapType.Control:
                time = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(6).Time;
                break;
            case TrapType.Container:
                time = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(7).Time;
                break;
        }
        return time;
    }

    /// <summary>
    /// Categories are checked in a fixed order, so a type that contains both Control and Offset is
    /// treated as Control.
    /// </summary>
    private bool JudgeTrapMember(TrapType trapType)
    {
        if (trapType.Contains(TrapType.Control))
        {
            markTrapType = TrapType.Control;
            return true;
        }
        if (trapType.Contains(TrapType.Displacement))
        {
            markTrapType = TrapType.Displacement;
            return true;
        }
        if (trapType.Contains(TrapType.Offset))
        {
            markTrapType = TrapType.Offset;
            return true;
        }
        if (trapType.Contains(TrapType.CausingSpecialEffect))
        {
            markTrapType = TrapType.CausingSpecialEffect;
            return true;
        }
        if (trapType.Contains(TrapType.Container))
        {
            markTrapType = TrapType.Container;
            return true;
        }
        return false;
    }
    private void AddBuff(ref int BuffCount)
    {
        int minCombo = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(12).MinCombo;
        // Example with MinCombo 3: a count of 2 gives mark 0, the increment makes it 3 and newMark
        // 1, so BuffCount rises by one; the steps from 3 to 5 add nothing.
        int mark = ComboBuffCount / minCombo;
        ++ComboBuffCount;
        // The stored count keeps the raw value; only the quotient is compared with the previous one.
        int newMark = ComboBuffCount / minCombo;
        if( mark != newMark )
            BuffCount += 1;
    }
}
