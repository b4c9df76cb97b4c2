/*
 * Horse variant of the enemy that reorders the tree: skill first, then controlled and fixed
 * displacement, then walking, with no buff branch. A smoke trail starts while walking and ends in
 * every other mode.
 */
using BT;
using Enemy.Horse.Behaviors;
using UnityEngine;
public class HorseController : EnemyController
{
    Transform m_smokeEffectRoot;

    protected override void OnAwake()
    {
        // The SmokeRoot child is looked up once here and handed to the tree in InitBlackboard.
        m_smokeEffectRoot = transform.Find("SmokeRoot");
    }

    protected override void OnInit()
    {
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.FlyHouse,false,1f);

    }

    protected override void InitBlackboard()
    {
        // The base keys are set first, then the smoke root is added.
        base.InitBlackboard();

        behaviorTree.blackboard["SmokeEffectRoot"] = m_smokeEffectRoot;
    }

    protected override BT.Node CreateBehaviorTree()
    {
        return new Sequence(
            CreateHurtTree(),
            new Selector(
                new Sequence(
                    CreateSkillTree(),
                    new AlwaysSuccess(new EndSmokeTrail())
                ),
                new Sequence(
                    CreateControlledDisplacementTree(),
                    new AlwaysSuccess(new EndSmokeTrail())
                ),
                new Sequence(
                    CreateFixedDisplacementTree(),
                    new AlwaysSuccess(new EndSmokeTrail())
                ),

                new Sequence(
                    CreateWalkingTree(),
                    new AlwaysSuccess(new StartSmokeTrail())
                )
            )
        );
    }
}
