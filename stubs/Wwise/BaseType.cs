// Stand-in for the Wwise integration's AK.Wwise.BaseType and BaseGroupType, the bases of the tree's
// AK/*.cs types; written for this project, not the integration's code. The object-type enum
// (WwiseObjectType) is the game's own, which this assembly can't name: the bases take it as TObjectType,
// and the game closes them with its enum under the names BaseType and BaseGroupType.
using System;
using UnityEngine;

namespace AK
{
    namespace Wwise
    {
        /// <summary>A Wwise object picked in the inspector, known by the id of its reference asset.</summary>
        [Serializable]
        public abstract class BaseType<TObjectType> where TObjectType : struct, Enum
        {
            /// <summary>Wwise's id for no object.</summary>
            protected const uint InvalidId = 0;

            public abstract WwiseObjectReference ObjectReference { get; set; }

            /// <summary>The object's type in the Wwise authoring tool.</summary>
            public virtual TObjectType WwiseObjectType
            {
                get { return default(TObjectType); }
            }

            public uint Id
            {
                get { return ObjectReference ? ObjectReference.Id : InvalidId; }
            }

            public virtual bool IsValid()
            {
                return Id != InvalidId;
            }

            /// <summary>True for AK_Success; otherwise logs a warning naming the object and returns false.</summary>
            public bool Verify(AKRESULT result)
            {
                if (result != AKRESULT.AK_Success)
                {
                    Debug.LogWarning("Wwise: " + GetType().Name + " " + (ObjectReference ? ObjectReference.ObjectName : "") + " failed: " + result);
                    return false;
                }
                return true;
            }
        }

        /// <summary>A value (state, switch) inside a group; valid when both it and its group are set.</summary>
        [Serializable]
        public abstract class BaseGroupType<TObjectType> : BaseType<TObjectType> where TObjectType : struct, Enum
        {
            public WwiseGroupValueObjectReference GroupValueObjectReference
            {
                get { return ObjectReference as WwiseGroupValueObjectReference; }
            }

            /// <summary>The group's object type in the Wwise authoring tool.</summary>
            public virtual TObjectType WwiseObjectGroupType
            {
                get { return default(TObjectType); }
            }

            public uint GroupId
            {
                get
                {
                    WwiseGroupValueObjectReference value = GroupValueObjectReference;
                    return value && value.GroupObjectReference ? value.GroupObjectReference.Id : InvalidId;
                }
            }

            public override bool IsValid()
            {
                return base.IsValid() && GroupId != InvalidId;
            }
        }
    }
}
