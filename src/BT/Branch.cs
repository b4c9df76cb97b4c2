namespace BT
{
    /// <summary>
    /// Runs its child only while Condition holds and answers as the child does; a false
    /// condition answers FAILURE without ticking the child.
    /// </summary>
    public abstract class Branch : Node
    {
        private Node child;

        public Branch(Node child)
        {
            this.child = child;
        }

        /// <summary>
        /// Checked every tick, after Initialize when the branch starts afresh.
        /// </summary>
        protected abstract bool Condition();

        protected override Status Execute()
        {
            if (!Condition())
            {
                return Status.FAILURE;
            }
            return child.Tick();
        }

        internal override void SetTree(BehaviorTree tree)
        {
            base.SetTree(tree);
            child.SetTree(tree);
        }
    }
}
