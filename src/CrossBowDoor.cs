/*
 * A crossbow trap that fires one pooled dart each time it enters its forward state. It then hides
 * the loaded-dart model, and once the trap stops waiting it pops the model back in by tweening its
 * scale from zero to one over 0.15 seconds. Darts come from a pool keyed by the level-specific
 * prefab and go back to it through DestroyDart.
 */
using EasyTweener;
using UnityEngine;

public class CrossBowDoor : TrapBase
{
    GameObjectPool dartPool;
    GameObject dartModel;
    Transform m_shootPoint;

    protected override void _Place()
    {
        base._Place();

        dartModel = transform.Find("modeli_trap_10/group8/model_trap_10_l:group7polySurface1").gameObject;
        m_shootPoint = transform.Find("ShootPoint");

        string path = $"Traps/Widget/CrossBow-Lv{Info.BaseInfo.Level}.prefab";
        dartPool = TSingleton<TrapManager>.Instance.GetPool(TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(path));
    }

    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        ThrowDart();
        if (dartModel.activeInHierarchy)
        {
            dartModel.SetActive(false);
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (!isActive)
        {
            return;
        }

        if (!isWaiting && !dartModel.activeInHierarchy)
        {
            dartModel.SetActive(true);
            // Zeroing the scale first makes the reappearing model grow in rather than snap to full
            // size.
            dartModel.transform.localScale = Vector3.zero;
            dartModel.transform.DoScale(Vector3.one, 0.15f, TweenMode.Parabola);
        }
    }

    void ThrowDart()
    {
        GameObject dart = dartPool.Pop();
        dart.transform.position = m_shootPoint.position;
        dart.transform.forward = transform.forward;

        // The projectile gets this trap as its owner plus the crossbow info's LifeTime.
        dart.GetComponent<ProjectileBase>().SetTrapParent(this, ((TrapInfo_Crossbow)Info).LifeTime);
        dart.SetActive(true);
    }

    public void DestroyDart(GameObject dart)
    {
        dartPool.Push(dart);
    }
}
