/*
 * Runs the tree-man boss. OnInit loads the boss settings for the current level, sets the first
 * health phase and keeps the behavior tree off. OnLevelStartTimeline plays the intro timeline and
 * parks the boss on the stage at rest. OnDisplayTimeline plays it again, then activates the tree
 * and moves the boss to its born tile. GetDamage passes hurt and death flags to the tree through
 * the blackboard, and lock, grab and shoot effects have no effect on this boss.
 */
using System;
using BT;
using EasyTweener;
using Enemy.Behaviors;
using Enemy.TreeMan.Behaviors;
using UnityEngine;
using UnityEngine.Playables;

public class TreeManController : EnemyController
{
    /// <summary>
    /// Record of BossCommonConfigTable for level index + 1; Health holds one value per phase and
    /// BornPoint a tile coordinate.
    /// </summary>
    private BossCommonConfig m_BossConfig;
    /// <summary>
    /// Scene object named "Stage", where the boss waits between the two timelines; it may be null
    /// if no such object exists.
    /// </summary>
    private GameObject stage;

    protected override void OnAwake()
    {
        stage = GameObject.Find(@"Stage");
    }

    protected override void OnInit()
    {
        // Config records are keyed from 1, so level index 0 reads record 1.
        m_BossConfig = TSingleton<CfgManager>.Instance.GetTable<BossCommonConfigTable>().GetRecord(TMonoSingleton<LevelManager>
            .Instance.CurrentLevelIndex + 1);
        if (m_BossConfig == null)
            Debug.LogError(@"关卡" + (TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 1) + "无Boss配置!");
        else
        {
            behaviorTree.blackboard["BossConfig"] = m_BossConfig;
        }

        // Starts at the first phase's health.
        CurrHP = m_BossConfig.Health[0];
        skillController.SetMask(new[] {11, 12}, true);
        // The tree stays off until OnStartMove runs after the display timeline.
        behaviorTree.Active = false;
    }

    protected override void InitBlackboard()
    {
        base.InitBlackboard();
        // Counts phases lost; GetDamage compares it with the number of phases minus one.
        behaviorTree.blackboard.Set("DeadTimes", 0);
        if (stage != null)
        {
            behaviorTree.blackboard["Stage"] = stage;
        }
    }

    protected override Node CreateBehaviorTree()
    {
        // The special and hurt branches run first on each tick; only if both let the Sequence
        // continue does the Selector pick skill, displacement or walking.
        return new Sequence(
            CreateSpecialTree(),
            CreateHurtTree(),
            new Selector(
                CreateSkillTree(),
                CreateControlledDisplacementTree(),
                CreateFixedDisplacementTree(),
                CreateWalkingTree()
            )
        );
    }

    protected override Node CreateHurtTree()
    {
        return new Sequence(
            new Inverter(new Drown()),
            new AlwaysSuccess(new Hurt()),
            new Inverter(
                new IsHPEmpty(new Sequence(
                    new Enemy.TreeMan.Behaviors.Dead(), new InterruptSkill(), new
                        AlwaysSuccess(new ResetMaterialContainer())
                ))
            )
        );
    }

    private Node CreateSpecialTree()
    {
        // The Inverter flips the result, so when a jump, rest or random jump succeeds, this branch
        // fails and the parent Sequence stops before the hurt and movement branches.
        return new Inverter(
            new Selector(
                new Selector(
                    new PreJump(),
                    new JumpUp(),
                    new JumpDown()
                ),
                new Sequence(
                    new IsRest(new AlwaysSuccess(new RestTimer())),
                    new Rest()
                ),
                new JumpToRandomPoint()
            )
        );
    }

    protected override Node CreatePathfindingWalkingTree()
    {
        return new Selector(
            new IsReachedGoal(
                new Enemy.TreeMan.Behaviors.EnterGoal()
            ),
            new Sequence(
                new AlwaysSuccess(new IsReachedPosition(
                    new FindNext()
                )),
                new Walk()
            )
        );
    }

    #region 时间轴动画

