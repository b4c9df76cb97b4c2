/*
 * Leaf that stops the charge smoke. If a SmokeEffect is stored, it fades it out, removes it from
 * EffectList and from the blackboard, and returns FAILURE. With no smoke it returns SUCCESS.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Enemy.Horse.Behaviors
{
    public class EndSmokeTrail : BT.Node
    {
        /// <summary>
        /// 停止冲锋
        /// </summary>
        protected override BT.Node.Status Execute()
        {
            var smokeEffect = behaviorTree.blackboard.Get<EffectBase>("SmokeEffect");
            if (smokeEffect != null)
            {
                smokeEffect.FadeOut();

                behaviorTree.blackboard.Get<List<EffectBase>>("EffectList").Remove(smokeEffect);
                behaviorTree.blackboard.Remove("SmokeEffect");

                return BT.Node.Status.FAILURE;
            }
            else
            {
                return BT.Node.Status.SUCCESS;
            }
        }
    }
}
