/*
 * A fire vent that turns a fire element on in its forward state and off in its back state, with a
 * visual effect that follows the same cycle. Its burn buff carries the trap's damage and BurnTime.
 * When wind enters the fire, a fire cloud is spawned at most once per forward cycle.
 */
using System;
using UnityEngine;
using RealScene;

public class FireVent : TrapBase
{
    ElementContainer m_elementContainer;
    Transform m_effectRoot;

    bool m_isSpread;
    EffectBase m_effect;

    protected override void Awake()
    {
        base.Awake();
        m_effectRoot = transform.Find("EffectRoot");
        m_elementContainer = GetComponentInChildren<ElementContainer>();
    }

    protected override void Start()
    {
        base.Start();
        m_elementContainer.SetActive(false);
        // This is the same as subscribing onSpread to the element's OnWind with +=.
        m_elementContainer.Element.OnWind = (Action<TriggerState, Wind>)Delegate.Combine(m_elementContainer.Element.OnWind, new Action<TriggerState, Wind>(onSpread));
    }

    protected override void _Place()
    {
        base._Place();
        m_elementContainer.SetActive(false);

        var buffData = new BurnBuffData();
        buffData.Damage = Info.Damage;
        buffData.Duration = ((TrapInfo_FireVent)Info).BurnTime;
        buffData.Trap = this;

        m_elementContainer.Element.BuffDataPack = buffData;
    }

    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        m_elementContainer.SetActive(true);
        // The effect arrives through the callback, so m_effect is set only once it is ready.
        TSceneSingleton<EffectManager>.Instance.Play(1015, m_effectRoot.position, transform.rotation, m_effectRoot,
            delegate (EffectBase e)
            {
                m_effect = e;
            });
    }

    public override void BackStateEnter()
    {
        base.BackStateEnter();
        if (m_effect != null)
        {
            m_effect.FadeOut();
            m_effect = null;
        }
        m_elementContainer.SetActive(false);
        // Clearing m_isSpread lets the next forward cycle spawn another cloud.
        m_isSpread = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(m_effect != null)
        {
            m_effect.Stop();
            m_effect = null;
        }
    }

    void onSpread(TriggerState triggerState, Wind wind)
    {
        if(triggerState == TriggerState.Enter)
        {
            if (m_isSpread)
                return;

            ElementCloud cloud = GameObject.Instantiate(TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>("Traps/Widget/FireCloud.prefab")).GetComponent<ElementCloud>();
            // The cloud starts at the centre of the fire element's collider and takes the
            // element's intensity, with its lifetime from the chemical system config. Wind exits
            // are ignored.
            cloud.transform.position = m_elementContainer.Element.collider.bounds.center;
            cloud.Init(m_elementContainer.Element.intensity, TSingleton<ChemicalSystem>.Instance.Config.FireCloudDuration);
            m_isSpread = true;
        }
    }
}
