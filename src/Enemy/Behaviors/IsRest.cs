/*
 * A branch condition that is true whenever a Rest key is present on the blackboard, whatever its
 * value.
 */
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    public class IsRest : Branch
    {
        Vector2Int currPos;
        Vector2Int goalPos;
        Vector2Int targetPos;

        public IsRest(Node child) : base(child) { }

        protected override bool Condition()
        {
            if (behaviorTree.blackboard.Get("Rest") == null)
            {
                return false;
            }
            return true;
        }

    }
}
