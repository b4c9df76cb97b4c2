/*
 * A decorator that ticks its single child once per tick and reports the opposite outcome, so a
 * failing check can gate a Sequence.
 */
namespace BT
{
    /// <summary>
    /// Swaps its child's SUCCESS and FAILURE; RUNNING passes through.
    /// </summary>
    public class Inverter : Node
    {
        private Node child;

        public Inverter(Node child)
        {
            this.child = child;
        }

        protected override Status Execute()
        {
            switch (child.Tick())
            {
                case Status.SUCCESS:
                    return Status.FAILURE;
                case Status.FAILURE:
                    return Status.SUCCESS;
                // RUNNING is the only other status, so this node keeps running until the child
                // finishes.
                default:
                    return Status.RUNNING;
            }
        }

        internal override void SetTree(BehaviorTree tree)
        {
            base.SetTree(tree);
            // Without this, the child's behaviorTree stays null.
            child.SetTree(tree);
        }
    }
}
