namespace BT
{
    /// <summary>
    /// Ticks its children in order from the first on every tick and stops at the first one that
    /// does not succeed, answering as that child does; SUCCESS when all of them succeed. A child
    /// that answered RUNNING is resumed, not initialized again, when the sequence reaches it.
    /// </summary>
    public class Sequence : Node
    {
        private Node[] children;

        public Sequence(params Node[] children)
        {
            this.children = children;
        }

        protected override Status Execute()
        {
            foreach (Node child in children)
            {
                Status childStatus = child.Tick();
                if (childStatus != Status.SUCCESS)
                {
                    return childStatus;
                }
            }
            return Status.SUCCESS;
        }

        internal override void SetTree(BehaviorTree tree)
        {
            base.SetTree(tree);
            foreach (Node child in children)
            {
                child.SetTree(tree);
            }
        }
    }
}
