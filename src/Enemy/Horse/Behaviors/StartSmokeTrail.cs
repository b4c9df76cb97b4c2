/*
 * Leaf that starts the charge smoke at SmokeEffectRoot and returns SUCCESS. If a smoke effect
 * already exists, it returns FAILURE instead.
 */
using UnityEngine;

namespace Enemy.Horse.Behaviors
{
    public class StartSmokeTrail : BT.Node
    {
        /// <summary>
        /// 开始冲锋
        /// </summary>
        protected override BT.Node.Status Execute()
        {
            if (behaviorTree.blackboard["SmokeEffect"] != null)
            {
                return BT.Node.Status.FAILURE;
            }
            
            var smokeRoot = behaviorTree.blackboard.Get<Transform>("SmokeEffectRoot");
            TSceneSingleton<EffectManager>.Instance.Play(1009, smokeRoot.position, smokeRoot,
                (e) =>
                {
                    // The effect is stored only when the play callback fires. Storing it here lets
                    // EndSmokeTrail find it, and listing it in EffectList lets Dead stop it.
                    behaviorTree.blackboard["SmokeEffect"] = e;
                    behaviorTree.blackboard.Get<System.Collections.Generic.List<EffectBase>>("EffectList").Add(e);
                });


            return BT.Node.Status.SUCCESS;
        }
    }
}
