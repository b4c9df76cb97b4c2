/*
 * While ShootFlag is set, writes false to isOnGround and succeeds; otherwise it fails without
 * changing anything.
 */
using BT;

namespace Enemy.Behaviors
{
    public class Shooting : Node
    {
        protected override Status Execute()
        {
            var isShooting = behaviorTree.blackboard.Get<bool>("ShootFlag");
            if (isShooting)
            {
                behaviorTree.blackboard["isOnGround"] = false;

            }
            return isShooting ? Status.SUCCESS : Status.FAILURE;
        }
    }
}
