/*
 * First stage of the jump, armed by the PreJump flag. It plays the PreJump animation and, over 1.3
 * seconds, turns the enemy toward JumpTargetPos on the horizontal plane. Then it sets JumpUp and
 * returns SUCCESS. Unarmed it returns FAILURE.
 */
using UnityEngine;

namespace Enemy.TreeMan.Behaviors
{
    public class PreJump : BT.Node
    {
        float duration = 1.3f;
        bool isEnable;
        float Timer;
        Vector3 targetDir;

        protected override void Initialize()
        {
            if (behaviorTree.blackboard["PreJump"] != null)
            {
                isEnable = true;
                Timer = 0;
                behaviorTree.blackboard.Remove("PreJump");
                targetDir = behaviorTree.blackboard.Get<Vector3>("JumpTargetPos") - behaviorTree.transform.position;
                // Zeroing y keeps the turn in the horizontal plane, so the enemy does not tilt
                // toward a higher or lower target.
                targetDir.y = 0;
                targetDir = targetDir.normalized;
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").SwitchTo("PreJump", "PreJumpSpeed", duration, true);
            }
        }

        protected override BT.Node.Status Execute()
        {
            if (!isEnable)
            {
                return BT.Node.Status.FAILURE;
            }
            Timer += Time.deltaTime;
            float time = Timer / duration;

            if (time > 1)
            {
                isEnable = false;
                behaviorTree.blackboard["JumpUp"] = true;
                return BT.Node.Status.SUCCESS;
            }

            // The Slerp starts from the current forward each tick with a growing fraction, so the
            // turn closes in quickly as the fraction nears 1.
            behaviorTree.transform.forward = Vector3.Slerp(behaviorTree.transform.forward, targetDir, time);
            return BT.Node.Status.RUNNING;
        }
    }
}
