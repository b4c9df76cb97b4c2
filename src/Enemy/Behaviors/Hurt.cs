/*
 * Consumes the isHurt flag and shows a hurt effect at the collider centre, parented to the enemy.
 * If an effect is already playing, its duration is reset to half a second instead of spawning
 * another.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 受伤时播放受伤特效
    /// </summary>
    public class Hurt : Node
    {
        private float hurtEffectDuration = 0.5f;

        private EffectBase effect;

        protected override Status Execute()
        {
            if (behaviorTree.blackboard.Get("isHurt") != null)
            {
                behaviorTree.blackboard.Remove("isHurt");
            }
            else
            {
                return Status.FAILURE;
            }

            if (effect == null)
            {
                Vector3 hurtPosition = behaviorTree.blackboard.Get<Collider>("collider").bounds.center;
                TSceneSingleton<EffectManager>.Instance.Play(1004, hurtPosition, Quaternion.identity, hurtPosition - behaviorTree.transform.position, behaviorTree.transform, (EffectBase eff) =>
                {
                    // The effect arrives through this callback, which records it, adds it to
                    // EffectList so that death can stop it, and clears the field when it
                    // completes.
                    effect = eff;
                    behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Add(eff);
                    eff.SetDuration(hurtEffectDuration);
                    eff.OnCompleted.AddListener(() => effect = null);
                });
            }
            else
            {
                effect.SetDuration(hurtEffectDuration);
            }

            return Status.SUCCESS;
        }
    }
}
