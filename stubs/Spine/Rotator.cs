// Stand-in for the Rotator example component of spine-unity: it turns its transform about an axis at a
// set speed each frame; written for this project, not the library's code.
using UnityEngine;

namespace Spine.Unity.Examples
{
    public class Rotator : MonoBehaviour
    {
        /// <summary>The axis turned about, in local space.</summary>
        public Vector3 direction = new Vector3(0f, 0f, 1f);

        /// <summary>Degrees a second.</summary>
        public float speed = 90f;

        private void Update()
        {
            transform.Rotate(direction, speed * Time.deltaTime);
        }
    }
}
