#if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.

using System;
using UnityEngine;

namespace AK
{
	namespace Wwise
	{
		/// <summary>
		/// Wwise Trigger type, schedules action in response to game events.
		/// </summary>
		[Serializable]
		public class Trigger : BaseType
		{
			public WwiseTriggerReference WwiseObjectReference;

			/// <summary>
			/// Native Wwise name of the object, as specified in the Unity UI.
			/// </summary>
			public override WwiseObjectReference ObjectReference { get { return WwiseObjectReference; } set { WwiseObjectReference = value as WwiseTriggerReference; } }

			/// <summary>
			/// Object type of this object in the Wwise authoring tool, should be "Trigger".
			/// </summary>
			public override WwiseObjectType WwiseObjectType { get { return WwiseObjectType.Trigger; } }

			/// <summary>
			/// Post a Wwise Trigger on a specific game object, scheduling all previously defined actions.
			/// </summary>
			/// <param name="gameObject">Game object on which to target the trigger.</param>
			public void Post(GameObject gameObject)
			{
				if (IsValid())
				{
					var result = AkSoundEngine.PostTrigger(Id, gameObject);
					Verify(result);
				}
			}
		}
	}
}

#endif // #if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
