/*
 * Leaf that times the rest after a death. It plays Idle, publishes the elapsed time as RestTimer
 * for Rest, and returns RUNNING until RestTime passes.
 */
namespace Enemy.TreeMan.Behaviors
{
    using UnityEngine;

    public class RestTimer : BT.Node
    {
        float Timer;
        protected override void Initialize()
        {
            Timer = 0;
            behaviorTree.blackboard.Get<EnemyAnimator>("animator").Play("Idle", true);
        }

        protected override BT.Node.Status Execute()
        {
            float restTime = behaviorTree.blackboard.Get<float>("RestTime");
            Timer += Time.deltaTime;
            behaviorTree.blackboard["RestTimer"] = Timer;
            // A RestTime of -1 means a rest without end, returning SUCCESS every tick.
            if(restTime == (-1))
            {
                return BT.Node.Status.SUCCESS;
            }
            // When time runs out it clears Rest and sets RandomJump, which JumpToRandomPoint
            // consumes, and returns FAILURE.
            if(Timer > restTime)
            {                
                behaviorTree.blackboard.Remove("Rest");
                behaviorTree.blackboard["RandomJump"] = true;
                return BT.Node.Status.FAILURE;
            }
            return BT.Node.Status.RUNNING;
        }
    }
}
