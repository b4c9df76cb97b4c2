using UnityEngine;

namespace BT
{
    /// <summary>
    /// A tree of nodes run for one owner: Update ticks the root once, from its first child down.
    /// The nodes share the owner's game object, transform and blackboard through it.
    /// </summary>
    public class BehaviorTree
    {
        public Blackboard blackboard;
        public Transform transform;
        public GameObject gameObject;

        /// <summary>
        /// While false, Update ticks nothing; the nodes keep their state and resume when it is
        /// set again.
        /// </summary>
        public bool Active { get; set; } = true;

        private Node root;

        public BehaviorTree(GameObject owner, Node root)
        {
            gameObject = owner;
            transform = owner.transform;
            blackboard = new Blackboard();
            this.root = root;
            root.SetTree(this);
        }

        public void Update()
        {
            if (!Active)
            {
                return;
            }
            root.Tick();
        }
    }
}
