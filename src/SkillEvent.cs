using System;
using UnityEngine;
/// <summary>
/// 定义每个SkillClip中的特效接口
/// </summary>
public class SkillEvent
{
    /// <summary>
    /// 回调函数
    /// 可接受null值
    /// </summary>
    public Action Callback;
    private float m_Time;

    /// <summary>
    /// 特效播放时间与技能段比例
    /// 更改Time将影响特效播放速度
    /// </summary>
    public float Time
    {
        get => m_Time;
        // Stored within [0,1]: 1.5 becomes 1 and -0.2 becomes 0.
        set=> m_Time=Mathf.Clamp01(value);    
    }

    public SkillEvent(float Time, Action Callback)
    {
        // Assigned through the property, so the constructor value is clamped too.
        this.Time = Time;
        this.Callback = Callback;
    }
    private SkillEvent() { }
}
