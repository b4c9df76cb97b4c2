using UnityEngine;

public class AutoDirection : MonoBehaviour
{
    Vector3 lastPos = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {
        lastPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Skips frames without movement, because normalizing a zero delta gives no direction.
        if (lastPos == transform.position)
            return;
        var dir = transform.position - lastPos;
        // The object faces its latest motion delta, which includes vertical motion.
        transform.forward = (dir.normalized);
        lastPos = transform.position;
    }
}
