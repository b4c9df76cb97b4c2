/*
 * Leaf that, once RestTimer sets RandomJump, consumes the flag and queues a jump (the PreJump
 * flag, JumpPos and JumpTargetPos) to the next configured jump point. Without the flag it returns
 * FAILURE.
 */
using UnityEngine;

namespace Enemy.TreeMan.Behaviors
{
    public class JumpToRandomPoint : BT.Node
    {
        protected override BT.Node.Status Execute()
        {
            bool jump = behaviorTree.blackboard.Get<bool>("RandomJump");
            if (!jump)
            {
                return BT.Node.Status.FAILURE;
            }

            behaviorTree.blackboard["RandomJump"] = false;
            behaviorTree.blackboard["PreJump"] = true;
            behaviorTree.blackboard["JumpPos"] = behaviorTree.transform.position;
            behaviorTree.blackboard["JumpTargetPos"] = GetNextPos();

            return BT.Node.Status.SUCCESS;
        }

        Vector3 GetNextPos()
        {
            var jumpPoints = behaviorTree.blackboard.Get<BossCommonConfig>("BossConfig").JumpPoints;
            if (jumpPoints.Length == 0)
            {
                return behaviorTree.transform.position;
            }

            // Picks the point by death count: DeadTimes 1 uses JumpPoints[0], and counts past the
            // end of the array reuse the last point. An empty array keeps the current position.
            int dead = behaviorTree.blackboard.Get<int>("DeadTimes") - 1;
            dead = dead >= jumpPoints.Length ? jumpPoints.Length - 1 : dead;
            Vector2Int point = jumpPoints[dead];
            Vector3 pos = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[point.x, point.y].CraftPos;
            return pos;
        }
    }
}
