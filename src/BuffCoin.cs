/*
 * A pickup dropped by enemies: Throw sends it along a Bézier arc to an end point, where it waits
 * to be collected. Update runs a life clock from the first frame, and a flight clock only between
 * Throw and End. Whether it is collected, expires or is shot down, it leaves through Clear, which
 * fires DestroyCallback and then hands the object to AssetsManager.
 */
using System;
using UnityEngine;
using EasyTweener;
using LY;

/// <summary>
/// 敌人掉落拾取物
/// </summary>
public class BuffCoin : MonoBehaviour, IThrowable, IDamageable
{
    public float LifeTime { get; set; } = 30.0f;
    public float CurrHP { get; set; }= 1f;
    public float Speed;

    public float Height;
    public delegate bool BuffCallback(EnemyController ctrl);
    public BuffCallback AddBuffCallback{ get; set; }

    public Action DestroyCallback { get; set; }

    private Vector3 startPos;
    private Vector3 endPos;
    private bool isEnable;
    private bool m_isTrigger;
    private float Timer;
    private float duration;
    private float m_lifeTimer;
    private bool m_lifeTimeFlag;

    private Vector3 t1;
    private Vector3 t2;

    private GameObject m_effect;

    private void Awake()
    {
        m_effect = transform.Find("Effect").gameObject;
        m_effect.SetActive(false);
    }
    public void Throw(Vector3 startPos, Vector3 endPos)
    {
        this.startPos = startPos;
        this.endPos = endPos;
        duration = (startPos - endPos).magnitude / Speed;
        
        Vector3 temp = startPos-endPos;
        // Control height is a fifth of the horizontal distance plus Height. From (0,2,0) to
        // (10,0,0) with Height 1 it is 3, giving t1 = (0,3,0) and t2 = (10,3,0). t1's lift is
        // reduced by the height difference between the two ends.
        float height = Mathf.Abs(new Vector3(temp.x, 0, temp.z).magnitude)*0.2f + Height;
        t1 = startPos + Vector3.up * (height - Mathf.Abs(temp.y));
        t2 = endPos + Vector3.up * height;

        m_effect.SetActive(true);
        isEnable = true;
    }

    private void Update()
    {
        // The life clock counts flight time too, and m_lifeTimeFlag lets the 0.6 s shrink start
        // only once.
        m_lifeTimer += Time.deltaTime;
        if (m_lifeTimer > LifeTime && !m_lifeTimeFlag)
        {
            m_lifeTimeFlag = true;
            transform.DoScale(Vector3.zero, 0.6f, TweenMode.Normal, Clear);
        }
        if (!isEnable)
        {
            return;
        }
        Timer += Time.deltaTime;
        float percent = Timer / duration;
        if (Timer > duration)
        {
            End();
        }

        // The last frame lands on the end point; a coin dropped where it is (no distance, so no
        // duration) lands there at once.
        updatePos(Mathf.Min(percent, 1f));
    }

    /// <summary>
    /// 投掷完成， 等待玩家拾取
    /// </summary>
    private void End()
    {
        // 等待玩家拾取或者固定时间自动消失

        Timer = 0;
        isEnable = false;
    }

    private void updatePos(float t)
    {
        // n阶贝塞尔曲线
        transform.position = GameFunction.BezierLine(startPos, endPos, t1, t2, t);
    }

    private void Clear()
    {
        DestroyCallback?.Invoke();
        AssetsManager.Instance.DestroyGameobject(this.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (m_isTrigger)
        {
            return;
        }
        // Only a collider tagged Player that carries an EnemyController and is not a boss can
        // collect the coin.
        if (other.tag.CompareTo("Player") != 0)
        {
            return;
        }

        var enemy = other.GetComponent<EnemyController>();
        if (enemy == null)
        {
            return;
        }
        // if boss
        if (enemy.Info != null && enemy.Info.Type == (int) EnemyType.Boss)
        {
            return;
        }

        // 回调
        if (AddBuffCallback != null && !AddBuffCallback(enemy))
        {
            return;
        }
        // This is set only after the callback accepts, so a rejected unit leaves the coin
        // collectable by the next one.
        m_isTrigger = true;
        
        m_effect.SetActive(false);
        // The coin spins a full turn every 0.07 s with no loop limit while it rises 2.5 units and
        // shrinks to a tenth over 0.5 s. The end of the scale tween calls Clear.
        transform.DoRotation(360, Vector3.up, 0.07f, onComplete: null).SetLoopTimes(-1);
        transform.DoTranslate(transform.position + Vector3.up * 2.5f, 0.5f,TweenMode.Parabola);
        transform.DoScale(transform.localScale * 0.1f, 0.5f, TweenMode.Normal, Clear);
    }

    public bool GetDamage(float damage, TrapBase trap)
    {
        CurrHP -= damage;
        if (CurrHP <= 0)
        {
            TSceneSingleton<EffectManager>.Instance.Play(1008, transform.position);
            Clear();
        }
        return false;
    }
}
