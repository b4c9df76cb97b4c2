namespace BT
{
    /// <summary>
    /// Ticks its children in priority order from the first on every tick and stops at the first
    /// one that does not fail, answering as that child does; FAILURE when all of them fail. A
    /// child that answered RUNNING is resumed, not initialized again, when the selector reaches it.
    /// </summary>
    public class Selector : Node
    {
        private Node[] children;

        public Selector(params Node[] children)
        {
            this.children = children;
        }

        protected override Status Execute()
        {
            foreach (Node child in children)
            {
                Status childStatus = child.Tick();
                if (childStatus != Status.FAILURE)
                {
                    return childStatus;
                }
            }
            return Status.FAILURE;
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
