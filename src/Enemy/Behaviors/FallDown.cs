/*
 * Drops an enemy that stands on a sky tile. The first qualifying tick marks it fallen and dead.
 * Every tick after that moves it down by the timer squared, and after two seconds the node runs
 * the enemy's death handling and destroys it. Grabbed or airborne enemies do not start falling.
 */
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 从天空格子坠落的敌人
    /// </summary>
    public class FallDown : Node
    {
        private float fallDuration = 2;
        private float timer;

        protected override Status Execute()
        {
            if (behaviorTree.blackboard.Get("isFallDown") == null)
            {
                if (behaviorTree.blackboard.Get<string>("controlType") == "Grabbed")
                {
                    return Status.FAILURE;
                }

                if (behaviorTree.blackboard.Get("isOnGround") == null || !behaviorTree.blackboard.Get<bool>("isOnGround"))
                {
                    return Status.FAILURE;
                }
                Vector2Int currPos = behaviorTree.blackboard.Get<Vector2Int>("currPos");
                if (!GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[currPos.x, currPos.y].IsSky)
                {
                    return Status.FAILURE;
                }

                behaviorTree.blackboard["isFallDown"] = true;
                behaviorTree.blackboard["isDead"] = true;
                timer = 0;
            }

            // The step is timer squared per frame, so the fall speeds up; at timer 1 the enemy
            // drops one unit in that frame.
            behaviorTree.transform.position += Vector3.down * timer * timer;
            timer += Time.deltaTime;

            // Once falling has begun, every tick returns SUCCESS, so the tree stays here until the
            // object is destroyed.
            if (timer > fallDuration)
            {
                behaviorTree.blackboard.Get<EnemyController>("enemyControler").ProcessDead();
                TSingleton<AssetsManager>.Instance.DestroyGameobject(behaviorTree.gameObject);
            }
            return Status.SUCCESS;
        }
    }
}
