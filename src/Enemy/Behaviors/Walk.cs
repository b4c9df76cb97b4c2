/*
 * Turns the enemy toward the next path position, moves it by this frame's movement, and publishes
 * a velocity from its facing, move speed and factor.
 */
using BT;

using UnityEngine;

namespace Enemy.Behaviors
{
    public class Walk : Node
    {
        private float turnSpeed = 10f;

        protected override void Initialize()
        {
            // 速度系数为空则默认为1
            if (behaviorTree.blackboard.Get("velocityFactor") == null)
            {
                behaviorTree.blackboard["velocityFactor"] = 1f;
            }
        }

        protected override Status Execute()
        {
            // 朝向下一个位置转身
            var direction = Vector3.Normalize(behaviorTree.blackboard.Get<Vector3>("nextPosition") - behaviorTree.transform.position);
            direction.y = 0;
            behaviorTree.transform.forward = Vector3.Slerp(behaviorTree.transform.forward, direction, Time.deltaTime * turnSpeed);

            // 本帧位移
            var movement = behaviorTree.blackboard.Get<FrameMovement>("FrameMovement").GetMovement();
            // Movement almost opposite the facing (over 175°) is swapped for a sideways move of
            // the same length: Cross(forward, up) with forward (0,0,1) gives (-1,0,0), to the
            // left.
            if (Vector3.Angle(movement, behaviorTree.transform.forward) > 175f)
            {
                movement = Vector3.Cross(behaviorTree.transform.forward, Vector3.up) * movement.magnitude;
            }
            behaviorTree.transform.position += movement;

            var enemyInfo = behaviorTree.blackboard.Get<EnemyInfoTemp>("enemyInfo");
            var velocityFactor = behaviorTree.blackboard.Get<float>("velocityFactor");
            // This velocity is only stored; the position above was moved by the frame movement,
            // not by this value.
            behaviorTree.blackboard["velocity"] = behaviorTree.transform.forward * enemyInfo.MoveSpeed * velocityFactor;

            behaviorTree.blackboard.Get<EnemyAnimator>("animator").Play("Move", true);

            // In trap test mode, each walking frame is counted for this controller.
            if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
            {
                TSceneSingleton<TrapTestManager>.Instance.TraptestDatabase.CountControlTime(behaviorTree.blackboard.Get<EnemyController>("enemyControler"));
            }

            return Status.SUCCESS;
        }
    }
}
