/*
 * Branch condition that lets its child run only while the blackboard's currHP is zero or below.
 */
namespace Enemy.Behaviors
{
    public class IsHPEmpty : BT.Branch
    {
        public IsHPEmpty(BT.Node child) : base(child)
        {
        }
        /// <summary>
        /// 当前血量<=0时分支
        /// </summary>
        protected override bool Condition()
        {
            return behaviorTree.blackboard.Get<float>("currHP") <= 0;
        }
    }
}
