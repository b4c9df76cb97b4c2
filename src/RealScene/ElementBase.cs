/*
 * An abstract base for one element instance. It holds the element's container, collider, velocity,
 * intensity, an optional extra data object and a list of objects it reacts with. Update forwards
 * to OnUpdate for subclasses. destroyFlag raises OnDestroy only when it flips from false to true.
 * ChangeZone fits the element's area to new world bounds. It does this by editing a box collider
 * directly, or by moving and rescaling the collider's transform when the collider is another
 * shape.
 */
using RealScene;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RealScene
{
    public abstract class ElementBase : ChemicalElementBase
    {
        /// <summary>
        /// 集合容器
        /// </summary>
        public ElementContainer Container { get; set; }

        public Collider collider { get; set; }

        /// <summary>
        /// 元素的影响力（由物体的Collider决定影响力）
        /// </summary>
        public Vector3 velocity { get; set; }

        /// <summary>
        /// 元素强度大小
        /// （也可由Collider的Size决定）
        /// </summary>
        public float intensity { get; set; }

        private bool m_destroy;
        public bool destroyFlag
        {
            get => m_destroy;
            set
            {
                bool old = m_destroy;
                m_destroy = value;
                // Setting the flag to true again does not fire twice. Setting it to false and then
                // true fires again.
                if (value && !old)
                    OnDestroy?.Invoke();
            }
        }

        /// <summary>
        /// 携带一个额外的数据
        /// </summary>
        public object BuffDataPack { get; set; }


        public Action OnDestroy { get; set; }

        public Action OnPositionChanged { get; set; }

        public Action<TriggerState, Wind> OnWind { get; set; }

        public List<ChemicalElementBase> ReactMask { get; } = new List<ChemicalElementBase>();

        public void Update()
        {
            OnUpdate();
        }

        public void ChangeZone(Bounds bounds)
        {
            BoxCollider box = collider as BoxCollider;
            if (box != null)
            {
                // The box centre becomes the bounds centre's offset from the transform position,
                // and the size is copied from the bounds unchanged.
                box.center = bounds.center - collider.transform.position;
                box.size = bounds.size;
            }
            else
            {
                collider.transform.position = bounds.center;
                Vector3 temp = collider.transform.localScale;
                // For a non-box collider, the transform moves to the bounds centre and each local
                // scale axis is multiplied by the matching factor in b. For example, a factor of 2
                // on x doubles the x scale.
                Vector3 b = bounds.size.Divide(collider.bounds.size);
                temp.x *= b.x;
                temp.y *= b.y;
                temp.z *= b.z;
                collider.transform.localScale = temp;
            }
        }

        protected virtual void OnUpdate() { }

        #region 反应活动与逻辑
        private struct SpreadElement
        {
            public ElementBase Element;
            public Action Handle_OnChanged;
            public Action Handle_OnDestroy;
        }

        #endregion
    }
}
