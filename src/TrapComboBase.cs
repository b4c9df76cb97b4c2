using UnityEngine;

/// <summary>
/// 陷阱联动基类
/// </summary>
public abstract class TrapComboBase
{
    /// <summary>
    /// Shared by every combo instance, so the total accumulates across all of them.
    /// </summary>
    private static int AllComboNumber;
    
    /// <summary>
    /// 连击增幅,驱动陷阱能力提升
    /// </summary>
    private int ComboBuffCount = 0;

    /// <summary>
    /// Fixed two-second window; derived classes cannot change it.
    /// </summary>
    private const float ComboTime = 2f; //连击的检测时长

    protected TrapComboBase()
    {
    }

    /// <summary>
    /// 连击判定
    /// </summary>
    public abstract void ComboJudgment(TrapBase trap, ref int BuffCount, ref int EnemyBuffTotal,ref int differenceBuff);

    public float GetComboTime()
    {
        return ComboTime;
    }
    
    /// <summary>
    /// 总连击数
    /// </summary>
    public virtual int ComboNumber()
    {
        return ComboBuffCount;
    }

    /// <summary>
    /// 获取全部连击
    /// </summary>
    /// <returns></returns>
    public static int GetComboBuffSum()
    {
        return AllComboNumber;
    }

    /// <summary>
    /// 将传入值累加到全部连击数
    /// </summary>
    /// <param name="buffCombo"></param>
    public static void AddComboBuffSum(int buffCombo)
    {
        AllComboNumber += buffCombo;
    }

}
