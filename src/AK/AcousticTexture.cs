#if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.

using System;

namespace AK
{
	namespace Wwise
	{
		/// <summary>
		/// Acoustic Texture, used to specify the material of a game object for environmental reverb simulation.
		/// </summary>
		[Serializable]
		public class AcousticTexture : BaseType
		{
			public WwiseAcousticTextureReference WwiseObjectReference;

			/// <summary>
			/// Native Wwise name of the object, as specified in the Unity UI.
			/// </summary>
			public override WwiseObjectReference ObjectReference { get { return WwiseObjectReference; } set { WwiseObjectReference = value as WwiseAcousticTextureReference; } }
			
			/// <summary>
			/// Object type of this object in the Wwise authoring tool, should be "AcousticTexture".
			/// </summary>
			public override WwiseObjectType WwiseObjectType { get { return WwiseObjectType.AcousticTexture; } }
		}
	}
}

#endif // #if ! (UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY) // Disable under unsupported platforms.
