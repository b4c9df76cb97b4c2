// Stand-in for the Wwise integration's AkTriggerBase, the base of the tree's AkTrigger* components:
// each calls triggerDelegate when its Unity message arrives; written for this project, not the integration's code.
using UnityEngine;

public class AkTriggerBase : MonoBehaviour
{
    public delegate void Trigger(GameObject in_gameObject);

    /// <summary>Set by whatever listens to this trigger; the subclasses call it, null for no listener.</summary>
    public Trigger triggerDelegate = null;
}
