// Stand-in for the Wwise integration's object reference assets, which name a Wwise object and carry
// its id; written for this project, not the integration's code.
using UnityEngine;

/// <summary>An asset naming one object of the Wwise project.</summary>
public class WwiseObjectReference : ScriptableObject
{
    [SerializeField] private string objectName = "";
    [SerializeField] private uint id;

    public string ObjectName
    {
        get { return objectName; }
    }

    public uint Id
    {
        get { return id; }
    }
}

/// <summary>A reference to a value inside a group (a state in a state group, a switch in a switch group).</summary>
public abstract class WwiseGroupValueObjectReference : WwiseObjectReference
{
    [SerializeField] private WwiseObjectReference groupObjectReference;

    public WwiseObjectReference GroupObjectReference
    {
        get { return groupObjectReference; }
    }
}

public class WwiseAcousticTextureReference : WwiseObjectReference
{
}

public class WwiseAuxBusReference : WwiseObjectReference
{
}

public class WwiseRtpcReference : WwiseObjectReference
{
}

public class WwiseTriggerReference : WwiseObjectReference
{
}

public class WwiseStateReference : WwiseGroupValueObjectReference
{
}

public class WwiseSwitchReference : WwiseGroupValueObjectReference
{
}
