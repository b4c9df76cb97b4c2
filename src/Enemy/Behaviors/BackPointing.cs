/*
 * Behavior-tree leaf that sends the enemy back for a while, driven by the blackboard keys backTime
 * and backTarget. A backTime of -1 walks the enemy to backTarget and ends on arrival. Any other
 * value is a countdown during which the enemy heads to its start position. While the effect lasts
 * the node returns FAILURE each tick; when it ends it restores targetPos from goalPos, removes
 * both keys and returns SUCCESS.
 */
using UnityEngine;

namespace Enemy.Behaviors
{
    public class BackPointing : BT.Node
    {
        float buffTime;
        /// <summary>
        /// Makes ChangeTarget run once per back episode; it is reset to true whenever an episode
        /// ends, so the next episode retargets again.
        /// </summary>
        bool JustOne = true;
        /// <summary>
        /// 寻找寻路点
        /// </summary>
        protected override BT.Node.Status Execute()
        {
            // With no backTime key no back effect is active, so the node fails at once.
            if (behaviorTree.blackboard.Get("backTime") == null)
            {
                return BT.Node.Status.FAILURE;
            }
            var enemyController = behaviorTree.blackboard.Get<EnemyController>("enemyControler");
            //-1表示回到出生点,结束条件为当前位置到达出生点
            if ((float)behaviorTree.blackboard.Get("backTime") == -1)
            {
                if (JustOne)
                {
                    enemyController.ChangeTarget((Vector2Int)behaviorTree.blackboard.Get("backTarget"));
                    JustOne = false;
                }
                //当前位置与目标位置相同
                if ((Vector2Int)behaviorTree.blackboard.Get("backTarget")
                    == (Vector2Int)behaviorTree.blackboard.Get("currPos"))
                {
                    behaviorTree.blackboard["targetPos"] = behaviorTree.blackboard.Get("goalPos");//结束条件
                    behaviorTree.blackboard.Remove("backTime");
                    behaviorTree.blackboard.Remove("backTarget");
                    JustOne = true;
                    return BT.Node.Status.SUCCESS;
                }
                return BT.Node.Status.FAILURE;
            }

            //不回到起点，有固定时间
            buffTime = (float)behaviorTree.blackboard.Get("backTime");
            // The remaining time is written back each tick; e.g. a backTime of 2 at 60 fps drops
            // by about 0.0167 per tick and ends after roughly 120 ticks.
            buffTime -= Time.deltaTime;
            behaviorTree.blackboard["backTime"] = buffTime;
            if (JustOne)
            {
                enemyController.ChangeTarget(enemyController.startPos);
                JustOne = false;
            }
            //大于0时为继续生效，小于0时为生效结束
            if (buffTime < 0)
            {
                behaviorTree.blackboard["targetPos"] = 
                    behaviorTree.blackboard.Get("goalPos");//结束条件    
                behaviorTree.blackboard.Remove("backTime");
                behaviorTree.blackboard.Remove("backTarget");
                JustOne = true;
                return BT.Node.Status.SUCCESS;
            }
            return BT.Node.Status.FAILURE;
        }
    }
}
