// Stand-in for Unity's UnityEngine.EventSystems input modules and raycaster base; written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected BaseInputModule()
        {
        }

        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }

    /// <summary>
    /// Keeps the last known state of each pointer. The engine fills it from the mouse every frame;
    /// here the player program gives it the data it dispatches with SetPointerEventData.
    /// </summary>
    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kFakeTouchesId = -4;

        [NonSerialized] private Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        private Dictionary<int, PointerEventData> PointerData
        {
            get { return m_PointerData ?? (m_PointerData = new Dictionary<int, PointerEventData>()); }
        }

        /// <summary>
        /// Not in the engine's API: records the latest state of a pointer (keyed by its pointerId),
        /// as the player program sees it. pointerEnter is the UI object under the pointer, or null.
        /// </summary>
        public void SetPointerEventData(PointerEventData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            PointerData[data.pointerId] = data;
        }

        protected PointerEventData GetLastPointerEventData(int id)
        {
            PointerData.TryGetValue(id, out PointerEventData data);
            return data;
        }

        internal PointerEventData LastPointerEventData(int id)
        {
            return GetLastPointerEventData(id);
        }

        /// <summary>
        /// Whether a UI object is under the pointer: for the mouse (any of its button ids) at the
        /// mouse position, for another pointer at its last known position (none if never given).
        /// </summary>
        public override bool IsPointerOverGameObject(int pointerId)
        {
            bool mouse = pointerId <= kMouseLeftId && pointerId > kFakeTouchesId;
            PointerEventData last = GetLastPointerEventData(mouse ? kMouseLeftId : pointerId);
            if (!mouse && last == null)
            {
                return false;
            }
            EventSystem system = eventSystem;
            if (system == null)
            {
                return false;
            }
            PointerEventData query = new PointerEventData(system)
            {
                pointerId = mouse ? kMouseLeftId : pointerId,
                position = mouse ? (Vector2)Input.mousePosition : last.position
            };
            List<RaycastResult> hits = new List<RaycastResult>();
            system.RaycastAll(query, hits);
            return hits.Count > 0;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        protected StandaloneInputModule()
        {
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
