using System;
/// <summary>
/// 技能片段
/// 含三段：前摇、发动、后摇
/// </summary>
public class SkillClip
{
    /// <summary>
    /// 动画执行回调函数
    /// </summary>
    public Action<float> Func
    {
        // Null when the duration-only constructor is used, so callers must handle a missing
        // callback.
        get;private set;
    }
    /// <summary>
    /// 动画执行时长
    /// </summary>
    public float Time
    {
        get;private set;
    }
    /// <summary>
    /// 动画名字（接受null
    /// </summary>
    public string AnimationName
    {
        get;private set;
    }
    /// <summary>
    /// 特效（接受null
    /// </summary>
    public SkillEvent skillEvent
    {
        get;private set;
    }
    /// <summary>
    /// 指示AnimationTime是否生效
    /// </summary>
    public bool IsSetAnimationTime
    {
        get;private set;
    }
    /// <summary>
    /// 播放动画需要的时间，不在意此项的内容可以输入Time
    /// IsSetAnimationTimes为false时，该项无效
    /// </summary>
    public float AnimationTime
    {
        // Stays 0 unless the constructor that takes AnimationTime was used.
        get;private set;
    }

    /// <summary>
    /// 无AnimationTime时，默认使用Time
    /// </summary>
    /// <param name="Func"></param>
    /// <param name="Time"></param>
    /// <param name="AnimationName"></param>
    /// <param name="skillEvent"></param>
    public SkillClip(Action<float> Func,float Time,string AnimationName = null,SkillEvent skillEvent = null)
    {
        this.Func = Func;
        this.Time = Time;
        this.AnimationName = AnimationName;
        this.skillEvent = skillEvent;
    }
    /// <summary>
    /// 显式传入AnimationTime
    /// </summary>
    /// <param name="Func"></param>
    /// <param name="Time"></param>
    /// <param name="AnimationName"></param>
    /// <param name="AnimationTime"></param>
    /// <param name="skillEvent"></param>
    public SkillClip(Action<float> Func, float Time, string AnimationName, float AnimationTime, SkillEvent skillEvent)
    {
        // The only constructor that sets IsSetAnimationTime.
        this.Func = Func;
        this.Time = Time;
        this.AnimationName = AnimationName;
        this.skillEvent = skillEvent;
        this.IsSetAnimationTime = true;
        this.AnimationTime = AnimationTime;
    }

    /// <summary>
    /// A clip without a callback: it waits duration, optionally playing an animation and an effect.
    /// </summary>
    public SkillClip(float duration, string animationName = null, SkillEvent skillEvent = null) : this(null, duration, animationName, skillEvent)
    {
    }

    /// <summary>
    /// Makes construction without arguments impossible outside the class.
    /// </summary>
    private SkillClip() { }
}
