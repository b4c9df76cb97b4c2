#if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.

using System;

namespace AK
{
	namespace Wwise
	{
		/// <summary>
		/// Sound Engine callback flags. Can combine these flags to post callbacks that correspond to different AkCallbackType flags.
		/// </summary>
		[Serializable]
		public class CallbackFlags
		{
			public UInt32 value = 0;
		}
	}
}

#endif // #if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
