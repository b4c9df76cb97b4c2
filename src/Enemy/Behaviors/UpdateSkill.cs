/*
 * Advances the stored skill controller by the frame time and succeeds when its Tick returns true.
 */
using BT;

using UnityEngine;

namespace Enemy.Behaviors
{
    public class UpdateSkill : Node
    {
        protected override Status Execute()
        {
            return behaviorTree.blackboard.Get<EnemySkillController>("skillController").Tick(Time.deltaTime) ? Status.SUCCESS : Status.FAILURE;
        }
    }
}
