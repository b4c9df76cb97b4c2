/*
 * Keeps the buffs on one enemy and runs their lifecycle. AddBuff links a buff back to this
 * controller and calls OnGetBuff. Clear calls OnClearBuff on each buff and empties the list.
 * GetBuff and ApplyBuff return the first buff of a given type, and ApplyBuff also uses up
 * disposable ones.
 */
using System.Collections.Generic;

public class BuffController
{
    public EnemyController enemyController { get; private set; }
    private List<IBuff> m_Buffs = new List<IBuff>();

    public void Init(EnemyController controller)
    {
        this.enemyController = controller;
    }

    // 清除Buff, 恢复初始
    public void Clear()
    {
        foreach(var buff in m_Buffs)
        {
            buff.OnClearBuff();
        }
        m_Buffs.Clear();
    }

    // 挂载Buff
    public bool AddBuff<T>(T buff) where T : IBuff
    {
        bool exist = false;
        foreach(var b in m_Buffs)
        {
            if(b is T)
            {
                exist = true;
                break;
            }
        }
        // The check is by type T, not by instance. A unique buff is refused if any buff assignable
        // to T is already held, while non-unique buffs stack.
        if(buff.IsUnique && exist)
        {
            return false;
        }

        m_Buffs.Add(buff);
        buff.buffController = this;
        buff.OnGetBuff();
        return true;
    }

    public T GetBuff<T>() where T : IBuff
    {
        foreach(var b in m_Buffs)
        {
            if(b is T)
            {
                return (T)b;
            }
        }
        return default(T);
    }

    public T ApplyBuff<T>() where T : IBuff
    {
        for(int i = 0; i < m_Buffs.Count; i++)
        {
            var b = m_Buffs[i];
            if(b is T)
            {
                // A disposable buff is cleared and removed on the lookup that returns it, so one
                // ApplyBuff call uses it up. The loop returns at once, so removing during the loop
                // skips nothing.
                if(b.IsDisposable)
                {
                    b.OnClearBuff();
                    m_Buffs.Remove(b);
                }
                return (T)b;
            }
        }
        return default(T);
    }
}
