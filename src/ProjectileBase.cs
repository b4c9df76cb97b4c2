using EasyTweener;
using UnityEngine;

/// <summary>
/// Base of what traps fire (Dart, CrossBow, FortBullet). SetTrapParent hands it the trap that fired
/// it and starts it: it flies along the forward it had then, at the trap's Speed, until a derived
/// class changes the speed (UpdateVelocity) or takes over Update. A wind zone that reaches its
/// MaterialContainer turns it as EnemyBullet is turned: a head-on wind sends it back at once, and a
/// crossing wind turns it to fly with the wind once it reaches the wind's axis; after a turn it
/// flies at its speed plus the wind's speed times the wind impact the trap gave it.
/// </summary>
public abstract class ProjectileBase : MonoBehaviour
{
    protected TrapBase trap;

    /// <summary>
    /// Armed: the derived classes only hit while it is set, and arm once they leave the wall they
    /// were fired from.
    /// </summary>
    protected bool isActive;

    /// <summary>
    /// Set while a wind turn is under way, so wall contacts in the turn do not end the flight.
    /// </summary>
    protected bool m_isRotating;

    private float m_windImpact;
    private float m_speed;
    private Vector3 m_direction;
    private Tween m_rotateTween;
    private MaterialContainer m_materialContainer;

    private void Awake()
    {
        m_materialContainer = GetComponent<MaterialContainer>();
        OnAwake();
    }

    protected virtual void OnAwake() { }

    /// <summary>
    /// Hands over the trap that fired this projectile and the share of a wind's speed the
    /// projectile takes on when the wind turns it (0 for none), then starts it (Init) and lets the
    /// wind reach it. Set the projectile's position and forward first.
    /// </summary>
    public void SetTrapParent(TrapBase trap, float windImpact)
    {
        this.trap = trap;
        m_windImpact = windImpact;
        Init();

        if (m_materialContainer != null)
        {
            // Removed first so a pooled projectile fired again is not subscribed twice.
            m_materialContainer.Material.OnMove -= OnMove;
            m_materialContainer.Material.OnMove += OnMove;
        }
    }

    /// <summary>
    /// Starts the flight from here along the current forward at the trap's Speed, with no wind turn
    /// under way.
    /// </summary>
    public virtual void Init()
    {
        StopRotating();
        m_direction = transform.forward;
        UpdateVelocity(trap.Info.Speed);
    }

    /// <summary>
    /// Ends the flight: the projectile stops, the wind no longer reaches it and a wind turn under
    /// way is dropped. Derived classes then give it back to their trap.
    /// </summary>
    public virtual void Destroy()
    {
        if (m_materialContainer != null)
        {
            m_materialContainer.Material.OnMove -= OnMove;
        }
        StopRotating();
        UpdateVelocity(0f);
    }

    protected virtual void Update()
    {
        transform.position += m_direction * m_speed * Time.deltaTime;
    }

    /// <summary>
    /// Sets the speed along the current flight direction, in units per second.
    /// </summary>
    protected void UpdateVelocity(float speed)
    {
        m_speed = speed;
    }

    #region 物质状态变化回调
    protected virtual void OnMove(TriggerState triggerState, Wind wind)
    {
        Vector3 windDirection = wind.velocity.normalized;
        if (triggerState == TriggerState.Enter)
        {
            // 相反时改变方向
            if (windDirection == -m_direction)
            {
                TurnWithWind(wind);
            }
        }
        else if (triggerState == TriggerState.Stay)
        {
            if (windDirection == m_direction)
            {
                return;
            }

            Vector3 windStart = ChemicalSystemUtility.GetWindZoneStartPosition(wind);
            Vector3 toWindStart = windStart - transform.position;
            // Once the wind's start is no longer ahead, the projectile has reached the wind's axis:
            // it turns and is set onto the axis at its distance from the start.
            if (Vector3.Dot(toWindStart, m_direction) <= 0)
            {
                TurnWithWind(wind);
                transform.position = windStart + windDirection * Mathf.Abs(Vector3.Dot(windDirection, toWindStart));
            }
        }
    }
    #endregion

    /// <summary>
    /// Flies on along the wind, faster by the wind's speed times the wind impact, and turns the
    /// body to face the new way over 0.2 seconds.
    /// </summary>
    private void TurnWithWind(Wind wind)
    {
        m_direction = wind.velocity.normalized;
        UpdateVelocity(m_speed + wind.velocity.magnitude * m_windImpact);

        StopRotating();
        m_isRotating = true;
        Quaternion startRotation = transform.rotation;
        Quaternion endRotation = Quaternion.LookRotation(m_direction);
        m_rotateTween = ValueTween.To(() => 0f, v =>
        {
            transform.rotation = Quaternion.Slerp(startRotation, endRotation, v);
        }, 1f, 0.2f, TweenMode.Normal, () =>
        {
            m_isRotating = false;
        });
    }

    private void StopRotating()
    {
        if (m_rotateTween != null)
        {
            m_rotateTween.Stop();
            m_rotateTween = null;
        }
        m_isRotating = false;
    }
}
