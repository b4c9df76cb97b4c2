namespace BT
{
    /// <summary>
    /// Turns its child's FAILURE into SUCCESS; RUNNING passes through, so a running child (a
    /// freeze, a stun, a rest) still holds back the nodes after it.
    /// </summary>
    public class AlwaysSuccess : Node
    {
        private Node child;

        public AlwaysSuccess(Node child)
        {
            this.child = child;
        }

        protected override Status Execute()
        {
            return child.Tick() == Status.RUNNING ? Status.RUNNING : Status.SUCCESS;
        }

        internal override void SetTree(BehaviorTree tree)
        {
            base.SetTree(tree);
            child.SetTree(tree);
        }
    }
}
