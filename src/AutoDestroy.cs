/*
 * Destroys its own game object once the summed frame time exceeds DestroyTime.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float DestroyTime;
    private float Timer;
    private void Update()
    {
        Timer += Time.deltaTime;
        if(Timer>DestroyTime)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
