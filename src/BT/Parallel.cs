namespace BT
{
    /// <summary>
    /// Ticks all its children every tick. SUCCESS once at least successThreshold children
    /// succeeded, else FAILURE once at least failureThreshold children failed, else RUNNING. A
    /// threshold of -1 stands for all the children: Parallel(1, -1, ...) succeeds when any child
    /// succeeds and fails only when every child fails.
    /// </summary>
    public class Parallel : Node
    {
        private int successThreshold;
        private int failureThreshold;
        private Node[] children;

        public Parallel(int successThreshold, int failureThreshold, params Node[] children)
        {
            this.successThreshold = successThreshold == -1 ? children.Length : successThreshold;
            this.failureThreshold = failureThreshold == -1 ? children.Length : failureThreshold;
            this.children = children;
        }

        protected override Status Execute()
        {
            int successCount = 0;
            int failureCount = 0;
            foreach (Node child in children)
            {
                Status childStatus = child.Tick();
                if (childStatus == Status.SUCCESS)
                {
                    successCount++;
                }
                else if (childStatus == Status.FAILURE)
                {
                    failureCount++;
                }
            }
            if (successCount >= successThreshold)
            {
                return Status.SUCCESS;
            }
            if (failureCount >= failureThreshold)
            {
                return Status.FAILURE;
            }
            return Status.RUNNING;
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
