/*
 * Middle stage of the jump, armed by the JumpUp flag that PreJump sets. It raises the enemy 15
 * units over duration, squaring the time fraction so the rise speeds up. Then it snaps to the top,
 * sets JumpDown for the next stage and returns SUCCESS. Unarmed it returns FAILURE.
 */
using UnityEngine;

namespace Enemy.TreeMan.Behaviors
{
    public class JumpUp : BT.Node
    {
        float duration = 0.6f;
        float Timer;

        Vector3 JumpPos = Vector3.zero;
        Vector3 TargetPos = Vector3.zero;
        bool IsJump;
        protected override void Initialize()
        {
            if (behaviorTree.blackboard["JumpUp"] != null)
            {
                behaviorTree.blackboard.Remove("JumpUp");
                Timer = 0;
                IsJump = true;
                JumpPos = behaviorTree.transform.position;
                TargetPos = JumpPos + Vector3.up * 15;
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").SwitchTo("Jump_1", "Jump1Speed", duration, true);
            }

        }

        protected override BT.Node.Status Execute()
        {
            if (!IsJump)
            {
                return BT.Node.Status.FAILURE;
            }
            Timer += Time.deltaTime;
            // E.g. at Timer 0.3 the fraction is 0.5, so the enemy is a quarter of the way up, 3.75
            // units.
            float time = Timer / duration;

            if (time > 1)
            {
                behaviorTree.blackboard["JumpDown"] = true;
                //大于目标点，直接设为目标点
                behaviorTree.transform.position = TargetPos;
                IsJump = false;
                Timer = 0;
                return BT.Node.Status.SUCCESS;
            }
            behaviorTree.transform.position = Vector3.Lerp(JumpPos, TargetPos, time * time);//上升时加速
            return BT.Node.Status.RUNNING;
        }
    }
}
