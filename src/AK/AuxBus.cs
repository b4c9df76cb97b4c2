#if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.

using System;

namespace AK
{
	namespace Wwise
	{
		/// <summary>
		/// Aux Bus type, usable when posting game objects as aux sends.
		/// </summary>
		[Serializable]
		public class AuxBus : BaseType
		{		
			public WwiseAuxBusReference WwiseObjectReference;

			/// <summary>
			/// Native Wwise name of the object, as specified in the Unity UI.
			/// </summary>
			public override WwiseObjectReference ObjectReference { get { return WwiseObjectReference; } set { WwiseObjectReference = value as WwiseAuxBusReference; } }
			
			/// <summary>
			/// Object type of this object in the Wwise authoring tool, should be "AuxBus".
			/// </summary>
			public override WwiseObjectType WwiseObjectType { get { return WwiseObjectType.AuxBus; } }
		}
	}
}

#endif // #if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
