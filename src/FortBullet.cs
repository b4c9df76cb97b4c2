/*
 * Moves a fort projectile through its cycle: it waits at BornPoint, OnCDFinished tweens it to
 * ShootPoint and marks it ready, Shoot flies it along a parabola to a target, and on landing it
 * deals damage to nearby Player-layer objects. After AttackDuration a timer hands control back and
 * Destroy resets the flags so Update pins it to BornPoint again. Update, the tween callbacks and
 * the trigger handler share the boolean flags, with isSelfControl keeping Update from moving the
 * projectile during flight and the attack window. setPoints must be called before Update runs,
 * since both points are read there.
 */
using EasyTweener;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FortBullet : ProjectileBase
{
    private Transform BornPoint;
    private Transform ShootPoint;
    private Transform InnerBullet;
    private GameObject Fissures;

    private bool inShooting;
    private bool isWaiting;
    private bool boom;
    private bool isReady;
    private bool isSelfControl;
    /// <summary>
    /// enemyMemory holds Player-layer objects that entered the trigger, and damaged holds those
    /// already hit, so each takes damage at most once until Destroy clears the list.
    /// </summary>
    private List<GameObject> enemyMemory;
    private List<GameObject> damaged;
    private ParticleSystem BoomEffect;

    public override void Init()
    {
        inShooting = false;
        isWaiting = true;
        boom = false;
        isReady = false;
        isSelfControl = false;
        enemyMemory = new List<GameObject>();
        damaged = new List<GameObject>();
        BoomEffect = transform.Find("FortBoom").GetComponent<ParticleSystem>();
        InnerBullet = transform.Find("paodan");
        Fissures = transform.Find("Fissures").gameObject;
        Fissures.SetActive(false);

        base.Init();
    }

    public void setPoints(Transform _BornPoint, Transform _ShootPoint)
    {
        BornPoint = _BornPoint;
        ShootPoint = _ShootPoint;
    }

    protected override void Update()
    {
        if (!inShooting)
        {
            // During flight and the attack window the tweens own the transform, so Update leaves
            // it alone.
            if (isSelfControl) return;
            if (isWaiting)
            {
                transform.position = BornPoint.position;
                transform.rotation = BornPoint.rotation;
            }
            else if (isReady) 
            {
                transform.position = ShootPoint.position;
                transform.rotation = ShootPoint.rotation;
            }
        }
    }
    /// <summary>
    /// Objects are only collected before landing; once boom is set, any trigger entry checks every
    /// collected object within 1.5 units and then empties the list.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            enemyMemory.Add(other.gameObject);
        }

        if (boom)
        {
            foreach (GameObject enemy in enemyMemory)
            {
                if (enemy != null && Vector3.Distance(transform.position, enemy.transform.position) < 1.5f)
                {
                    if (!damaged.Contains(enemy.gameObject))
                    {
                        // Only objects with an EnemyController take damage; others are skipped and
                        // not marked as damaged.
                        IDamageable target = enemy.gameObject.GetComponent<EnemyController>();
                        if (target != null)
                        {
                            target.GetDamage(trap.Info.Damage, trap);
                            damaged.Add(enemy.gameObject);
                        }
                    }
                }
            }
            enemyMemory.Clear();
        }

    }
    public void Shoot(Vector3 targetPosition, Action endCallback = null)
    {
        isReady = false;
        isSelfControl = true;
        // shadowPos is the start point dropped to the target's height, so dis is a horizontal
        // distance; with dis 10 and BulletFlySpeed 5 the flight takes 2 seconds.
        Vector3 shadowPos = transform.position;
        shadowPos.y = targetPosition.y;
        float dis = Vector3.Distance(shadowPos, targetPosition);
        float duration = dis / ((TrapInfo_Fort)trap.Info).BulletFlySpeed;

        // The coefficients give the height above the target as a function of the horizontal
        // distance travelled.
        Vector3 Quadratic = Calc(dis);
        // The inner spin loops without end until it is stopped on landing.
        var BulletRotateTween = InnerBullet.DoLocalRotation(360.0f, new Vector3(0.0f, 1.0f, 0.0f), 1.0f).SetLoopTimes(-1);
        // Forward is set to point from the target back toward the launch point.
        transform.rotation = Quaternion.LookRotation(shadowPos - targetPosition, new Vector3(0,1,0));
        // The getter feeds the tween the current position at target height, so the tween only
        // moves the projectile horizontally, and the setter lifts each step onto the parabola.
        ValueTween.To
            (
                () =>
                {
                    Vector3 shadowPosT = transform.position;
                    shadowPosT.y = targetPosition.y;
                    return shadowPosT;
                },
                (Vector3 v) =>
                {
                    float offset2 = Vector3.Distance(shadowPos, v);
                    // Height is a·d² + b·d + c plus the target's y, where d is the horizontal
                    // distance from the start.
                    v.y = Quadratic.x * (offset2 * offset2) + Quadratic.y * (offset2) + Quadratic.z + targetPosition.y;
                    transform.position = v;
                }
                , targetPosition, duration, TweenMode.Normal, () =>
        {
            // Setting boom makes later trigger entries deal damage.
            boom = true;
            BoomEffect.Play();
            Fissures.SetActive(true);
            BulletRotateTween.StopImmediately();
            // A single-shot timer ends the attack window after AttackDuration, releases control,
            // runs the caller's callback, resets the inner rotation and resets the projectile.
            TimeManager.Instance.AddTimer(((TrapInfo_Fort)trap.Info).AttackDuration, (float f) =>
            {
                isSelfControl = false;
                endCallback?.Invoke();
                try
                {
                    InnerBullet?.DoLocalRotation(Quaternion.LookRotation(Vector3.forward, new Vector3(0.0f, 1.0f, 0.0f)), 0.2f);
                }
                catch
                {
                    Debug.Log(InnerBullet);
                }

                // This is the override in this class, which resets flags and lists; it does not
                // remove the object.
                Destroy();
            }, 1);
        });

    }

    IEnumerator BulletFly()
    {
        while (transform.localPosition.y > 0)
        {
            yield return null;
        }
    }

    public void OnCDFinished()
    {
        isWaiting = false;
        // The spin stops once the move to ShootPoint ends, and from then on Update holds the
        // projectile at ShootPoint.
        var rotateTween = InnerBullet.DoRotation(360.0f, new Vector3(0.0f, 0.0f, 1.0f), 1f).SetLoopTimes(-1);
        transform.DoTranslate(ShootPoint.position, 0.2f, TweenMode.Normal, () =>
        {
            rotateTween.Stop();
            isReady = true;
        });
    }
    public override void Destroy()
    {
        // Back in waiting, Update snaps the projectile to BornPoint on the next frame.
        isWaiting = true;
        inShooting = false;
        boom = false;

        enemyMemory.Clear();
        damaged.Clear();
        Fissures.SetActive(false);
    }


    protected override void OnMove(TriggerState triggerState, Wind wind)
    {

    }

    /// <summary>
    /// Solves the parabola: c (z) is the local launch height, b (y) is the tangent of ShootDegree
    /// converted to radians, and a (x) makes the height 0 at distance d. With c 2, 45° (b 1) and d
    /// 10, a = -(2+10)/100 = -0.12, and -12+10+2 = 0.
    /// </summary>
    private Vector3 Calc(float distance)
    {
        Vector3 vector3 = new Vector3(0.0f, 0.0f, transform.localPosition.y);
        vector3.y = Mathf.Tan(0.0174532924f * ((TrapInfo_Fort)trap.Info).ShootDegree);
        vector3.x = -(vector3.z + vector3.y * distance) / (distance * distance);
        return vector3;
    }
}
