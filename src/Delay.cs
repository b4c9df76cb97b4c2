/*
 * Hides this object and its children at start, then shows them again after delayTime seconds.
 */
using UnityEngine;

public class Delay :MonoBehaviour
{
    public float delayTime = 1;

    void Start()
    {
        this.gameObject.SetActiveRecursively(false);
        Invoke("DelayFunc", delayTime);
    }

    void DelayFunc()
    {
        this.gameObject.SetActiveRecursively(true);
    }


}
