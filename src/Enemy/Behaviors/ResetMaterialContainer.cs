/*
 * Resets the material container of the blackboard's chemistry receiver, failing only when no
 * receiver is stored.
 */
using BT;

namespace Enemy.Behaviors
{
    public class ResetMaterialContainer : Node
    {
        protected override Status Execute()
        {
            var chem = behaviorTree.blackboard.Get<EnemyChemistryReceiver>("ChemistryReceiver");
            if (chem == null) return Status.FAILURE;

            chem.ResetMaterialContainer();

            return Status.SUCCESS;
        }
    }
}
