// Stand-in for Unity's Light: its settings kept, nothing lit; written for this project, not the engine's code.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField] private float m_Intensity = 1f;
        [SerializeField] private Color m_Color = Color.white;

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
