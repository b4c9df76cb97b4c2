namespace BT
{
    /// <summary>
    /// A behaviour tree node. The tree ticks it once a frame: Initialize runs before Execute on
    /// the node's first tick and on every tick after one that ended in SUCCESS or FAILURE, so a
    /// node that answered RUNNING resumes next tick without being initialized again.
    /// </summary>
    public abstract class Node
    {
        public enum Status
        {
            SUCCESS,
            FAILURE,
            RUNNING
        }

        /// <summary>
        /// The tree this node belongs to, set when the tree is built; nodes reach the owner's
        /// transform, game object and blackboard through it.
        /// </summary>
        protected BehaviorTree behaviorTree;

        /// <summary>
        /// The answer of the last tick; RUNNING means the next tick resumes the node.
        /// </summary>
        private Status status = Status.FAILURE;

        /// <summary>
        /// Called before Execute when the node starts afresh.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        protected abstract Status Execute();

        /// <summary>
        /// Runs the node for one frame.
        /// </summary>
        internal Status Tick()
        {
            if (status != Status.RUNNING)
            {
                Initialize();
            }
            status = Execute();
            return status;
        }

        /// <summary>
        /// Hands the tree to this node; composites and decorators pass it on to their children.
        /// </summary>
        internal virtual void SetTree(BehaviorTree tree)
        {
            behaviorTree = tree;
        }
    }
}
