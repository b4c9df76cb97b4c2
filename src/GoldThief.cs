/*
 * Hooks a target and steals coins from it. OnTrapTrigger first capsule-casts from where the arm
 * will be once the trap has turned toward the target. If that check passes, it starts the turn and
 * stores the target. ExecuteObjectsInTrigger then tweens the hand toward the target's collider
 * centre, with the line renderer following it, and on arrival pushes the target toward the trap,
 * plays the coin effect and adds coins before rollback pulls the hand home. OnTrapDamage reports a
 * wall or player touch through stopSwitch, which the outgoing tween polls to cut the reach short.
 */
using EasyTweener;
using UnityEngine;

public class GoldThief: TrapBase
{
    [SerializeField] private ParticleSystem Glod;//获得的金币特效
    private Transform arm;//获取攻击箭头的位置
    private Transform hand;//手部
    private LineRenderer line;//线的渲染
    /// <summary>
    /// Starts false, so no trigger is accepted until a finished rollback or OnCDFinish sets it;
    /// nothing here sets it back to false.
    /// </summary>
    private bool m_isReady;//等待状态
    private bool inDelay;
    private bool inAttack;
    private TrapInfo_GoldThief cInfo;
    /// <summary>
    /// Reused buffer for the capsule cast: it holds at most five hits, and sort orders only the
    /// first num of them.
    /// </summary>
    private RaycastHit[] hits = new RaycastHit[5];
    private RaycastHit temp;
    /// <summary>
    /// Set by OnTrapDamage on a wall or player touch; the outgoing tween's setter reads it, stops
    /// the reach and resets it.
    /// </summary>
    private bool stopSwitch;
    private GameObject target;//目标

    protected override void _Place()
    {
        base._Place();
        // Both ends of the line collapse onto the arm, so no rope shows at placement.
        line.SetPosition(1,arm.position);
        line.SetPosition(0,arm.position);
    }

    protected override void Start()
    {
        base.Start();
        arm = transform.Find("arm");
        hand = transform.Find("Hand");
        line = arm.GetComponentInChildren<LineRenderer>();
        line.SetPosition(1,arm.position);
        cInfo = Info as TrapInfo_GoldThief;
    }

