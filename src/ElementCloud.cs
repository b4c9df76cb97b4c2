/*
 * Drifts an element-carrying cloud for a set time and lets wind steer it. Awake finds the
 * ElementContainer and hides the cloud; Init shows it with a size, a duration and optional poison
 * buff data. Update advances the timer and position and clears the cloud once the duration passes.
 * A wall contact outside a turn also clears it. The element's OnDestroy event clears the cloud,
 * and its OnWind events redirect it.
 */
using UnityEngine;
using EasyTweener;

public class ElementCloud : MonoBehaviour
{
    private ElementContainer m_elementContainer;
    
    private bool m_isActive;
    
    /// <summary>
    /// 计时器
    /// </summary>
    private float m_timer;
    
    /// <summary>
    /// 持续时间
    /// </summary>
    private float m_duration;
    
    /// <summary>
    /// Drift per second. Only OnWind sets it, so a cloud stays put until wind reaches it.
    /// </summary>
    Vector3 m_velocity = Vector3.zero;
    
    /// <summary>
    /// True during the 0.2-second turn to face the wind; walls do not clear the cloud meanwhile.
    /// </summary>
    private bool m_isRotating;
    
    private void Awake()
    {
        // Starts hidden until Init; the container is found first, while the cloud is still active.
        m_elementContainer = GetComponentInChildren<ElementContainer>();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Awake deactivates the object, so Start runs only once the first Init activates it, and the
    /// element events are hooked then.
    /// </summary>
    private void Start()
    {
        var element = m_elementContainer.Element;
        element.OnDestroy += Clear;
        element.OnWind += OnWind;
    }

    public void Init(float size, float duration, PoisonBuffData data = null)
    {
        m_isActive = true;
        gameObject.SetActive(true);
        m_elementContainer.Element.BuffDataPack = data;
        m_duration = duration;
        m_timer = 0;
        m_isRotating = false;
        transform.localScale = Vector3.one * size;
        gameObject.SetActive(true);
        m_elementContainer.SetActive(true);
    }

    public void Clear()
    {
        gameObject.SetActive(false);
        m_elementContainer.SetActive(false);
        m_isActive = false;
    }

    private void Update()
    {
        if (!m_isActive)
            return;

        m_timer += Time.deltaTime;

        if (m_timer > m_duration)
        {
            Clear();
            return;
        }

        transform.position += Time.deltaTime * m_velocity;
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if(!m_isActive) return;
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Wall"))
            {
                if (!m_isRotating)
                {
                    Clear();
                }
            }
        }
    }

    private void OnWind(TriggerState triggerState, Wind wind)
    {
        var windVelocity = wind.velocity;
        var dir = windVelocity.normalized;
        var cloudDir = m_velocity.normalized;
        
        switch (triggerState)
        {
            case TriggerState.Enter:
                // Equality here is Unity's approximate Vector3 comparison. A wind straight against
                // the cloud's motion takes over its velocity and turns it; a still cloud simply
                // adopts the wind; any other angle is left to Stay.
                if (dir == -cloudDir)
                {
                    m_velocity = wind.velocity;
                    m_isRotating = true;
                    ValueTween.To(() => transform.forward, v => { transform.forward = v; }, dir, 0.2f,
                        TweenMode.Normal, () => m_isRotating = false);
                }
                else if (cloudDir == Vector3.zero)
                {
                    m_velocity = wind.velocity;
                }
                break;
            
            case TriggerState.Stay:
                if (cloudDir == dir)
                    return;
                    
                var thisPos = transform.position;
                //近似最优解
                var startPos = ChemicalSystemUtility.GetWindZoneStartPosition(wind);
                var targetOffset= startPos - thisPos;
                // Acts only when the cloud is not moving toward the wind's start point. It then
                // keeps its speed, moves along the wind and is placed on the wind's line. Example:
                // start (0,0,0), direction +x and cloud at (3,0,2) give targetOffset (-3,0,-2),
                // offset 3 and position (3,0,0).
                if (Vector3.Dot(targetOffset, m_velocity) <= 0)
                {
                    m_velocity = dir * m_velocity.magnitude;
                    m_isRotating = true;
                    ValueTween.To(() => transform.forward, v => { transform.forward = v; }, dir, 0.2f,
                        TweenMode.Normal, () => m_isRotating = false);
                    
                    var offset = Mathf.Abs(Vector3.Dot(dir, targetOffset));
                    var targetPos = startPos + dir * offset;
                    transform.position = targetPos;
                }
                    
                break;
        }
    }



}
