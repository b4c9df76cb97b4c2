/*
 * Base class for pooled visual effects. Play loads the EffectInfo record for ID and arms the
 * effect. Update keeps a following effect at the parent's position plus offset rotated by the
 * parent, and ends the effect once the table duration or a custom one has passed. Stop and FadeOut
 * both invoke and clear OnCompleted, drop the parent and return the object to
 * EffectManager.Recycle. isEnable makes each of these run once per play, and subclasses call the
 * base when overriding.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 特效的基类(挂载在特效根节点上)
/// </summary>
public class EffectBase : MonoBehaviour
{
    /// <summary>
    /// 特效ID(不需要Init方法)
    /// </summary>
    [HideInInspector]public int ID;
    /// <summary>
    /// 特效根节点的父节点(只有当 IsFollow 为 True 时才有效)
    /// </summary>
    [HideInInspector]public Transform parent;
    /// <summary>
    /// 相对位置(只有当 IsFollow 为 True 时才有效)
    /// </summary>
    [HideInInspector]public Vector3 offset;
    /// <summary>
    /// 特效的完成事件(可以放置任意无参委托)
    /// </summary>
    public UnityEvent OnCompleted { get; } = new UnityEvent();
    /// <summary>
    /// 特效基础配置(自动从表格里读取其他类型特效的独立配置数据，扩展时参考ParticleEffect脚本)
    /// </summary>
    protected EffectInfo info;

    protected bool isEnable;

    private float Timer;
    /// <summary>
    /// 设置特效持续时间(在Play方法后使用才能被覆盖生效，如果表格里的 Durition 为 -1f , 可以通过此方法使特效持续一段时间自动回收)
    /// Play 方法里默认持续时间为-1
    /// </summary>
    public void SetDuration(float timer)
    {
        // Applies only when the table duration is -1, so a table duration always wins, and
        // non-positive timers are ignored. It must follow Play, because Play resets m_duration to
        // -1.
        if (timer <= 0 || info.Duration != -1f)
            return;
        Timer = 0;
        m_duration = timer;
    }

    public virtual void Play()
    {
        if (isEnable)
            return;
        info = TSingleton<CfgManager>.Instance.GetTable<EffectInfoTable>().GetRecord(ID);
        isEnable = true;
        Timer = 0;
        m_duration = -1;
    }

    public virtual void Stop()
    {
        if (!isEnable)
            return;
        OnCompleted?.Invoke();
        // Removing listeners keeps a recycled instance from notifying whoever used it before.
        OnCompleted.RemoveAllListeners();
        isEnable = false;
        parent = null;
        TSceneSingleton<EffectManager>.Instance.Recycle(this);

    }

    public virtual void FadeOut()
    {
        if (!isEnable)
            return;
        OnCompleted?.Invoke();
        OnCompleted.RemoveAllListeners();
        isEnable = false;
        parent = null;
        TSceneSingleton<EffectManager>.Instance.Recycle(this);
    }

    private float m_duration = -1;

    private void Update()
    {
        if (!isEnable)
            return;
        if (info.IsFollow)
        {
            // A following effect whose parent has become null stops itself.
            if (parent != null)
                transform.position = parent.position + parent.TransformDirection(offset);
            else
                Stop();
        }
        // For example, a table Duration of 2 stops the effect once more than 2 s of frame time has
        // passed since Play.
        if(info.Duration != -1f)
        {
            Timer += Time.deltaTime;
            if (Timer > info.Duration)
            {
                Stop();
                return;
            }
        }
        else
        {
            if (m_duration != -1)
            {
                Timer += Time.deltaTime;
                if (Timer > m_duration)
                {
                    Stop();
                }
            }
        }
    }
}
