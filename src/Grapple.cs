/*
 * Grabs the first enemy the arm touches and holds it to GrappleTransform until the trap returns to
 * waiting or is destroyed; touching a wall or trap wall on entry makes the arm pull back instead.
 */
using UnityEngine;

public class Grapple : TrapBase
{
    [SerializeField]
    private Transform GrappleTransform;
    
    public override bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        // base.OnTrapDamage is asked first; a refusal there skips the wall check.
        if (!base.OnTrapDamage(other, damageObject, isEnter)) return false;

        if (isEnter && (1 << other.layer).ContainsAny(LayerMask.GetMask("Wall"), LayerMask.GetMask("TrapWall")))
        {
            controller.SetBack(true,false);
            isAttack = false;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Holds the result of the last IGrabbable lookup made in the loop; WaitStateEnter and
    /// DestroyTrap release through it.
    /// </summary>
    private IGrabbable grabedEnemy;
    protected override void ExecuteObjectsInDamage()
    {
        if (inTrapDamageGameObjects.Count == 0) return;

        foreach (var item in inTrapDamageGameObjects)
        {
            // Only the first object whose Grabbed accepts is taken, and the loop breaks after it.
            if ((grabedEnemy = item.GetComponent<IGrabbable>()) != null && grabedEnemy.Grabbed(GrappleTransform))
            {
                AudioManager.Instance.PlaySFX(AudioType.Props_Human_Grab);
                controller.SetBack(true,false);
                controller.SetBack(false,true);
                controller.Attack(true);
                isAttack = false;
                break;
            }
        }
        base.ExecuteObjectsInDamage();
    }

    public override void WaitStateEnter()
    {
        // Returning to wait lets go of the held enemy.
        base.WaitStateEnter();
        controller.SetBack(true,true);
        grabedEnemy?.Released();
    }

    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        AudioManager.Instance.PlaySFX(AudioType.Props_Human_Fist);
        controller.SetBack(false,false);
    }

    public override void DestroyTrap(bool isSold)
    {
        grabedEnemy?.Released();
        base.DestroyTrap(isSold);
    }
}
