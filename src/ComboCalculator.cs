/*
 * Tracks combo state for trap hits and turns it into buff counts and crit chances. ComboCalculator
 * holds the running BuffCount, zeroes it when hits stop arriving within a configured window, and
 * passes each hit to the trap combo logic by ref. DamageCombo counts consecutive damaging trap
 * hits by the time between them, and CritCombo counts hits that repeat one attack direction per
 * trap kind. Both raise BuffCount each time their counter crosses a multiple of a configured
 * minimum. DamageCrit rolls a crit whose odds grow with BuffCount, and StalemateTable records
 * supply the intervals and thresholds.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 连击因素
/// </summary>
public class ComboData
{
    public int PropType;
    public float PropTime;

    /// <summary>
    /// Stamps the creation time into PropTime, and the combo classes compare these stamps to
    /// measure the gap between hits. So a ComboData must be created at the moment of the hit it
    /// stands for.
    /// </summary>
    public ComboData(int type)
    {
        PropType = type;
        PropTime = Time.time;
    }
}
/// <summary>
/// ComboTime is the per-combo window and ComboBuffCount the hit counter. ComboNumber reports that
/// counter by default, and subclasses can key it to the trap instead.
/// </summary>
public abstract class ComboBase
{
    public float ComboTime = 2.0f;  //间隔时间
    public int ComboBuffCount;          //该项buff数
    public abstract void ComboJudgment(TrapBase trap, Vector3 attackDirection, ToolType toolType, ref int BuffCount);

    public virtual int ComboNumber(TrapBase trap, Vector3 attackDirection, ToolType toolType, ref int BuffCount)
    {
        return ComboBuffCount;
    }
}
public class ComboCalculator : MonoBehaviour
{
    /// <summary>
    /// Passed by ref to the combo helpers so they add to it directly. JudgeCombo zeroes it once
    /// hits stop arriving.
    /// </summary>
    public int BuffCount;   //总BUFF数

    float lastBuffTime;   //连击计时

    float BuffComboTime = 2;

    int EnemyBuffTotal; //对怪物的影响力

    /// <summary>
    /// Starts at 1 and is passed by ref so the combo helper can raise it. GetEmemyBuffTotal adds it
    /// to EnemyBuffTotal.
    /// </summary>
    int differenceBuff = 1;   //高效传动，获得影响力的额外差值，默认为1，+=1

    TrapCombo trapCombo;
    DamageCrit damageCrit;
    TrapComboCal trapComboCal;
    TrapBuffLimit trapBuffLimit;

    void Awake()
    {
        trapBuffLimit = new TrapBuffLimit();
        trapCombo = new TrapCombo();
        damageCrit = new DamageCrit();
        trapComboCal = new TrapComboCal();
    }

    public void IncreaseBuffCount(TrapBase trap)
    {
        if (trap == null) return;

        // A hit vetoed by trapBuffLimit neither restarts the combo timer nor adds buffs.
        if (trapBuffLimit.LimitingJudgment(trap)) return;

        // The window is reloaded from record 10 on every hit. JudgeCombo runs before the combo
        // logic so a stale BuffCount is zeroed first and the new hit starts a fresh count.
        // Recording also restarts the timer from this hit.
        BuffComboTime = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(10).Time;

        JudgeCombo(true);

        trapComboCal.ComboJudgment(trap, ref BuffCount, ref EnemyBuffTotal, ref differenceBuff);
    }

    /// <summary>
    /// Checks the timeout without touching the timer. Called every frame, it zeroes BuffCount once
    /// the window after the last recorded hit has passed.
    /// </summary>
    public void UpdateBuff()
    {
        JudgeCombo(false);
    }

    /// <summary>
    /// Returns true when the count was reset. Example: with the last hit at 5.0 s and a 2 s window,
    /// at 7.1 s the gap of 2.1 exceeds 2 and BuffCount becomes 0, while at 6.9 s it is kept.
    /// </summary>
    bool JudgeCombo(bool record)
    {
        bool result = false;
        if (Time.time - lastBuffTime > BuffComboTime)
        {
            BuffCount = 0;

            result = true;
        }
        if (record)
        {
            lastBuffTime = Time.time;
        }
        return result;
    }

    /// <summary>
    /// The trap argument is not used; the crit roll depends only on the current BuffCount.
    /// </summary>
    public bool JudgmenExpandCrit(TrapBase trap)
    {
        return damageCrit.IfDamageCrit(ref BuffCount);
    }

    /// <summary>
    /// Reading the flag also clears it. A crit set by JudgmenExpandCrit is reported by one call,
    /// and later calls return false until the next successful roll.
    /// </summary>
    public bool getDamageCrit()
    {
        bool markCrit = damageCrit.getCrit();
        if (markCrit)
        {
            damageCrit.recoverMarkCrit();
        }
        return markCrit;
    }

    public int GetBuffCount()
    {
        return BuffCount;
    }

    public void AddAllComboNum(int buffCount)
    {
        trapComboCal.SetAllComboNum(buffCount);
    }

    public int GetAllComboNum()
    {
        return trapComboCal.GetAllComboNum();
    }

    /// <summary>
    /// Totals of 1 or less read as 0. With the starting values, EnemyBuffTotal 0 plus
    /// differenceBuff 1 gives 1 and so 0, while EnemyBuffTotal 2 gives 3.
    /// </summary>
    public int GetEmemyBuffTotal()
    {
        int total = EnemyBuffTotal + differenceBuff;
        if (total <= 1) return 0;
        return total;
    }
}
/// <summary>
/// 伤害连击
/// </summary>
public class DamageCombo : ComboBase
{
    /// <summary>
    /// Gap in seconds between the last two hits. It is kept between calls so the same-trap check
    /// can reuse it.
    /// </summary>
    float abandonTime;
    bool damageType = true;
    /// <summary>
    /// Holds at most the previous and the current hit, because DamageNumber trims it to the last
    /// entry before each new one is added.
    /// </summary>
    List<ComboData> comboDatas = new List<ComboData>();
    //通过陷阱的ID上的所有陷阱实体ID不会重复，所以，取实例ID进行判断。如果实例ID不相同，则说明是两个陷阱
    List<int> continueList = new List<int>();
    public DamageCombo()
    {
        ComboBuffCount = 0;
    }

    /// <summary>
    /// Order matters: trim the history, add this hit, measure the gap, then check repetition. A gap
    /// above record 7's Time resets the counter and continueList, so that hit only starts a new
    /// chain. A trap already in the chain scores only if its gap exceeds record 9's Time. The first
    /// trap of a chain never scores, and scoring needs two stored hits.
    /// </summary>
    public override void ComboJudgment(TrapBase trap, Vector3 attackDirection, ToolType toolType, ref int BuffCount)
    {
        if (!TypeJudgment(trap.Info.BaseInfo.Type))
        {
            return;
        }

        DamageNumber();

        int instanceID = trap.GetInstanceID();

        comboDatas.Add(new ComboData(instanceID));

        DamageComparison();

        if (continueList.Contains(instanceID))
        {
            if (abandonTime <= TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(9).Time)
            {
                return;
            }
        }
        else
        {
            continueList.Add(instanceID);
            if (continueList.Count == 1)
            {
                return;
            }
        }

        if (comboDatas.Count <= 1) return;

        AddBuff(ref BuffCount);
    }

    /// <summary>
    /// Only traps whose type includes Damage take part. damageType records whether the trap lacks
    /// the ContinuousAttack flag.
    /// </summary>
    bool TypeJudgment(TrapType type)
    {
        if (!type.Contains(TrapType.Damage))
        {
            return false;
        }
        damageType = !type.Contains(TrapType.ContinuousAttack);
        return true;
    }

    void DamageNumber()
    {
        if (comboDatas.Count > 1)
        {
            ComboData END = comboDatas[comboDatas.Count - 1];
            comboDatas.Clear();
            comboDatas.Add(END);
        }
    }

    bool DamageComparison()
    {
        ComboTime = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(7).Time;

        if (comboDatas.Count <= 1)
        {
            ComboBuffCount = 0;
            return false;
        }

        // Example: hits at 3.0 s and 4.2 s give 1.2 s, which is inside a 1.5 s window, so the
        // chain continues.
        abandonTime = comboDatas[1].PropTime - comboDatas[0].PropTime;

        if (abandonTime <= ComboTime)
        {
            return true;
        }
        ComboBuffCount = 0;
        continueList.Clear();
        return false;
    }

    void AddBuff(ref int BuffCount)
    {
        int count = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(11).MinCombo;
        // A buff is granted only when the counter crosses a multiple of MinCombo. The counter
        // keeps its raw count, so with count 3 a buff comes on every third hit.
        int x = ComboBuffCount / count;
        ComboBuffCount++;
        int y = ComboBuffCount / count;
        if (x != y)
        {
            BuffCount += 1;
        }
    }
}
public class DamageCrit
{
    int MaxRange = 13;

    bool markCrit = false;

    /// <summary>
    /// With no buffs there is no crit chance, so the roll is skipped and markCrit keeps its old
    /// value.
    /// </summary>
    public bool IfDamageCrit(ref int BuffCount)
    {
        if (BuffCount == 0) return false;

        return IfCrit(BuffCount);
    }

    int RangeNum()
    {
        // Random.Range with int arguments excludes the upper bound, so the roll runs from 0 to
        // MaxCrit minus 1.
        return UnityEngine.Random.Range(0, TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(16).MaxCrit);
    }

    bool IfCrit(int BuffCount)
    {
        // The comparison is inclusive. With MaxCrit 10 and BuffCount 3, the rolls 0 to 3 succeed,
        // a 4 in 10 chance, and a BuffCount of MaxCrit minus 1 or more always crits.
        if (RangeNum() <= BuffCount)
        {
            markCrit = true;
            return true;
        }
        markCrit = false;
        return false;
    }

    public void recoverMarkCrit()
    {
        markCrit = false;
    }

    public bool getCrit()
    {
        return markCrit;
    }
}
/// <summary>
/// 暴击连击
/// </summary>
public class CritCombo : ComboBase
{
    float quitTime = 0.1f;
    /// <summary>
    /// Keyed by the trap kind from IdChange, so all traps of one kind share a stored direction and
    /// timer.
    /// </summary>
    Dictionary<int, CritComboData> critComboDatas = new Dictionary<int, CritComboData>();
    List<int> continueList = new List<int>();   //连续的连击陷阱列表;
    /// <summary>
    /// Ignores zero directions. Otherwise it creates the entry for the trap kind on first sight and
    /// scores the hit against the stored direction. It then overwrites the stored time and
    /// direction with this hit's, so each hit is compared with the one before it.
    /// </summary>
    public override void ComboJudgment(TrapBase trap, Vector3 attackDirection, ToolType toolType, ref int BuffCount)
    {
        //做出移动大小的限制
        if (Limit(attackDirection)) return;

        //初始化此时进攻陷阱初始方向
        DirectionaryAdd(IdChange(trap.Info.BaseInfo.ID), attackDirection);

        //方向的对比并复制新方向
        CritComparison(IdChange(trap.Info.BaseInfo.ID), attackDirection, ref BuffCount);

        //对字典中的数据进行更新
        SetDirectoryValue(IdChange(trap.Info.BaseInfo.ID), attackDirection);
    }

    /// <summary>
    /// Reports the buff count stored for the trap kind, or 0 before that kind has been hit with a
    /// direction.
    /// </summary>
    public override int ComboNumber(TrapBase trap, Vector3 attackDirection, ToolType toolType, ref int BuffCount)
    {
        int id = IdChange(trap.Info.BaseInfo.ID);

        if (!critComboDatas.ContainsKey(id))
        {
            return 0;
        }

        return critComboDatas[id].PropComboBuff;
    }
    //判断是否包含此id
    void DirectionaryAdd(int id, Vector3 vector)
    {
        if (CheckDictionaryKey(id))
        {
            return;
        }
        // The id passed in is already converted, and converting it again keeps the same key for
        // every value IdChange returns.
        critComboDatas.Add(IdChange(id), new CritComboData(id, vector));
    }
    //判断字典中是否有此键
    bool CheckDictionaryKey(int id)
    {
        if (critComboDatas.ContainsKey(id))
        {
            return true;
        }
        return false;
    }
    //当更新初始方向时
    void SetDirectoryValue(int id, Vector3 vector)
    {
        // Runs after CritComparison so that the comparison sees the previous hit's time and
        // direction rather than this hit's.
        critComboDatas[id].PropType = id;
        critComboDatas[id].PropTime = Time.time;
        critComboDatas[id].PropVector = vector.normalized; //方向归一化处理，标准化
    }
    //当此时进攻陷阱方向与默认方向对比时
    void CritComparison(int id, Vector3 vector, ref int BuffCount)
    {
        if (CheckDictionaryKey(id))//如果字典中有这个ID，有此方向
        {                          //进行对变现连续的计算

            // Gap since the previous hit of this kind. On the first hit the entry was created
            // earlier in this same call, so the gap is 0.
            float value = Time.time - critComboDatas[id].PropTime;//判断两个陷阱是否属于连续的

            // Hits closer together than record 9's Time return without scoring or resetting.
            // SetDirectoryValue still refreshes the entry's time afterwards, so a rapid stream
            // keeps pushing the next scoring point back.
            if (value < TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(9).Time)//判断上一个陷阱是否过期
            {
                return;
            }
            // Kind 0 gathers every unlisted trap id and never scores.
            if (IdChange(id) == 0)
            {
                return;
            }
            // A matching direction feeds the gap into the per-trait counters. A different
            // direction wipes them and the reported buff count.
            if (DirectionJudgment(id, vector))
            {
                critComboDatas[id].StatisticsBuff(value, ref BuffCount);
                critComboDatas[id].PropComboBuff = (int)critComboDatas[id].BuffNum();
            }
            else
            {
                critComboDatas[id].BuffToZero();
                critComboDatas[id].PropComboBuff = 0;
            }
        }
    }
    //ID转换
    int IdChange(int id)
    {
        // Pairs of trap ids map to one kind: 1 and 21 to 1, and so on up to 7 and 27 to 7, and 10
        // and 29 to 10. The id 9 maps to itself, and any id not listed maps to 0.
        if (id == 1 || id == 21)
        {
            return 1;
        }
        else if (id == 2 || id == 22)
        {
            return 2;
        }
        else if (id == 3 || id == 23)
        {
            return 3;
        }
        else if (id == 4 || id == 24)
        {
            return 4;
        }
        else if (id == 6 || id == 26)
        {
            return 6;
        }
        else if (id == 7 || id == 27)
        {
            return 7;
        }
        else if (id == 9)
        {
            return 9;
        }
        else if (id == 10 || id == 29)
        {
            return 10;
        }
        else if (id == 11 || id == 30)
        {
            return 10;
        }
        return 0;
    }
    //方向限制
    bool Limit(Vector3 vector)
    {
        if (vector == Vector3.zero) return true;
        return false;
    }
    //移动方向判断
    bool DirectionJudgment(int id, Vector3 vector)
    {
        if (JudgeVector(critComboDatas[id].GetVector(), vector))
        {
            return true;
        }
        return false;
    }

    public bool ExpandCritJudgment(TrapBase trap)
    {
        int id = IdChange(trap.Info.BaseInfo.ID);

        if (!critComboDatas.ContainsKey(id))
        {
            return false;
        }

        return critComboDatas[id].ExpandCrit();
    }

    //向量数值判断
    bool JudgeVector(Vector3 lvector, Vector3 rvector)
    {
        // Directions count as equal only when all three components differ by less than 0.01.
        float worth = 0.01f;
        if (Mathf.Abs(lvector.x - rvector.x) < worth)
        {
            if (Mathf.Abs(lvector.y - rvector.y) < worth && Mathf.Abs(lvector.z - rvector.z) < worth)
            {
                return true;
            }
            return false;
        }
        return false;
    }
}
/// <summary>
/// 暴击连击  数据
/// </summary>
public class CritComboData : ComboData
{
    /// <summary>
    /// Last stored attack direction for this trap kind.
    /// </summary>
    public Vector3 PropVector;
    public int PropComboBuff;

    private StatementDatas statementDatas;

    /// <summary>
    /// The id serves as PropType and as the TrapInfoTable record that decides which trait counters
    /// StatementDatas enables.
    /// </summary>
    public CritComboData(int id, Vector3 vector) : base(id)
    {
        PropVector = vector;
        PropComboBuff = 0;
        statementDatas = new StatementDatas(id);
    }


    public Vector3 GetVector()
    {
        return PropVector;
    }

    public void StatisticsBuff(float time, ref int BuffCount)
    {
        statementDatas.BuffJudje(time, ref BuffCount);
    }

    public void BuffToZero()
    {
        statementDatas.SetBuffToZero();
    }

    public float BuffNum()
    {
        return statementDatas.BuffNumber();
    }

    public bool ExpandCrit()
    {
        return statementDatas.BuffExpandCrit();
    }
}
/// <summary>
/// 暴击数据
/// </summary>
public class StatementDatas
{
    /// <summary>
    /// Rows are the five trap traits: displacement, offset, special effect, control and container.
    /// Columns are an enabled flag, a hit counter and the allowed interval.
    /// </summary>
    const int arrayHeight = 5;
    const int arrayWidth = 3;

    //实际值   计数值  间隔时间
    float[,] statementDatas = new float[arrayHeight, arrayWidth];

    /// <summary>
    /// Buffs granted across all rows. It drops when a row's chain breaks and never goes below 0.
    /// </summary>
    float BuffNum;

    public StatementDatas(int id)
    {
        TrapType type = TSingleton<CfgManager>.Instance.GetTable<TrapInfoTable>().GetRecord(id).Type;
        Change(type);
    }
    /// <summary>
    /// A row is enabled only if the trap type has its trait, and disabled rows stay all zero so
    /// BuffJudje skips them. The intervals come from records 1, 2, 5, 6 and 7.
    /// </summary>
    void Change(TrapType trapType)
    {
        if (trapType.Contains(TrapType.Displacement))
        {
            statementDatas[0, 0] = 1;
            statementDatas[0, 1] = 0;
            statementDatas[0, 2] = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(1).Time;//位移间隔时间
        }

        if (trapType.Contains(TrapType.Offset))
        {
            statementDatas[1, 0] = 1;
            statementDatas[1, 1] = 0;
            statementDatas[1, 2] = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(2).Time;//偏移间隔时间
        }

        if (trapType.Contains(TrapType.CausingSpecialEffect))
        {
            statementDatas[2, 0] = 1;
            statementDatas[2, 1] = 0;
            statementDatas[2, 2] = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(5).Time;//特效间隔时间
        }

        if (trapType.Contains(TrapType.Control))
        {
            statementDatas[3, 0] = 1;
            statementDatas[3, 1] = 0;
            statementDatas[3, 2] = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(6).Time;//控制间隔时间
        }
        if (trapType.Contains(TrapType.Container))
        {
            statementDatas[4, 0] = 1;
            statementDatas[4, 1] = 0;
            statementDatas[4, 2] = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(7).Time; //容器间隔时间
        }
    }

    /// <summary>
    /// Each enabled row judges the same gap against its own interval. Within it, the row's counter
    /// grows and may grant a buff; beyond it, the row's counter is taken off BuffNum and reset.
    /// </summary>
    public void BuffJudje(float time, ref int BuffCount)
    {
        for (int i = 0; i < arrayHeight; i++)
        {
            if (statementDatas[i, 0] == 1)
            {
                if (time <= statementDatas[i, 2])
                {
                    int minCount = TSingleton<CfgManager>.Instance.GetTable<StalemateTable>().GetRecord(13).MinCombo;
                    int x = (int)statementDatas[i, 1] / minCount;
                    statementDatas[i, 1] = statementDatas[i, 1] + 1;
                    // Same crossing rule as DamageCombo. The counter keeps its raw count, so
                    // with MinCombo 2 a buff comes on every second hit.
                    int y = (int)statementDatas[i, 1] / minCount;

                    if (x != y)
                    {
                        BuffCount += 1;
                        BuffNum += 1;
                    }
                    // Only logs, and fires once a row's counter reaches twice MinCombo.
                    if (statementDatas[i, 1] / minCount >= 2)
                    {
                        Debug.LogError("连击暴击");
                    }
                }
                else
                {
                    BuffNum -= statementDatas[i, 1];
                    statementDatas[i, 1] = 0;
                }
            }
        }

        if (BuffNum < 0)
        {
            BuffNum = 0;
        }
    }

    public void SetBuffToZero()
    {
        for (int i = 0; i < arrayHeight; i++)
        {
            statementDatas[i, 1] = 0;
        }
        BuffNum = 0;
    }

    public float BuffNumber()
    {
            return BuffNum;
    }

    /// <summary>
    /// True once any row has counted two in-window hits, regardless of MinCombo.
    /// </summary>
    public bool BuffExpandCrit()
    {
        for (int i = 0; i < arrayHeight; i++)
        {
            if (statementDatas[i, 1] >= 2)
            {
                return true;
            }
        }
        return false;
    }
}
