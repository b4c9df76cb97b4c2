/*
 * A dart trap that fires a volley on each forward state. ForwardStateEnter loads ProjectileCount
 * darts, and FixedUpdate releases one every CD seconds until none remain. Live darts are kept in
 * firing order so the number in flight can be capped.
 */
using System.Collections.Generic;
using UnityEngine;

public class DartsDoor : TrapBase
{
    GameObjectPool dartPool;
    Transform m_shootPoint;

    int dartCount;
    float cdTimer;
    List<GameObject> m_activeList = new List<GameObject>();

    protected override void _Place()
    {
        base._Place();

        m_shootPoint = transform.Find("ShootPoint");

        string path = $"Traps/Widget/Dart-Lv{Info.BaseInfo.Level}.prefab";
        dartPool = TSingleton<TrapManager>.Instance.GetPool(TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(path));
    }

    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        dartCount = Info.ProjectileCount;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // The timer runs every step. With darts left it fires and restarts at CD, so 3 darts with
        // CD 0.5 fire at 0, 0.5 and 1.0 seconds into the volley. With none left it is held at
        // zero, so the next volley's first dart goes out on its first step.
        cdTimer -= Time.deltaTime;
        if (cdTimer <= 0)
        {
            if (dartCount > 0)
            {
                ThrowDart();
                cdTimer = Info.CD;
            }
            else
            {
                cdTimer = 0;
            }
        }
    }

    void ThrowDart()
    {
        GameObject dart = dartPool.Pop();
        dart.transform.position = m_shootPoint.position;
        dart.transform.forward = transform.forward;

        dart.GetComponent<ProjectileBase>().SetTrapParent(this, GetWindImpact());
        dart.SetActive(true);
        dartCount--;
        m_activeList.Add(dart);
        // Once the list holds more than BulletIimit darts, the oldest one is told to destroy
        // itself.
        if(m_activeList.Count > GetBulletIimit())
        {
            m_activeList[0].GetComponent<ProjectileBase>().Destroy();
        }
    }

    public void DestroyDart(GameObject dart)
    {
        dartPool.Push(dart);
        m_activeList.Remove(dart);
    }

    float GetWindImpact()
    {
        return (Info as TrapInfo_DartsDoor).WindImpact;
    }

    float GetBulletIimit()
    {
        return (Info as TrapInfo_DartsDoor).BulletIimit;
    }
}
