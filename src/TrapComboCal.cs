/*
 * Remembers the type of the last trap that hit, taken as the last two digits of its ID. Hits from
 * different types within the two-second window grow the buff count. The ref parameters count
 * chained hits and broken chains separately.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapComboCal : TrapComboBase
{
    private List<TrapComboData> trapComboDatas = new List<TrapComboData>();

    public override void ComboJudgment(TrapBase trap, ref int BuffCount, ref int EnemyBuffTotal, ref int differenceBuff)
    {
        if (trapComboDatas.Count == 0)
        {
            trapComboDatas.Add(new TrapComboData(trap.Info.BaseInfo.ID));
            BuffCount = 1;
            return;
        }

        if (trapComboDatas[0].GetPropType() == GetTrapID(trap.Info.BaseInfo.ID)) //判断ID是否相同
        {
            // A repeat of the same type only refreshes the timestamp, which restarts the window
            // without changing any counter.
            trapComboDatas[0].SetPropTime();
            return;
        }
        if (Time.time - trapComboDatas[0].GetPropTime() < GetComboTime())
        {
            BuffCount += 1;
            EnemyBuffTotal += 1;
        }
        else
        {
            BuffCount = 1;
            differenceBuff += 1;
        }

        // The single stored entry is overwritten, not appended to, so the list never grows past
        // one entry.
        trapComboDatas[0].Recover(trap.Info.BaseInfo.ID);
    }

    private void ListHandle(int listRemainingQuantity)
    {
        if (listRemainingQuantity == 0)
            trapComboDatas.Clear();
        while (trapComboDatas.Count != listRemainingQuantity)
            trapComboDatas.RemoveAt(0);
    }

    private int GetTrapID(int trapID)
    {
        return trapID % 100;
    }

    public void SetAllComboNum(int buffCount)
    {
        AddComboBuffSum(buffCount);
    }

    public int GetAllComboNum()
    {
        return GetComboBuffSum();
    }

    public int GetLastTrap()
    {
        if (trapComboDatas != null && trapComboDatas.Count > 0)
            return trapComboDatas[0].GetPropType();
        return -1;
    }
}