    public override bool OnTrapTrigger(GameObject other, GameObject triggerObject, bool isEnter)
    {
        if (isWaiting || isInAttackDelay || !isActive || isPreview || !m_isReady || inDelay || inAttack)
        {
            return false;
        }

        Collider collider = other.GetComponent<Collider>();
        // offset is the centre of the target's bounding box, the point the hook aims at.
        Vector3 offset = (collider.bounds.min + collider.bounds.max) / 2;
        Quaternion quaternion = Quaternion.LookRotation(other.transform.position - transform.position);
        Vector3 _right = (other.transform.position - transform.position);
        // These lines rebuild the arm's local position in a frame whose forward axis points at the
        // target (right = up × forward), giving where the arm will stand once the trap faces the
        // target; the arm's local height is kept.
        Vector3 targetLocalForwardDir = transform.InverseTransformDirection(_right).normalized;
        Vector3 targetLocalRightDir = Vector3.Cross(new Vector3(0,1,0), targetLocalForwardDir).normalized;
        Vector3 targetPosInLocal = transform.InverseTransformPoint(arm.position);
        Vector3 worldPosWithoutY = targetPosInLocal.z * targetLocalForwardDir + targetPosInLocal.x * targetLocalRightDir;
        worldPosWithoutY.y = targetPosInLocal.y;
        worldPosWithoutY = transform.TransformPoint(worldPosWithoutY);
        Vector3 point1 = worldPosWithoutY;
        Vector3 point2 = worldPosWithoutY;
        // The capsule spans the target collider's full height at that predicted arm position, so a
        // wall at any height in that span is hit.
        point1.y = collider.bounds.max.y;
        point2.y = collider.bounds.min.y;
        
        // Radius 0.1, cast toward the target centre to one unit past the arm-to-centre distance,
        // against the Wall and Player layers only.
        int num = Physics.CapsuleCastNonAlloc(point1,point2,0.1f,
            (offset - worldPosWithoutY).normalized,hits,Vector3.Distance(arm.position,offset) + 1,
            1 << LayerMask.NameToLayer("Wall") | 1 << LayerMask.NameToLayer("Player"));
        sort(num);
        // Fewer than two hits can never pass the check below, which needs a second-nearest hit.
        if (num < 2)
        {
            return false;
        }
        // Only the second-nearest hit decides: the nearest is skipped, and the loop returns on the
        // next pass whatever that hit is.
        bool isFirst = true;
        foreach (RaycastHit hit in hits)
        {
            if (isFirst)
            {
                isFirst = false;
                continue;
            }
            if (hit.transform.GetInstanceID() == other.transform.GetInstanceID())
            {
                if (base.OnTrapTrigger(other, triggerObject, isEnter))
                {
                    // The turn takes 70% of DelayTime, e.g. 0.7 s for a DelayTime of 1.
                    transform.DoRotation(quaternion, Info.DelayTime * 0.7f);
                    target = other;
                    inDelay = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        return false;
    }

    public override bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        if (other.layer == LayerMask.NameToLayer("Wall"))
        {
            controller.SetBack(true, false);
            stopSwitch = true;
            return false;
        }

        if (other.layer == LayerMask.NameToLayer("Player"))
        {
            controller.SetBack(true, false);
            stopSwitch = true;
            // A player touched on the way out replaces target and also ends the reach.
            target = other;
            return false;
        }
        
        return true;
    }

    private float GetStealGlod()
    {
        return cInfo.StealGlod;
    }

    protected override void ExecuteObjectsInTrigger()
    {
        if (isWaiting || inAttack )
        {
            return;
        }

        // inAttack stays set until OnCDFinish, so the early return above keeps only one hook out
        // at a time.
        inAttack = true;
        inDelay = false;
        Collider collider = target.GetComponent<Collider>();
        Vector3 offset = (collider.bounds.min + collider.bounds.max) / 2; 
        Vector3 objectPos1 = arm.position;
        Vector3 objectPos2 = arm.position;
        objectPos1.y = collider.bounds.max.y;
        objectPos2.y = collider.bounds.min.y;
        
        // tween is declared before it is assigned so the setter closure can stop its own tween.
        Tween tween = null;
        tween = ValueTween.To(() =>
        {
            return hand.position;
        }, (v) =>
        {
            hand.position = v;
            line.SetPosition(1,hand.position);
            line.SetPosition(0,arm.position);
            // Reach is capped at 2.2 units from the arm; past that, or after a wall or player
            // touch, the hand is stopped and pulled back by this setter.
            if (Vector3.Distance(v, arm.position) > 2.2f || stopSwitch)
            {
                tween?.StopImmediately();
                rollback(target);
                stopSwitch = false;
            }
        }, offset, cInfo.OutTime, TweenMode.Custom, () =>
        {
            // The target is shifted toward the trap by Info.Offset, and the steal amount is
            // truncated to int (2.9 gives 2).
            target.GetComponent<IShifted>().Shifted(transform.position - target.transform.position, Info.Offset, this);
            Glod.transform.position = target.transform.position;
            Glod.Play();
            LevelManager.Instance.Logic.IncreaseCoin((int)GetStealGlod());
            rollback(target);
        }).SetCustomCurve("HookOut");
        base.ExecuteObjectsInTrigger();
    }

    private void sort(int length)
    {
        // Bubble sort by distance over the first length entries; for length 0 or 1 nothing moves,
        // and entries past length stay as they are.
        for (int i = length - 1; i > 0; i--)
        {
            for (int j = 0; j < i; j++)
            {
                if (hits[j].distance > hits[j + 1].distance)
                {
                    temp = hits[j];
                    hits[j] = hits[j + 1];
                    hits[j + 1] = temp;
                }
            }
        }
    }

    private void rollback(GameObject item)
    {
        // Tweens the hand back to the arm over Backtime, dragging the coin effect along;
        // completion re-arms via m_isReady.
        ValueTween.To(() =>
        {
            return hand.position;
        }, (v) =>
        {
            line.SetPosition(1,hand.position);
            line.SetPosition(0,arm.position);
            hand.position = v;
            Glod.transform.position = v;
        }, arm.position, cInfo.Backtime, TweenMode.Custom, () =>
        {
            m_isReady = true;
        }).SetCustomCurve("HookBack");
    }

    protected override void OnCDFinish()
    {
        // Ends the attack and re-arms the trap for the next trigger.
        m_isReady = true;
        inAttack = false;
        base.OnCDFinish();
    }
}
