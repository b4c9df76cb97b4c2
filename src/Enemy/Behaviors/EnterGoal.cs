/*
 * Handles an enemy reaching the goal. It dispatches the EnterTarget event with the value 1, runs
 * the controller's death handling and destroys the enemy's object, always succeeding.
 */
using BT;
using UnityEngine;
using UnityEngine.TextCore;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 进入终点
    /// </summary>
    public class EnterGoal : Node
    {
        protected override Status Execute()
        {
            TSingleton<EventManager>.Instance.DispatchEvent(EnemyEvent.EnterTarget,1);
            behaviorTree.blackboard.Get<EnemyController>("enemyControler").ProcessDead();
            TSingleton<AssetsManager>.Instance.DestroyGameobject(behaviorTree.gameObject);

            return Status.SUCCESS;
        }
    }
}
