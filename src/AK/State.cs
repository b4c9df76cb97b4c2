#if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.

using System;

namespace AK
{
	namespace Wwise
	{
		/// <summary>
		/// State value in a state group, used through a group.
		/// </summary>
		[Serializable]
		public class State : BaseGroupType
		{
			public WwiseStateReference WwiseObjectReference;

			/// <summary>
			/// Native Wwise name of the object, as specified in the Unity UI.
			/// </summary>
			public override WwiseObjectReference ObjectReference { get { return WwiseObjectReference; } set { WwiseObjectReference = value as WwiseStateReference; } }

			/// <summary>
			/// Object type of this object in the Wwise authoring tool, should be "State".
			/// </summary>
			public override WwiseObjectType WwiseObjectType { get { return WwiseObjectType.State; } }
			
			/// <summary>
			/// Object type of the state group this object is part of in the Wwise authoring tool, should be "StateGroup".
			/// </summary>
			public override WwiseObjectType WwiseObjectGroupType { get { return WwiseObjectType.StateGroup; } }

			/// <summary>
			/// Global set and activate this state.
			/// </summary>
			public void SetValue()
			{
				if (IsValid())
				{
					var result = AkSoundEngine.SetState(GroupId, Id);
					Verify(result);
				}
			}
		}
	}
}

#endif // #if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
