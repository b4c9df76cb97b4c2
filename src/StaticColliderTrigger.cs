/// <summary>
/// A TriggerBase with no members of its own, which CylinderTriggerCreator attaches to each box it
/// builds.
/// </summary>
public class StaticColliderTrigger : TriggerBase
{
}
