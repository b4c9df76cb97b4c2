using System.Collections.Generic;
using UnityEngine;

namespace ACTDialog
{
    /// <summary>
    /// One dialogue, kept as an asset under Resources/ACTDialog: the start node, the lines after
    /// it in order, and the end node.
    /// </summary>
    [CreateAssetMenu(menuName = "ACTDialog/Dialog")]
    public class ActDialogGraph : ScriptableObject
    {
        /// <summary>
        /// Resources folder of the dialogue assets.
        /// </summary>
        public const string ResourcePath = "ACTDialog";

        public int ID;

        public ActDialogStartNode StartNode;

        public List<ActBaseDialogNode> Nodes = new List<ActBaseDialogNode>();

        public ActEndHandleNode EndNode;

        /// <summary>
        /// The node at a step: 0 is the start node, then the lines, then the end node; null past
        /// the end.
        /// </summary>
        public ActBaseDialogNode GetNode(int step)
        {
            if (step == 0)
            {
                return StartNode;
            }
            if (step <= Nodes.Count)
            {
                return Nodes[step - 1];
            }
            return step == Nodes.Count + 1 ? EndNode : null;
        }
    }
}
