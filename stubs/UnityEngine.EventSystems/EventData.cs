// Stand-in for Unity's UnityEngine.EventSystems event data (AbstractEventData, BaseEventData, PointerEventData); written for this project, not the engine's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used
        {
            get { return m_Used; }
        }

        public virtual void Use()
        {
            m_Used = true;
        }

        public virtual void Reset()
        {
            m_Used = false;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public BaseInputModule currentInputModule
        {
            get { return m_EventSystem != null ? m_EventSystem.currentInputModule : null; }
        }
    }

    /// <summary>
    /// The state of one pointer (the mouse is pointerId -1 for the left button) as the code that
    /// dispatches pointer events fills it: screen positions, the button, and the objects the
    /// pointer is over, pressed on and dragging.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            position = Vector2.zero;
            delta = Vector2.zero;
            pressPosition = Vector2.zero;
            clickTime = 0f;
            clickCount = 0;
            dragging = false;
            button = InputButton.Left;
        }

        public List<GameObject> hovered = new List<GameObject>();

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        public bool eligibleForClick { get; set; }

        public int pointerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public float clickTime { get; set; }

        public int clickCount { get; set; }

        public bool dragging { get; set; }

        public InputButton button { get; set; }

        public override string ToString()
        {
            return "PointerEventData(id " + pointerId + ", " + button + ", position " + position + ", enter " + NameOf(pointerEnter) + ", press " + NameOf(pointerPress) + ", drag " + NameOf(pointerDrag) + ")";
        }

        private static string NameOf(GameObject go)
        {
            return go == null ? "none" : go.name;
        }
    }
}
