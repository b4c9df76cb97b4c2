/*
 * Turns the enemy it is added to into a projectile. Init sets direction, speed and range, and
 * Update moves and spins it until the range time runs out or the enemy dies. Units on the Player
 * layer that it touches are damaged and pushed aside once each, a Wall ends the flight, and wind
 * from the material container can reverse or redirect it. Finish runs once: it damages the host
 * itself, stops the attached effect, calls action and removes only this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 炮弹控制
/// </summary>
public class EnemyBullet : MonoBehaviour
{
    public float RotateSpeed = 360f;  //物体的旋转速度

    List<int> HurtList = new List<int>();
    BulletDamage bulletDamage = new BulletDamage();

    private Vector3 dir;
    private float offset;
    private float damage;
    private float distance;
    private float Duration;
    private float Timer;
    private Vector3 m_velocity;
    private float m_originIntensity;

    private TrapBase trap;

    EnemyController m_controller;
    EffectBase m_effect;
    bool isInit;
    bool isFinish;
    bool m_isRotating;
    Action action;

    private MaterialContainer m_materialContainer;
    private void Awake()
    {
        m_materialContainer = GetComponentInChildren<MaterialContainer>();
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="offset">子弹水平偏移</param>
    /// <param name="damage">子弹伤害</param>
    /// <param name="distance">子弹飞行距离</param>
    public void Init(TrapBase trap, Vector3 dir,float offset,float damage,float distance, float velocity, Action action = null)
    {
        isInit = true;
        this.dir = dir;
        this.offset = offset;
        this.damage = damage;
        this.distance = distance;
        this.trap = trap;
        this.action = action;
        m_velocity = dir * velocity;
        m_originIntensity = velocity;
        // Flight ends by time, not by distance travelled. Distance 10 at velocity 5 gives 2 s, and
        // wind changes to m_velocity do not reset it.
        Duration = distance / velocity;
        // The local up axis points along the flight, and it is the axis Update spins around.
        transform.up = dir;
        TSceneSingleton<EffectManager>.Instance.Play(1010, Vector3.zero, transform, (EffectBase eff)=>
        {
            // The handle is kept so Finish can stop the effect; it stays null until this callback
            // runs.
            m_effect = eff;
        });
        m_controller = GetComponent<EnemyController>();

        // 物质状态变化
        m_materialContainer.Material.OnMove += onWind;
    }


    private void Update()
    {
        if (!isInit)
        {
            return;
        }
        Timer += Time.deltaTime;
        transform.Rotate(Vector3.up, Time.deltaTime * RotateSpeed, Space.Self);  //按照自身坐标系的up方向旋转
        if (Timer < Duration)
        {
            transform.position += m_velocity * Time.deltaTime;
        }
        else
        {
            Finish();
        }
        if (m_controller.isDead)
        {
            Finish();
        }
    }

    private void Finish()
    {
        if (isFinish)
        {
            return;
        }
        m_materialContainer.Material.OnMove-=onWind;
        var idmg = GetComponent<IDamageable>();
        idmg.GetDamage(damage, trap);

        if (m_effect != null)
        {
            m_effect.Stop();
            m_effect = null;
        }
        isFinish = true;
        action?.Invoke();
        bulletDamage.Clear();
        Destroy(this);
    }

    private void Hurt(GameObject enemyOG)
    {
        // Damage and push come from the trap that shot; an enemy's own shot (EnemySkill_Shoot)
        // has none and passes the others by.
        if (trap == null)
        {
            return;
        }
        int id = enemyOG.GetInstanceID();
        // A unit is recorded in HurtList once it has been damaged, whether or not it can be pushed.
        if (HurtList.Contains(id))
        {
            return;
        }

        var dmg = enemyOG.GetComponent<IDamageable>();

        if (dmg == null)
        {
            return;
        }

        // 伤害
        float damage = bulletDamage.PeopleDamage(trap.Info.Damage, GetTrapBulletDamagePercentage());
        dmg.GetDamage(damage, trap);

        //  位移
        var shifted = enemyOG.GetComponent<IShifted>();

        if (shifted == null)
        {
            HurtList.Add(id);
            return;
        }

        Vector3 shiftDir, temp;
        // The push is the part of the bullet-to-unit direction that lies across dir. With dir
        // (0,0,1) and the unit at (1,0,1) relative, the two cross products give (0,1,0) and then
        // (1,0,0), pushing the unit toward its own side. A unit dead ahead gets a zero direction.
        Vector3 temp1 = enemyOG.transform.position - transform.position;
        temp = temp1.normalized;
        temp.y = 0;
        shiftDir = Vector3.Cross(dir, temp);
        shiftDir = Vector3.Cross(shiftDir.normalized, dir);
        shiftDir = shiftDir.normalized;
        shifted.Shifted(shiftDir, offset, trap);

        HurtList.Add(id);
    }


    private void OnTriggerStay(Collider other)
    {
        if (isFinish)
        {
            return;
        }
        if (other.gameObject.layer == LayerMask.NameToLayer("Wall") && !m_isRotating)
        {
            //触碰到墙，归位
            transform.up = Vector3.up;
            // Before finishing, the body moves on along its velocity by the largest minus the
            // smallest extent of its collider bounds, for example 1.5 for a size of (2,1,0.5).
            // Walls are ignored while a wind turn is running.
            var size = m_controller.BodyCollider.bounds;
            var bigger = Mathf.Max(Mathf.Max(size.size.x, size.size.y), size.size.z);
            var smaller = Mathf.Min(Mathf.Min(size.size.x, size.size.y), size.size.z);
            transform.position += m_velocity.normalized * (bigger - smaller);
            Finish();
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Hurt(other.gameObject);
        }
    }

    #region 物质状态变化回调
    private void onWind(TriggerState triggerState, Wind wind)
    {
        var wdir = wind.velocity;
        var dir0 = wdir.normalized;
        var dir1 = m_velocity.normalized;
        if (triggerState == TriggerState.Enter)
        {
            //  相反时改变方向
            if (dir0 == -dir1)
            {
                m_velocity *= -1;
                m_isRotating = true;
                EasyTweener.ValueTween.To(()=>transform.forward,
                    v=>transform.forward = v,
                    dir0, 
                    0.2f, EasyTweener.TweenMode.Normal, ()=>
                {
                    m_isRotating = false;
                });
            }
        }
        else if (triggerState == TriggerState.Stay)
        {
            if (dir1 == dir0)
            {
                return;
            }
            var localPos = transform.position;
            var windPos = ChemicalSystemUtility.GetWindZoneStartPosition(wind);
            var temp = windPos - localPos;
            //  当前子弹朝着相反方向飞
            if (Vector3.Dot(temp, m_velocity) <= 0)
            {
                m_velocity = dir0 * m_originIntensity;
                m_isRotating = true;
                EasyTweener.ValueTween.To(()=>transform.up,
                    (v) => transform.up = v,
                    dir0,
                    0.2f, EasyTweener.TweenMode.Normal, ()=>
                {
                    m_isRotating = false;
                });
                var ddir = Mathf.Abs(Vector3.Dot(dir0, temp));
                var tempPos = windPos + dir0 * ddir;
                transform.position = tempPos;
            }
        }
    }

    #endregion

    float GetTrapBulletDamagePercentage()
    {
        return (trap.Info as TrapInfo_Cannon).DamagePercentage;
    }
}
