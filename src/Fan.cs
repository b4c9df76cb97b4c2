/*
 * A fan trap that blows wind and shortens its wind zone so it stops at the next wind element in
 * its path. All placed fans share the static TrapQueue. Whenever a fan is placed, finishes moving
 * or is destroyed, recutWind switches every fan's wind off, then re-enables and re-sizes them one
 * at a time from last queued to first. A zone-change callback rescales the particle effect to
 * match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Fan : TrapBase
{
    public static List<Fan> TrapQueue = new List<Fan>();
    DynamicBoxTrigger m_dynamicTrigger;
    ElementContainer m_elementContainer;

    protected override void Awake()
    {
        base.Awake();
        m_dynamicTrigger = GetComponentInChildren<DynamicBoxTrigger>();
        m_elementContainer = GetComponentInChildren<ElementContainer>();
        m_particleRenderer = WindEffect.gameObject.GetComponent<ParticleSystemRenderer>();
    }

    protected override void Start()
    {
        base.Start();
        autoAttack = true;
        controller.HasPreview(false);
        controller.SetBackSpeed(Info.Speed, false);
        m_elementContainer.SetActive(false);

        Wind wind = (Wind)m_elementContainer.Element;
        wind.OnWindZoneChanged = (Action)Delegate.Combine(wind.OnWindZoneChanged, new Action(onWindZoneChanged));
    }

    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        controller.SetLoop(false);
        m_elementContainer.SetActive(true);
        WindEffect.Play();
    }

    protected override void _Place()
    {
        base._Place();
        // Removing before adding keeps one entry per fan and moves this fan to the end, so it is
        // the first one re-enabled by recutWind.
        TrapQueue.Remove(this);
        TrapQueue.Add(this);
        m_elementContainer.Element.velocity = Info.Offset * transform.forward;
        recutWind();
        // recutWind has just enabled this fan's wind in order to size it; the wind then stays off
        // until ForwardStateEnter.
        m_elementContainer.SetActive(false);
    }

    protected override void OnMoveEnd()
    {
        recutWind();
    }

    public override void DestroyTrap(bool isSold)
    {
        base.DestroyTrap(isSold);
        TrapQueue.Remove(this);
        m_elementContainer.SetActive(false);
        recutWind();
    }

    void fillWind()
    {
        Wind wind = m_elementContainer.Element as Wind;
        Vector3 startDir = wind.velocity.normalized;
        m_dynamicTrigger.CalculateCastDistance();
        wind.SetWindZoneDistance(m_dynamicTrigger.CastDistance, true);
        // The ray starts 0.5 behind the zone start and runs 0.5 further, so hit distances are
        // measured from that earlier point. Subtracting 0.5 converts them back: a hit at 3.2 gives
        // a zone of 2.7.
        Vector3 startPosition = wind.GetWindZoneStartPosition() - startDir * 0.5f;
        float windDistance = wind.GetWindZoneLength() + 0.5f;
        LayerMask mask = 1 << LayerMask.NameToLayer("Element");
        RaycastHit[] hits = Physics.RaycastAll(startPosition, startDir, windDistance, mask);
        float minDistance = float.PositiveInfinity;
        foreach (RaycastHit hit in hits)
        {
            ElementContainer container = hit.transform.GetComponent<ElementContainer>();
            if (container != null && container.GetElementType() == ElementType.Wind && container != m_elementContainer)
            {
                if (hit.distance < minDistance)
                {
                    minDistance = hit.distance;
                }
            }
        }
        if (minDistance != float.PositiveInfinity)
        {
            wind.SetWindZoneDistance(minDistance - 0.5f, true);
        }
    }

    static void recutWind()
    {
        foreach (Fan f in Fan.TrapQueue)
        {
            f.m_elementContainer.SetActive(false);
        }
        // Fans are re-enabled in reverse queue order, so each earlier fan is sized while the later
        // ones are already active in front of its ray.
        for (int i = Fan.TrapQueue.Count - 1; i >= 0; i--)
        {
            Fan f = Fan.TrapQueue[i];
            f.m_elementContainer.SetActive(true);
            f.fillWind();
        }
    }

    #region 表现相关
    [SerializeField]
    ParticleSystem WindEffect;

    ParticleSystemRenderer m_particleRenderer;

    void onWindZoneChanged()
    {
        // Lerp clamps its factor to 0..1, so zones of length 5 or more get the maximum look. At
        // length 2.5 the rate is 0.5, giving lifetime 0.5, size 0.6, length scale -3.25 and 30
        // particles per second.
        float lengthRate = ((Wind)m_elementContainer.Element).GetWindZoneLength() / 5;
        var main = WindEffect.main;
        main.startLifetime = Mathf.Lerp(0f, 1f, lengthRate);
        main.startSizeX = Mathf.Lerp(0.4f, 0.8f, lengthRate);
        m_particleRenderer.lengthScale = Mathf.Lerp(-0.5f, -6f, lengthRate);
        var emission = WindEffect.emission;
        emission.rateOverTime = Mathf.Lerp(50f, 10f, lengthRate);
    }
    #endregion
}
