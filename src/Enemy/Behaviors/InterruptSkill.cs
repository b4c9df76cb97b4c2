/*
 * Interrupts the enemy's current skill through its skill controller and always succeeds.
 */
using BT;

namespace Enemy.Behaviors
{
    public class InterruptSkill : Node
    {
        protected override Status Execute()
        {
            behaviorTree.blackboard.Get<EnemySkillController>("skillController").Interrupt();
            return Status.SUCCESS;
        }
    }
}
