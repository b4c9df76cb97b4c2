using System;

namespace ACTDialog
{
    /// <summary>
    /// Marks the end of a dialogue; it shows no line.
    /// </summary>
    [Serializable]
    public class ActEndHandleNode : ActBaseDialogNode
    {
    }
}
