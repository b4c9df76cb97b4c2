#if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.

using System;
using UnityEngine;

namespace AK
{
	namespace Wwise
	{
		/// <summary>
		/// Switch value in a switch group, used through a group.
		/// </summary>
		[Serializable]
		public class Switch : BaseGroupType
		{
			public WwiseSwitchReference WwiseObjectReference;

			/// <summary>
			/// Native Wwise name of the object, as specified in the Unity UI.
			/// </summary>
			public override WwiseObjectReference ObjectReference { get { return WwiseObjectReference; } set { WwiseObjectReference = value as WwiseSwitchReference; } }

			/// <summary>
			/// Object type of this object in the Wwise authoring tool, should be "Switch".
			/// </summary>
			public override WwiseObjectType WwiseObjectType { get { return WwiseObjectType.Switch; } }
			
			/// <summary>
			/// Object type of the switch group this object is part of in the Wwise authoring tool, should be "SwitchGroup".
			/// </summary>
			public override WwiseObjectType WwiseObjectGroupType { get { return WwiseObjectType.SwitchGroup; } }

			/// <summary>
			/// Set and activate this switch, on a specific game object.
			/// </summary>
			/// <param name="gameObject">Game object on which to set the switch.</param>
			public void SetValue(GameObject gameObject)
			{
				if (IsValid())
				{
					var result = AkSoundEngine.SetSwitch(GroupId, Id, gameObject);
					Verify(result);
				}
			}
		}
	}
}

#endif // #if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
