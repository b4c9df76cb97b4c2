/*
 * Adds a trigger box at start and deals the Damage value to any object tagged Player that enters
 * it, through its IDamageable component.
 */
using UnityEngine;
public class DamageTile : MonoBehaviour
{
    [HideInInspector]
    public float Damage;
    /// <summary>
    /// 伤害底座
    /// </summary>
    void Start()
    {
        var collider = gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<IDamageable>().GetDamage(Damage, null);
        }
    }

}
