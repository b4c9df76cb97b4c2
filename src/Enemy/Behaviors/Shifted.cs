/*
 * Turns a one-time shift offset from the blackboard into extra velocity that friction brings to
 * rest near that offset. That velocity is then slowed each frame until its direction flips. It
 * works on velocityExtra rather than velocity, and keeps isShifted set while the shift lasts.
 */
using BT;

using UnityEngine;

namespace Enemy.Behaviors
{
    public class Shifted : Node
    {
        protected override void Initialize()
        {
            // 瞬移偏移量不为空则应用到速度上
            var _shiftedOffset = behaviorTree.blackboard.Get("shiftedOffset");
            if (_shiftedOffset != null)
            {
                behaviorTree.blackboard["isShifted"] = true;
                var shifterOffset = (Vector3)_shiftedOffset;

                // 获取加速度
                var direction = GetDirectionXZ(shifterOffset);
                var acceleration = GetAcceleration(direction);

                // Each component uses v = sqrt(2·|a|·d), so deceleration a stops it after distance
                // d. For an x-only offset of 2 and friction of magnitude 4, v.x is sqrt(16) = 4.
                // The y part always points up and is based on gravity.
                var extraVelocity = new Vector3(
                    Mathf.Sign(shifterOffset.x) * Mathf.Sqrt(Mathf.Abs(-2 * acceleration.x * shifterOffset.x)),
                    Mathf.Sqrt(Mathf.Abs(-2 *
                        acceleration.y * shifterOffset.y)),
                    Mathf.Sign(shifterOffset.z) * Mathf.Sqrt(Mathf.Abs(-2 * acceleration.z * shifterOffset.z)));

                // 给予目标一个初始速度
                behaviorTree.blackboard["velocityExtra"] =
                    behaviorTree.blackboard.Get<Vector3>("velocityExtra") + extraVelocity;

                // The offset is consumed once, so velocity is added only for a new shift.
                behaviorTree.blackboard.Remove("shiftedOffset");
            }
        }

        protected override Status Execute()
        {
            if (behaviorTree.blackboard.Get("isShifted") == null) return Status.FAILURE;

            // 获取速度
            var velocity = behaviorTree.blackboard.Get<Vector3>("velocityExtra");

            // 保存上一帧速度
            var lastVelocity = velocity;

            // 获取加速度
            var direction = GetDirectionXZ(velocity);
            var acceleration = GetAcceleration(direction);

            // 应用加速度
            velocity.x += acceleration.x * Time.deltaTime;
            velocity.z += acceleration.z * Time.deltaTime;

            // 如果这一帧的速度和上一帧的速度方向相反，表明速度已经改变了方向
            // 改速度方向后不继续投抛
            if (Vector3.Dot(lastVelocity, velocity) <= 0)
            {
                velocity = Vector3.zero;
                behaviorTree.blackboard.Remove("isShifted");
            }

            // Only x and z change here; the y part added in Initialize is left in velocityExtra
            // untouched.
            behaviorTree.blackboard["velocityExtra"] = velocity;

            return Status.SUCCESS;
        }

        private Vector3 GetAcceleration(Vector3 direction)
        {
            var acceleration = direction * behaviorTree.blackboard.Get<float>("friction");

            acceleration.y = behaviorTree.blackboard.Get<float>("gravity");

            return acceleration;
        }

        private Vector3 GetDirectionXZ(Vector3 s)
        {
            var direction = s;
            direction.y = 0;
            return direction.normalized;
        }
    }
}
