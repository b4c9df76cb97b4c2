// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour; written for this project, not the engine's code.

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components. The player loop sends it the usual messages; subclasses override
    /// the protected virtual ones and call the base.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour()
        {
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>Whether the component is enabled and its GameObject active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
