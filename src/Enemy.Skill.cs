/*
 * Base for enemy skills driven by Update each frame: after a cooldown, an interval, the subclass
 * Condition and a probability roll, the skill runs its stages. Each stage holds clips played in
 * order; a clip lasts Time seconds, gets its Func called with normalized progress each frame,
 * fires its skillEvent once, and on finishing moves to the next clip or to NextStageIndex, with -1
 * ending the run. Subclasses fill skillStages before Init, which indexes them by StageIndex.
 * GetSkillByID creates instances from the class names in EnemySkillInfoTable.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敌人技能基类
/// </summary>
public abstract class EnemySkillBase
{
#region 外部接口

public EnemySkillInfo SkillInfo { get; private set; }
public bool isWorking { get; private set; }//只表示技能工作中，不表示技能效果持续中
protected SkillStage[] skillStages;   //技能阶段

private float deltaTime;    //经过的时间
private float Timer_Cool;   //cd时间计时器
/// <summary>
/// Counted only on uninterrupted ends and compared against SkillInfo.Limit.
/// </summary>
protected int Times;        //使用技能次数
private float Timer_IntervalTime;   //技能判定时间

// 切换技能阶段
protected Dictionary<int, SkillStage> Stage = new Dictionary<int, SkillStage>();
protected int CurrentIndex = 1;//当前阶段
protected int CurrentClip = 0;//当前第几个clip
private float Timer;
/// <summary>
/// Timer value at the end of the previous frame; it is the lower bound of the window in which a
/// skillEvent can fire.
/// </summary>
private float lastTimer = 0;
private bool isCallback = false;

protected EnemySkillController skillController;
protected EnemyController human;
protected Animator animator;

/// <summary>
/// 实例化接口
/// </summary>
/// <param name="ID">技能ID</param>
/// <returns></returns>
private static Dictionary<int, System.Type> Dic_Skill;
/// <summary>
/// Builds the ID-to-type map on the first call only, resolving each ClassName in Assembly-CSharp. A
/// duplicate ID in the table throws on Add, and an ID missing from the map throws on lookup.
/// </summary>
public static EnemySkillBase GetSkillByID(int ID)
{
	if (Dic_Skill == null)
	{
		Dic_Skill = new Dictionary<int, System.Type>();
		//加载资表时偷偷干的，只取一次
		var list = TSingleton<CfgManager>.Instance.GetTable<EnemySkillInfoTable>();
		foreach (var item in list)
		{
			System.Type type = System.Type.GetType(item.ClassName + ",Assembly-CSharp");
			Dic_Skill.Add(item.ID, type);
		}
	}
	return System.Activator.CreateInstance(Dic_Skill[ID]) as EnemySkillBase;
}

public void Init(int ID, EnemyController human, Animator animator, EnemySkillController skillController)
{
	// skillStages must already be set, because the Stage map is filled from it here. A repeated
	// StageIndex throws.
	SkillInfo = TSingleton<CfgManager>.Instance.GetTable<EnemySkillInfoTable>().GetRecord(ID);
	this.human = human;
	this.animator = animator;
	this.skillController = skillController;

	if (skillStages != null)
	{
		foreach (var item in skillStages)
		{
			Stage.Add(item.StageIndex, item);
		}
	}
	// Starting at CoolTime means the cooldown check passes on the first Update with any positive
	// deltaTime.
	Timer_Cool = SkillInfo.CoolTime;
}

public virtual void Start()
{

}

public void Update(float deltaTime)
{
	this.deltaTime = deltaTime;
	// A Limit of -1 means unlimited uses; with Limit 2 and Times 2, the skill does nothing.
	if (SkillInfo.Limit != -1 && Times >= SkillInfo.Limit)
	{
		return;
	}
	if (isWorking)
	{//技能进行中
		Work();
	}
	else
	{
		Timer_Cool += deltaTime;
		if (Timer_Cool > SkillInfo.CoolTime)
		{//CD完成
			Timer_IntervalTime += deltaTime;
			if (Timer_IntervalTime > SkillInfo.IntervalTime)
			{//判定完成
			 //判定发动技能的条件
				if (Condition())
				{
					//判定概率
					if (Random.value < SkillInfo.Probability)
					{
						isWorking = true;
						OnStartWork();
						// OnStartWork may already have called EndWork, and in that case Work is
						// skipped.
						if (isWorking)
						{
							Work();
						}
					}
					else
					{
						// Only a failed roll resets the interval. A failed Condition leaves the
						// timer past IntervalTime, so the condition is checked again on every
						// frame.
						Timer_IntervalTime = 0;
					}
				}
			}
		}
	}
}

public virtual void OnStartWork()
{
	if (skillStages == null || !Stage.ContainsKey(1) || Stage[1] == null)
	{
		EndWork();
		return;
	}
	CurrentIndex = 1;
	CurrentClip = 0;
	Timer = 0;
	lastTimer = 0;
	isCallback = false;
	SkillClip firstClip = null;

	// Picks the first non-null clip of stage 1. If all of its clips are null, the run ends at
	// once.
	for (int i = 0; i < Stage[CurrentIndex].Clip.Length; i++)
	{
		firstClip = Stage[CurrentIndex].Clip[CurrentClip];
		if (firstClip != null)
		{
			break;
		}
		CurrentClip++;
	}
	if (firstClip == null)
	{
		EndWork();
		return;
	}
	string animationName = firstClip.AnimationName;
	if (animationName != null)
	{
		PlayAnimation(animationName, firstClip.Time);
	}
}
/// <summary>
/// An interrupted end keeps the cooldown timer and the use count, so the skill can restart as soon
/// as the interval passes again.
/// </summary>
public virtual void EndWork(bool isInterrupt = false)
{
	isWorking = false;
	Timer_IntervalTime = 0;
	if (isInterrupt == false)
	{//非中断时重置冷却并计入使用次数
		Timer_Cool = 0;
		Times++;
	}
}
/// <summary>
/// 技能过程持续中
/// </summary>
public virtual void End()
{

}

#endregion

#region 内部实现

/// <summary>
/// 释放技能
/// </summary>
private void Work()
{
	SkillStage skillStage = Stage[CurrentIndex];
	var SkilllTime = skillStage.Clip[CurrentClip].Time;
	//已经过去的时间
	Timer += deltaTime;
	//已经过去的时间的百分比
	float t = 1.1f;
	float lastTimer_t = 0;
	// A clip with Time 0 gets t = 1.1 and finishes within one frame. With Time 2 and Timer 1.5, t
	// is 0.75.
	if (SkilllTime != 0)
	{
		t = Timer / SkilllTime;
		lastTimer_t = lastTimer / SkilllTime;
	}
	#region 触发技能自定义事件
	if (isCallback == false && skillStage.Clip[CurrentClip].skillEvent != null)
	{
		float skillEventTime = skillStage.Clip[CurrentClip].skillEvent.Time;
		// The event fires once, in the frame whose window [lastTimer_t, t) contains its Time. For
		// example, with Time 0.5, lastTimer_t 0.4 and t 0.6, it fires.
		if (skillEventTime >= lastTimer_t && skillEventTime < t)
		{
			isCallback = true;
			skillStage.Clip[CurrentClip].skillEvent.Callback();
		}
	}
	#endregion
	//currentClip这个阶段已完成
	if (t > 1 && skillStage.Clip[CurrentClip].Time != -1)//OnUpdate和Work之间的边界点问题
	{

		skillStage.Clip[CurrentClip].Func?.Invoke(t);
		// Caps the skip over null clips at five advances.
		int breaktime = 4;
		//这个阶段的状态完成后，要么进入下个Clip，要么切换Stage
		do
		{
			//切换clip
			CurrentClip++;
			//切换stage
			if (CurrentClip >= Stage[CurrentIndex].Clip.Length)
			{
				CurrentIndex = Stage[CurrentIndex].NextStageIndex;
				CurrentClip = 0;
				if (CurrentIndex == -1)
				{//技能全部释放完
					EndWork();
					return;
				}
			}
			breaktime--;
			//可能有某个段位是空的
		} while (Stage[CurrentIndex].Clip[CurrentClip] == null && breaktime >= 0);

		string animationName = Stage[CurrentIndex].Clip[CurrentClip].AnimationName;
		if (animationName != null)
		{
			//在cliip中判断是否使用AnimationTime
			if (Stage[CurrentIndex].Clip[CurrentClip].IsSetAnimationTime == true)
			{
				PlayAnimation(animationName, Stage[CurrentIndex].Clip[CurrentClip].AnimationTime);
			}
			else
			{
				PlayAnimation(animationName, Stage[CurrentIndex].Clip[CurrentClip].Time);
			}
		}
		// Resets the timers so the new clip's progress and event window start from zero.
		Timer = 0;
		lastTimer = 0;
		isCallback = false;
	}
	else
	{//这个阶段的状态还没完成
		skillStage.Clip[CurrentClip].Func?.Invoke(t);
		lastTimer = Timer;//先is后update会有问题

	}
}

/// <summary>
/// -1 plays at normal speed through the "{name}Speed" float parameter. Any other Time scales the
/// speed so that 80% of the clip spans Time seconds: a 2 s clip with Time 0.8 gets speed 1.6 / 0.8
/// = 2. A name with no matching clip gets length 0 and so speed 0.
/// </summary>
protected void PlayAnimation(string animationName, float Time = -1)
{
	if (animator == null)
	{
		return;
	}
	if (Time == -1)
	{//-1表示用原本的，相当于直接跳到下个状态
		animator.SetFloat($"{animationName}Speed", 1);
		// This checks the state that is playing now, not the target state. A looping current state
		// uses a fixed-time crossfade.
		if (getCurrentClipIsLoop())
		{
			animator.CrossFadeInFixedTime(animationName, 0.1f);
		}
		else
		{
			animator.CrossFade(animationName, 0.1f);
		}
	}
	else
	{
		float time = 1;
		time = getAnimationClipLength(animationName) * 0.8f;
		animator.SetFloat($"{animationName}Speed", time / Time);
		animator.CrossFade(animationName, 0.2f, -1, 0, 0.8f);
	}
}

/// <summary>
/// 获取动画的秒数
/// </summary>
/// <param name="name"></param>
/// <returns></returns>
private float getAnimationClipLength(string name)
{
	if (animator == null)
	{
		return 0;
	}
	RuntimeAnimatorController ac = animator.runtimeAnimatorController;
	if (ac == null)
	{
		return 0;
	}
	// Returns the length of the first clip with that exact name, or 0 if none matches.
	foreach (var item in ac.animationClips)
	{
		if (item.name == name)
		{
			return item.length;
		}
	}
	return 0;
}
/// <summary>
/// 判断当前播放的动画是否循环
/// </summary>
/// <returns></returns>
private bool getCurrentClipIsLoop()
{
	// Looks only at layer 0.
	AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
	RuntimeAnimatorController ac = animator.runtimeAnimatorController;
	if (ac == null)
	{
		return false;
	}
	foreach (var item in ac.animationClips)
	{
		if (state.IsName(item.name))
		{
			return item.isLooping;
		}
	}
	return false;
}

/// <summary>
/// 目标技能条件
/// </summary>
/// <returns></returns>
protected abstract bool Condition();//为什么要加保护，我一眼丁真：防止被外部调用

#endregion
}
