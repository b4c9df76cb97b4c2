// Stand-in for Unity's UnityEngine.EventSystems.EventSystem; written for this project, not the engine's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The scene's event system: the first enabled one is current; it knows its input module and
    /// the selected object. Pointer events are sent by the player program through ExecuteEvents;
    /// what the pointer is over comes from the pointer data the player gives the input module
    /// (see PointerInputModule.SetPointerEventData) and from a hit test of the canvases' graphics.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [System.NonSerialized] private BaseInputModule m_CurrentInputModule;
        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private bool m_SelectionGuard;

        protected EventSystem()
        {
        }

        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(e => e == null);
                return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            }
            set
            {
                int index = s_EventSystems.IndexOf(value);
                if (index > 0)
                {
                    s_EventSystems.RemoveAt(index);
                    s_EventSystems.Insert(0, value);
                }
                else if (index < 0)
                {
                    Debug.LogError("Failed setting EventSystem.current to unknown EventSystem " + value);
                }
            }
        }

        /// <summary>The first active and enabled input module on this object.</summary>
        public BaseInputModule currentInputModule
        {
            get
            {
                if (m_CurrentInputModule == null || !m_CurrentInputModule.IsActive())
                {
                    m_CurrentInputModule = null;
                    foreach (BaseInputModule module in GetComponents<BaseInputModule>())
                    {
                        if (module != null && module.IsActive())
                        {
                            m_CurrentInputModule = module;
                            break;
                        }
                    }
                }
                return m_CurrentInputModule;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>Sends deselect to the old selection and select to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        /// <summary>Whether the mouse pointer is over a UI object (IsPointerOverGameObject(-1)).</summary>
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(PointerInputModule.kMouseLeftId);
        }

        /// <summary>Whether the given pointer is over a UI object; without an input module the answer is false, as in the engine.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            BaseInputModule module = currentInputModule;
            if (module == null)
            {
                return false;
            }
            return module.IsPointerOverGameObject(pointerId);
        }

        /// <summary>
        /// The UI objects under eventData's position, topmost first: the object the player program
        /// last named as under that pointer (pointerEnter of the data it gave the input module),
        /// while it is active and the pointer has not moved from there, then the graphics the
        /// canvases' raycasters find at the position.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            PointerInputModule module = currentInputModule as PointerInputModule;
            PointerEventData last = module == null ? null : module.LastPointerEventData(eventData.pointerId);
            GameObject named = last != null && last.position == eventData.position ? last.pointerEnter : null;
            if (named != null && named.activeInHierarchy)
            {
                raycastResults.Add(new RaycastResult
                {
                    gameObject = named,
                    module = named.GetComponentInParent<BaseRaycaster>(),
                    screenPosition = eventData.position
                });
            }
            List<RaycastResult> graphics = new List<RaycastResult>();
            StandIn.UIRaycast.Graphics(eventData.position, graphics);
            foreach (RaycastResult result in graphics)
            {
                if (result.gameObject != named)
                {
                    raycastResults.Add(result);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_CurrentInputModule = null;
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        public override string ToString()
        {
            return "EventSystem '" + name + "' selected: " + (m_CurrentSelected == null ? "none" : m_CurrentSelected.name);
        }
    }
}