    public override void OnLevelStartTimeline()
    {
        var animator = TMonoSingleton<CameraController>.Instance.MainCamera.GetComponent<Animator>();
        if (animator == null)
        {
            animator = TMonoSingleton<CameraController>.Instance.MainCamera.gameObject.AddComponent<Animator>();
        }

        Action<PlayableDirector> playEvent = p =>
        {
            TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, true);
        };
        Action<PlayableDirector> stopEvent = p =>
        {
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(UIEvent.Resume);
            TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, false);
            TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.LevelCamera_Reset);
            OnLevelStartShowEnd();
        };
        TMonoSingleton<LevelManager>.Instance.Pause();
        // Marks the boss as resting on the blackboard while the level is paused for the show.
        behaviorTree.blackboard["Rest"] = true;
        // A new Animator is added to the boss for this timeline; OnDisplayTimeline later passes
        // whatever Animator GetComponent finds on this object, such as this one.
        TMonoSingleton<TimelineManager>.Instance.Play(@"Timeline_TreemanShow", playEvent, stopEvent,
            this.animator.animator, gameObject.AddComponent<Animator>(), animator);
    }

    public override void OnDisplayTimeline()
    {
        var animator = TMonoSingleton<CameraController>.Instance.MainCamera.GetComponent<Animator>();
        if (animator == null)
        {
            animator = TMonoSingleton<CameraController>.Instance.MainCamera.gameObject.AddComponent<Animator>();
        }

        Action<PlayableDirector> playEvent = (p) =>
        {
            TMonoSingleton<LevelManager>.Instance.Pause();
            TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, true);
        };
        // After the second timeline the UI resumes, the camera is freed and reset, and the boss
        // starts acting.
        Action<PlayableDirector> stopEvent = (p) =>
        {
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(UIEvent.Resume);
            TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, false);
            TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.LevelCamera_Reset);
            OnStartMove();
        };
        TMonoSingleton<TimelineManager>.Instance.Play(@"Timeline_TreemanShow", playEvent, stopEvent,
            this.animator.animator, gameObject.GetComponent<Animator>(), animator);
    }

    private void OnStartMove()
    {
        behaviorTree.Active = true;
        behaviorTree.blackboard.Remove("Rest");
        // The boss is placed at the CraftPos of the tile named by the config's BornPoint.
        var bornPoint = m_BossConfig.BornPoint;
        transform.position =
            GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[bornPoint.x, bornPoint.y].CraftPos;
    }

    private void OnLevelStartShowEnd()
    {
        transform.position = stage.transform.position;
        transform.rotation = stage.transform.rotation;
        behaviorTree.blackboard["Rest"] = true;
        behaviorTree.blackboard["RestTime"] = -1f;
        animator.SwitchTo(@"Idle");
    }

    #endregion

    public override bool GetDamage(float damage, TrapBase trap)
    {
        // In trap test mode the raw damage is recorded before any check, including hits on a dead
        // boss or hits a buff later reduces to zero.
        if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
        {
            TSceneSingleton<TrapTestManager>.Instance.TraptestDatabase.CountDamage(trap, damage);
        }

        if (CurrHP <= 0)
        {
            return false;
        }

        // An active damage buff may change the amount; a result of 0 or less is ignored.
        IDamageBuff damageBuff = buffController.ApplyBuff<IDamageBuff>();
        if (damageBuff != null)
        {
            damage = damageBuff.OnDamage(damage);
        }

        if (damage <= 0f)
        {
            return false;
        }

        CurrHP -= damage;
        if (trap != null)
            ComboCalc.IncreaseBuffCount(trap);
        // Death counts only in the last phase: e.g. Health [500, 800] has 2 phases, so only when
        // DeadTimes is 1; in earlier phases reaching 0 only sets isHurt.
        if (CurrHP <= 0 && behaviorTree.blackboard.Get<int>("DeadTimes") == m_BossConfig.Health.Length - 1)
        {
            behaviorTree.blackboard["isDead"] = true;
            return true;
        }

        behaviorTree.blackboard["isHurt"] = true;
        return false;
    }

    /// <summary>
    /// The boss cannot be locked or grabbed: these overrides return false, and Shoot below does
    /// nothing.
    /// </summary>
    public override bool Locked(float duration)
    {
        return false;
    }

    public override bool Grabbed(Transform grappleTransform)
    {
        return false;
    }

    public override void Shoot(TrapBase trap, Vector3 dir, float offset, float damage, float distance, float velocity)
    {
    }
}
