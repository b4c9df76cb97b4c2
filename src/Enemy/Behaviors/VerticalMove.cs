/*
 * Applies gravity to the stored vertical speed and moves the enemy. When it reaches or passes the
 * height of its current tile, it snaps to that height and isOnGround is set; otherwise isOnGround
 * is removed.
 */
using BT;

using UnityEngine;

namespace Enemy.Behaviors
{
    public class VerticalMove : Node
    {
        private float gravity;

        protected override void Initialize()
        {
            // Gravity is read only here, so later blackboard changes take effect after the next
            // Initialize.
            gravity = behaviorTree.blackboard.Get<float>("gravity");
        }

        protected override Status Execute()
        {
            var velocity = behaviorTree.blackboard.Get<Vector3>("velocity");
            var velocityExtra = behaviorTree.blackboard.Get<Vector3>("velocityExtra");
            // Extra vertical speed is merged once and then zeroed, so it acts as a single impulse.
            // With gravity -10, 5 merged and a 0.1 s frame, the speed becomes 4 and the enemy
            // rises 0.4.
            velocity.y += velocityExtra.y;
            velocityExtra.y = 0;
            behaviorTree.blackboard["velocityExtra"] = velocityExtra;

            // 实现垂直运动
            velocity.y += gravity * Time.deltaTime;
            behaviorTree.transform.position += velocity.y * Time.deltaTime * Vector3.up;

            // 落地判定
            var currPos = behaviorTree.blackboard.Get<Vector2Int>("currPos");
            var tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
            var y = tiles[currPos.x, currPos.y].CraftPos.y; // 目标下落的高度
            if (behaviorTree.transform.position.y > y)
            {
                behaviorTree.blackboard.Remove("isOnGround");
            }
            else
            {
                behaviorTree.blackboard["isOnGround"] = true;
                behaviorTree.transform.SetPositionY(y);
                velocity.y = 0;
            }

            behaviorTree.blackboard["velocity"] = velocity;

            return Status.SUCCESS;
        }
    }
}
