/*
 * A mortar turret that sweeps while waiting to attack, then aims at a random target in its trigger
 * area. It fires a lobbed bullet at the point beneath that target, at the trap's ground height.
 * One FortBullet is created per trap and reused for every shot. isInAttack blocks new triggers
 * until the bullet reports back through ShootEnd, which also sets Bloom so damage contacts start
 * being accepted.
 */
using EasyTweener;
using UnityEngine;
using UnityEngine.Events;

public class Fort : TrapBase
{
    bool isInAttack;
    bool Bloom;

    float groundY;
    Transform TurnPoint;//旋转点
    Transform AttackPoint;//发射点
    Transform BulletTran;
    FortBullet Bullet;//投射物

    Tween delayTweener;

    TrapInfo_Fort fortInfo;

    protected override void _Place()
    {
        isInAttack = false;
        Bloom = false;
        base._Place();
        // This height is taken at placement, and every bullet lands at it.
        groundY = transform.position.y;
    }

    protected override void Start()
    {
        TurnPoint = transform.Find("model_trap_21/paota/group10");
        AttackPoint = transform.Find("model_trap_21/paota/group10/paotai/group9");

        //子弹发射口位置
        Transform paopao = transform.Find("model_trap_21/paota/group10/paotai/group9/paoshen/BulletPos");
        Transform bulletBorn = transform.Find("model_trap_21/paota/group10/paotai/group9/paoshen/BulletBorn");

        fortInfo = Info as TrapInfo_Fort;

        string path = $"Traps/Widget/FortBullet-Lv{Info.BaseInfo.Level}.prefab";
        // The bullet is a child of the trap and is wired to the barrel's spawn and muzzle points
        // before base.Start runs.
        GameObject bullet = GameObject.Instantiate(TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(path), transform);
        Bullet = bullet.GetComponent<FortBullet>();
        Bullet.SetTrapParent(this,0f);

        Bullet.setPoints(bulletBorn, paopao);

        BulletTran = bullet.transform;

        base.Start();
    }

    public override bool OnTrapTrigger(GameObject other, GameObject triggerObject, bool isEnter)
    {
        if (isInAttack || isWaiting || isInAttackDelay || isAttack|| isPreview || !isActive)
            return false;
        return base.OnTrapTrigger(other, triggerObject, isEnter);
    }

    protected override void AttackDelay()
    {
        // Integer Random.Range excludes its maximum, so it returns -1 or 0 and x is -1 or 1. The
        // sweep therefore turns SeekDegree in either direction and loops endlessly.
        float x =(Random.Range(-1, 1) + 0.5f)*2;
        delayTweener = TurnPoint.DoRotation(fortInfo.SeekDegree * x , new Vector3(0, 1, 0), Info.DelayTime,TweenMode.Custom).SetLoopTimes(-1).SetCustomCurve("FortDelayTurn");
        base.AttackDelay();
    }

    public override bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        if (Bloom)
            return true;

        return false;
    }

    protected override void ExecuteObjectsInTrigger()
    {
        // The waiting sweep is stopped first, even when no target is left.
        delayTweener.StopImmediately();

        if (isInAttack || inTrapTriggerGameObjects.Count <= 0)
            return;

        isInAttack = true;

        int gameObjectCount = inTrapTriggerGameObjects.Count;
        int randomIndex = Random.Range(0, gameObjectCount);
        GameObject targert = inTrapTriggerGameObjects[randomIndex];
        Vector3 tartgetPos = targert.transform.position;
        // These rays show only in the editor's scene view, and last three seconds.
        Debug.DrawRay(targert.transform.position, new Vector3(0, 1, 0), Color.black, 3.0f);
        // Crossing up with the direction to the target gives a horizontal vector at right angles
        // to it, and the turn point is rotated to look along that vector.
        Vector3 shootDirection = Vector3.Cross(new Vector3(0, 1, 0), tartgetPos - transform.position);

        Debug.DrawRay(transform.position + new Vector3(0, 1, 0), shootDirection, Color.black, 3.0f);
        Quaternion endRotation = Quaternion.LookRotation(shootDirection, new Vector3(0, 1, 0));

        Vector3 dropPoint = tartgetPos;
         dropPoint.y = groundY;

        // The turn takes Raise seconds. The tilt starts at Raise and the recoil at Raise plus 0.5,
        // overlapping the 0.5 second squash and the 0.2 second rebound.
        TMonoSingleton<EasyTween>.Instance.Sequence()
            //瞄准
            .Append(TurnPoint.DoRotation(endRotation, fortInfo.Raise, TweenMode.Custom).SetCustomCurve("FortTurn"))
            .Insert(fortInfo.Raise, AttackPoint.DoLocalRotation(5, new Vector3(0, 0, 1), 0.2f, TweenMode.Normal))

            //开炮 
            .Append(AttackPoint.DoScale(new Vector3(0.8f, 1.2f, 1.2f), 0.5f, TweenMode.Custom).SetCustomCurve("FortContract"))
            .Append(AttackPoint.DoScale(new Vector3(1f, 1f, 1f), 0.2f, TweenMode.Custom).SetCustomCurve("Resilience"))
            .Insert(fortInfo.Raise+0.5f, AttackPoint.DoLocalRotation(-5, new Vector3(0, 0, 1), 1f, TweenMode.Custom).SetCustomCurve("FortRecoil"))
            .AddPreCallback(() =>
            {
                Bullet.Shoot(dropPoint,ShootEnd);
            })
            .Play();

    }

    void ShootEnd()
    {
        isInAttack = false;
        Bloom = true;
    }

    protected override void OnCDFinish()
    {
        base.OnCDFinish();
        Bullet.OnCDFinished();
    }
}
