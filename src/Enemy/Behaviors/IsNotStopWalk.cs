/*
 * Branch condition that blocks walking for one frame. A StopWalkFlag is consumed on the first
 * check, and walking is refused only if StopWalkFrame equals the current frame count.
 */
using UnityEngine;

namespace Enemy.Behaviors
{
    public class IsNotStopWalk : BT.Branch
    {
        public IsNotStopWalk(BT.Node child) : base(child)
        {
        }

        protected override bool Condition()
        {
            if (behaviorTree.blackboard["StopWalkFlag"] != null)
            {
                int frame = behaviorTree.blackboard.Get<int>("StopWalkFrame");
                behaviorTree.blackboard.Remove("StopWalkFlag");
                if (frame == Time.frameCount)
                {
                    return false;//不走
                }
            }
            return true;//走
        }
    }
}
