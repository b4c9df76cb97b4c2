using UnityEngine;

public class EnableSpriteShadow : MonoBehaviour
{
    void OnEnable()
    {
        transform.GetComponent<SpriteRenderer>().receiveShadows = true;
        transform.GetComponent<SpriteRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Also applied in Start in case the renderer was not ready during OnEnable.
        OnEnable();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
