// Stand-in for Unity's UnityEngine.EventSystems.RaycastResult; written for this project, not the engine's code.

namespace UnityEngine.EventSystems
{
    /// <summary>One object hit by a pointer raycast.</summary>
    public struct RaycastResult
    {
        private GameObject m_GameObject;

        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public Vector2 screenPosition;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        public bool isValid
        {
            // Only the gameObject is checked here; Unity's isValid also requires module to be
            // non-null.
            get { return m_GameObject != null; }
        }

        public void Clear()
        {
            m_GameObject = null;
            module = null;
            distance = 0f;
            index = 0f;
            depth = 0;
            screenPosition = Vector2.zero;
        }

        public override string ToString()
        {
            return isValid ? "Name: " + m_GameObject.name + ", screen position " + screenPosition : "";
        }
    }
}
