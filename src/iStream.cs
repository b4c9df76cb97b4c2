using UnityEngine;

public class iStream : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
#if (!UNITY_WII)
		if (SteamManager.Initialized)
		{
			Debug.LogError(Steamworks.SteamFriends.GetPersonaName());
		}
#endif
	}
}
