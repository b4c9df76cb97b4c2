/*
 * Leaf run when the boss reaches the goal. It dispatches EnterTarget with BossConfig.Damage, calls
 * ProcessDead on the controller, then destroys the enemy object and returns SUCCESS.
 */
namespace Enemy.TreeMan.Behaviors
{
    public class EnterGoal : BT.Node
    {
        protected override BT.Node.Status Execute()
        {
            BossCommonConfig bossConfig = behaviorTree.blackboard.Get<BossCommonConfig>("BossConfig");
            TSingleton<EventManager>.Instance.DispatchEvent(EnemyEvent.EnterTarget, bossConfig.Damage);
            behaviorTree.blackboard.Get<EnemyController>("enemyControler").ProcessDead();
            TSingleton<AssetsManager>.Instance.DestroyGameobject(behaviorTree.gameObject);
            return BT.Node.Status.SUCCESS;

        }
    }
}
