/*
 * Drowns an enemy that stands on a water tile. The first qualifying tick plays a splash sound and
 * marks the enemy drowned and dead. Later ticks sink it by a distance that grows with the square
 * of elapsed time. A splash effect plays once it is partly under, and after 0.6 seconds the
 * controller's death handling runs and the object is destroyed.
 */
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 执行溺水Buff的敌人
    /// </summary>
    ///
    public class Drown : Node
    {
        private float drownDuration = 0.6f;

        private float timer;

        protected override Status Execute()
        {
            // The entry checks run only until isDrown is set; after that every tick goes straight
            // to sinking and returns SUCCESS.
            if (behaviorTree.blackboard.Get("isDrown") == null)
            {
                if (behaviorTree.blackboard.Get<string>("controlType") == "Grabbed")
                {
                    return Status.FAILURE;
                }

                // An enemy that is being grabbed, or that is not on the ground, cannot start
                // drowning.
                if (behaviorTree.blackboard.Get("isOnGround") == null || !behaviorTree.blackboard.Get<bool>("isOnGround"))
                {
                    return Status.FAILURE;
                }
                Vector2Int currPos = behaviorTree.blackboard.Get<Vector2Int>("currPos");
                if (!GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[currPos.x, currPos.y].IsWater)
                {
                    return Status.FAILURE;
                }

                TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.KidWater);

                behaviorTree.blackboard["isDrown"] = true;
                behaviorTree.blackboard["isDead"] = true;
                timer = 0;
            }

            behaviorTree.transform.position += Vector3.down * timer * timer;

            // 淹没半身时
            float lastTimer = timer;
            timer += Time.deltaTime;
            // Fires on the single tick where progress crosses 40% of the duration, that is 0.24 of
            // the 0.6 seconds.
            if (lastTimer / drownDuration <= 0.4f && timer / drownDuration > 0.4f)
            {
                Vector3 effectPos = behaviorTree.transform.position;
                // The effect height comes from the tile at [0, 0], slightly below its CraftPos.
                effectPos.y = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[0, 0].CraftPos.y - 0.1f;
                TSceneSingleton<EffectManager>.Instance.Play(1003, effectPos);
            }
            

            if (timer > drownDuration)
            {
                behaviorTree.blackboard.Get<EnemyController>("enemyControler").ProcessDead();
                TSingleton<AssetsManager>.Instance.DestroyGameobject(behaviorTree.gameObject);
            }
            return Status.SUCCESS;
        }
    }
}
