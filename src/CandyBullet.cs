/*
 * A thrown projectile driven by one coroutine. Set records the path and starts IE_Update, which
 * flies it to the target, shakes it in place for about m_delayDuration, then destroys it and fires
 * OnCompleted. The trail is on only during the flight.
 */
using System.Collections;
using UnityEngine;

public class CandyBullet : MonoBehaviour
{
    // 关闭trail时间
    private float m_delayDuration = 1f;
    private float m_shakeRange = .1f;
    /// <summary>
    /// 完成投掷
    /// </summary>
    public System.Action OnCompleted;

    private Vector3 m_startPos;
    private Vector3 m_targetPos;
    private float   m_timer;
    private float   m_duration;
    // 轨迹
    private TrailRenderer m_tRenderer;

    private void Awake()
    {
        m_tRenderer = GetComponent<TrailRenderer>();
    }

    public void Set(Vector3 startPos, Vector3 targetPos,float Speed = 1.0f)
    {
        m_startPos = startPos;
        m_targetPos = targetPos;

        // 保证水平运动
        startPos.y = targetPos.y;
        m_duration = (targetPos - startPos).magnitude / Speed;
        transform.SetParent(EnemyGenerator.Instance.enemyRoot.transform, true);
        m_tRenderer.enabled = true;
        StartCoroutine(IE_Update());
    }

    private IEnumerator IE_Update()
    {
        m_timer = 0;
        
        while (m_timer < m_duration)
        {
            m_timer += Time.deltaTime;

            var percent = m_timer / m_duration;
            Vector3 pos;
            pos.x = Mathf.Lerp(m_startPos.x, m_targetPos.x, percent);
            pos.z = Mathf.Lerp(m_startPos.z, m_targetPos.z, percent);
            // Height follows percent squared, so it changes slowly at first and fastest near the
            // end. Mathf.Lerp clamps the overshoot on the last frame.
            pos.y = Mathf.Lerp(m_startPos.y, m_targetPos.y, percent * percent);

            transform.position = pos;

            yield return null;
        }

        transform.position = m_targetPos;

        m_tRenderer.enabled = false;
        
        // 抖动效果
        m_timer = 0;
        var wait = new WaitForSeconds(0.04f);
        while (m_timer < m_delayDuration)
        {
            m_timer += Time.deltaTime;
            
            transform.position = m_targetPos + m_shakeRange * Random.insideUnitSphere;
        
            yield return wait;
        }
        
        transform.position = m_targetPos;

        
        TSingleton<AssetsManager>.Instance.DestroyGameobject(gameObject);
        OnCompleted?.Invoke();
    }
}
