/*
 * Runs a knockback for an enemy behavior tree. A one-time pushed velocity from the blackboard
 * becomes the current velocity and is slowed each frame by friction on the horizontal plane until
 * its direction flips. While the push lasts, a wall within range along the velocity stuns and
 * flattens the enemy against it. One effect is kept playing, and listed in EffectList, while
 * isOnGround is present; it is stopped and removed when the push ends or that key goes away.
 */
using System.Collections.Generic;

using UnityEngine;
using BT;

namespace Enemy.Behaviors
{
    public class Pushed : Node
    {
        private EffectBase effect;

        protected override void Initialize()
        {
            // 击退速度不为空则应用到速度上
            var _pushedVelocity = behaviorTree.blackboard.Get("pushedVelocity");
            // The pushed velocity is consumed once, so a later Initialize without a new push keeps
            // the existing controlType and velocity.
            if (_pushedVelocity != null)
            {
                behaviorTree.blackboard["controlType"] = "Pushed";
                behaviorTree.blackboard["velocity"] = _pushedVelocity;
                behaviorTree.blackboard.Remove("pushedVelocity");
            }
        }

        protected override Status Execute()
        {
            // 控制被击飞状态退出
            if (behaviorTree.blackboard.Get<string>("controlType") != "Pushed")
            {
                if (effect != null)
                {
                    effect.Stop();
                    behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Remove(effect);
                    effect = null;
                }
                return Status.FAILURE;
            }

            // 获取速度
            var velocity = behaviorTree.blackboard.Get<Vector3>("velocity");

            // 保存上一帧速度
            var lastVelocity = velocity;

            // 获取加速度
            var direction = GetDirectionXZ(velocity);
            // Only the x and z parts of the acceleration are applied; its gravity y part is
            // ignored here.
            var acceleration = GetAcceleration(direction);

            // 应用加速度
            velocity.x += acceleration.x * Time.deltaTime;
            velocity.z += acceleration.z * Time.deltaTime;

            // 如果这一帧的速度和上一帧的速度方向相反，表明速度已经改变了方向
            // 改速度方向后不继续投抛
            if (Vector3.Dot(lastVelocity, velocity) <= 0)
            {
                // With friction -10, a 0.1 s frame and x speed 0.5, the speed becomes -0.5 and the
                // dot product is -0.25, so the velocity is zeroed and the push ends.
                velocity = Vector3.zero;
                behaviorTree.blackboard.Remove("controlType");
                if (effect != null)
                {
                    effect.Stop();
                    behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Remove(effect);
                    effect = null;
                }
            }

            behaviorTree.blackboard["velocity"] = velocity;

            var distance = distanceFromWall(velocity);
            // A hit at exactly distance 0 and a miss (-1) both skip the stun.
            if (distance > 0)
            {
                StunOnWall(velocity, distance);
            }

            if (behaviorTree.blackboard.Get("isOnGround") != null)
            {
                if (effect == null)
                {
                    var t = behaviorTree.transform;
                    TSceneSingleton<EffectManager>.Instance.Play(1009, t.position, t, eff => {
                        effect = eff;
                        behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Add(effect);
                    });
                }
            }
            else
            {
                if (effect != null)
                {
                    effect.Stop();
                    behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Remove(effect);
                    effect = null;
                }
            }

            return Status.SUCCESS;
        }

        private float distanceFromWall(Vector3 dir)
        {
            var enemyController = behaviorTree.blackboard.Get<EnemyController>("enemyControler");
            var extent = behaviorTree.blackboard.Get<Collider>("collider").bounds.extents.x;

            // Shifting 1 by the layer index builds a mask for the Wall layer alone.
            var layer = 1 << LayerMask.NameToLayer("Wall");

            // The ray starts at the controller's Center and reaches the collider's x half-width
            // plus 0.1, so only a wall about to be touched counts.
            if (Physics.Raycast(enemyController.Center, dir, out var hit, extent + .1f, layer))
            {
                return hit.distance;
            }

            return -1;
        }

        private void StunOnWall(Vector3 velocity, float distance)
        {
            var param = TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").WallStunParam;

            // Speeds below WallStunParam.x cause no stun; squared values are compared, so no
            // square root is needed.
            if (velocity.sqrMagnitude < Mathf.Pow(param.x, 2)) return;

            IStun stun = behaviorTree.transform.GetComponent<IStun>();
            if (stun == null) return;

            // Here x is the minimum speed, y the speed for the full stun and z the longest stun.
            // With x 2, y 6 and z 1, a speed of 4 gives a 0.5 s stun, and Mathf.Lerp's clamp caps
            // faster hits at z.
            var stunTime = Mathf.Lerp(0, param.z, (velocity.magnitude - param.x) / (param.y - param.x));
            stun.Stun(stunTime);

            IDeformedable deformedable = behaviorTree.transform.GetComponent<IDeformedable>();
            if (deformedable == null) return;

            // The enemy faces against its travel and is moved to 0.2 short of the hit point before
            // the squash starts.
            behaviorTree.transform.forward = -velocity;
            behaviorTree.transform.position += velocity.normalized * (distance - .2f);

            deformedable.Deform(new Vector3(1, 1, 0.2f), stunTime);
            // Clearing controlType makes the next Execute fail and stop the effect.
            behaviorTree.blackboard.Remove("controlType");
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
