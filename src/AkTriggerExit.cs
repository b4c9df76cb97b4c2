#if !(UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
using UnityEngine;

public class AkTriggerExit : AkTriggerBase
{
	public GameObject triggerObject;

	void OnTriggerExit(Collider in_other)
	{
		if (triggerDelegate != null)
		{
			if (triggerObject == null || triggerObject == in_other.gameObject)
			{
				triggerDelegate.Invoke(in_other.gameObject);
			}
		}
	}
}
#endif // #if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
