/*
 * Drives a thrown state for an enemy. A one-time thrown velocity from the blackboard becomes its
 * velocity and sets controlType to Thrown. Each Execute keeps one effect playing, and listed in
 * EffectList, while the enemy is airborne. The state ends with FAILURE once controlType changes or
 * the enemy lands.
 */
using System.Collections.Generic;

using BT;

using UnityEngine;

namespace Enemy.Behaviors
{
    public class Thrown : Node
    {
        private EffectBase effect;

        protected override void Initialize()
        {
            // 投抛速度不为空则应用到速度上
            var _thrownVelocity = behaviorTree.blackboard.Get("thrownVelocity");
            // The velocity is consumed once, so re-entering without a new throw keeps the current
            // state.
            if (_thrownVelocity != null)
            {
                behaviorTree.blackboard["velocity"] = _thrownVelocity;
                behaviorTree.blackboard["controlType"] = "Thrown";
                behaviorTree.blackboard.Remove("thrownVelocity");
            }
        }

        protected override Status Execute()
        {
            // 控制被投抛状态退出
            if (behaviorTree.blackboard.Get<string>("controlType") != "Thrown")
            {
                if (effect != null)
                {
                    effect.Stop();
                    behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Remove(effect);
                    effect = null;
                }
                return Status.FAILURE;
            }

            // 落地判定
            if (behaviorTree.blackboard.Get("isOnGround") != null &&
                behaviorTree.blackboard.Get<Vector3>("velocity").y <= 0) // 避免第一次模拟垂直运动就被判定为落地
            {
                if (effect != null)
                {
                    effect.Stop();
                    behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Remove(effect);
                    effect = null;
                }
                
                // Landing clears controlType and zeroes velocity, so the next Execute also fails.
                behaviorTree.blackboard.Remove("controlType");
                behaviorTree.blackboard["velocity"] = Vector3.zero;

                return Status.FAILURE;
            }

            // A new effect is requested only while none is stored, on each frame the throw
            // continues.
            if (effect == null)
            {
                var t = behaviorTree.transform;
                TSceneSingleton<EffectManager>.Instance.Play(1009, t.position, t, eff => {
                    effect = eff;
                    behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Add(effect);
                });
            }

            return Status.SUCCESS;
        }
    }
}
