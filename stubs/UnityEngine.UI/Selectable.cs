// Stand-in for Unity's UnityEngine.UI.Selectable; written for this project, not the engine's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the controls (Button, Toggle, Slider, InputField, dropdowns). A control reacts to
    /// input only while it is active, enabled and interactable, and while no enabled CanvasGroup on
    /// it or its parents has interactable off. It draws no state transitions.
    /// </summary>
    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        protected Selectable()
        {
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                EventSystem system = EventSystem.current;
                if (!value && system != null && gameObject != null && system.currentSelectedGameObject == gameObject)
                {
                    system.SetSelectedGameObject(null);
                }
            }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        /// <summary>interactable, and not blocked by a CanvasGroup on the object or its parents.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && GroupsAllowInteraction();
        }

        private bool GroupsAllowInteraction()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group != null && group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>Makes this the event system's selected object.</summary>
        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system == null || system.alreadySelecting)
            {
                return;
            }
            system.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
