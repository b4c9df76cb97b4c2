/*
 * Keeps a grabbed enemy at the grabbing transform's position each tick and marks controlType as
 * Grabbed. The drown and fall checks read that mark and skip the enemy.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 被抓取的敌人跟随抓取者移动
    /// </summary>
    public class Grabbed : Node
    {
        protected override Status Execute()
        {
            object grappleOwner = behaviorTree.blackboard.Get("grappleTransform");
            if (grappleOwner == null)
            {
                // The first tick after release clears the mark and succeeds once; later ticks
                // fail.
                if (behaviorTree.blackboard.Get<string>("controlType") == "Grabbed")
                {
                    behaviorTree.blackboard.Remove("controlType");
                    return Status.SUCCESS;
                }
                return Status.FAILURE;
            }
            behaviorTree.transform.position = ((Transform)grappleOwner).position;
            behaviorTree.blackboard["controlType"] = "Grabbed";
            return Status.SUCCESS;
        }
    }
}
