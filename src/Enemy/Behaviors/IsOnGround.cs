/*
 * Branch condition that runs its child whenever the blackboard has any isOnGround entry; the
 * stored value itself is never read.
 */
namespace Enemy.Behaviors
{
    public class IsOnGround : BT.Branch
    {
        public IsOnGround(BT.Node child) : base(child)
        {
        }
        /// <summary>
        /// 判断是否在地面
        /// </summary>
        protected override bool Condition()
        {
            return behaviorTree.blackboard.Get("isOnGround") != null;
        }
    }
}
