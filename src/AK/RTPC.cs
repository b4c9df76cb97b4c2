#if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.

using System;
using UnityEngine;

namespace AK
{
	namespace Wwise
	{
		/// <summary>
		/// Real Time Parameter Control type, only global RTPCs are supported for now.
		/// </summary>
		[Serializable]
		public class RTPC : BaseType
		{
			public WwiseRtpcReference WwiseObjectReference;

			/// <summary>
			/// Native Wwise name of the object, as specified in the Unity UI.
			/// </summary>
			public override WwiseObjectReference ObjectReference { get { return WwiseObjectReference; } set { WwiseObjectReference = value as WwiseRtpcReference; } }

			/// <summary>
			/// Object type of this object in the Wwise authoring tool, should be "GameParameter".
			/// </summary>
			public override WwiseObjectType WwiseObjectType { get { return WwiseObjectType.GameParameter; } }

			/// <summary>
			/// Set the value of this RTPC, on a specific game object.
			/// </summary>
			/// <param name="gameObject">Game object on which to set the RTPC value.</param>
			/// <param name="value">RTPC value.</param>
			public void SetValue(GameObject gameObject, float value)
			{
				if (IsValid())
				{
					var result = AkSoundEngine.SetRTPCValue(Id, value, gameObject);
					Verify(result);
				}
			}

			/// <summary>
			/// Get the value of this RTPC, on a specific game object.
			/// </summary>
			/// <param name="gameObject">Game object on which to get the RTPC value.</param>
			/// <returns>RTPC value.</returns>
			public float GetValue(GameObject gameObject)
			{
				float value = 0;
				if (IsValid())
				{
					var valueType = gameObject ? (int)AkRtpcValueType.AkRtpcValue_GameObject : (int)AkRtpcValueType.AkRtpcValue_Global;
					var result = AkSoundEngine.GetRTPCValue(Id, gameObject, 0, out value, ref valueType);
					Verify(result);
				}
				return value;
			}

			/// <summary>
			/// Set the value of this RTPC, for the global scope.
			/// </summary>
			/// <param name="value">RTPC value.</param>
			public void SetGlobalValue(float value)
			{
				if (IsValid())
				{
					var result = AkSoundEngine.SetRTPCValue(Id, value);
					Verify(result);
                }
			}

			/// <summary>
			/// Get the value of this RTPC, for the global scope.
			/// </summary>
			/// <returns>RTPC value.</returns>
			public float GetGlobalValue()
			{
				return GetValue(null);
			}
		}
	}
}

#endif // #if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
