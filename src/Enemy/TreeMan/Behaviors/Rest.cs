/*
 * Leaf that turns the enemy toward the Stage's forward direction and always returns SUCCESS. It
 * uses the elapsed rest time from RestTimer, over a one-second span, as the Slerp fraction.
 */
using UnityEngine;

namespace Enemy.TreeMan.Behaviors
{
    public class Rest : BT.Node
    {
        float rotateDuration = 1;
        protected override BT.Node.Status Execute()
        {
            float restTime = behaviorTree.blackboard.Get<float>("RestTimer");
            Vector3 rotate = behaviorTree.blackboard.Get<UnityEngine.GameObject>("Stage").transform.forward;
            behaviorTree.transform.forward = Vector3.Slerp(behaviorTree.transform.forward, rotate, restTime / rotateDuration);
            return BT.Node.Status.SUCCESS;
        }
    }
}
