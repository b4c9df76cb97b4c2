/*
 * Damages everything in its area continuously, with speed and damage that follow wind from its
 * material containers. OnWind receives each material's movement events. calWind turns the wind
 * velocity into damage, spin speed and a travel speed that rises with a tailwind and falls with a
 * headwind along Model/Dir. Active records the base speed and damage at placement as calWind's
 * baseline, and DestroyTrap unsubscribes the handlers.
 */
using UnityEngine;
using RealScene;

public class Sawtooth : TrapBase
{
    private AudioSource sfxSource;
    [SerializeField] private GameObject activationEffectPrefab;
    private GameObjectPool activationEffectPool;//激活特效预制体

    [SerializeField]private GameObject Child;//子物体
    private Transform m_dir;

    private float m_originDamage;

    private float m_Velocity;
    private float m_ChildVelocity;
    private float m_originVelocity;

    protected override void Awake()
    {
        base.Awake();
        // m_dir's forward is the axis used to split wind into tailwind and headwind.
        m_dir = transform.Find("Model/Dir");
    }

    protected override void Start()
    {
        base.Start();
        autoAttack = true;
        controller.SetLoop(true);
        controller.SetLoop(false);

        activationEffectPool = TrapManager.Instance.GetPool(activationEffectPrefab);
    }

    protected override void OnInitMaterialContainer()
    {
        foreach (var item in m_materialContainer)
        {
            MaterialBase materialBase = item.Material;
            // Unsubscribed again in DestroyTrap.
            materialBase.OnMove += OnWind;
        }
    }

    protected override void ExecuteObjectsInDamage()
    {
        if (inTrapDamageGameObjects.Count > 0&&sfxSource==null)
        {
            sfxSource = AudioManager.Instance.PlaySFX(AudioType.Props_Human_Chainsaw,true);
        }
        else if(inTrapDamageGameObjects.Count == 0 && sfxSource!=null)
        {
            AudioManager.Instance.StopSFX(ref sfxSource);
        }
        
        foreach (var item in inTrapDamageGameObjects)
        {
            IDamageable ichunk = item.GetComponent<IDamageable>();
            if (ichunk != null)
            {
                // The effect plays once per damageable per call.
                TrapManager.Instance.PlayEffect(activationEffectPool, Child.transform.position);

                if (ichunk.GetDamage(Info.Damage*Time.deltaTime, this))
                {
                    killCount++;
                }
                else
                {
                    // Survivors are jittered randomly in the horizontal plane by up to ShakeRange.
                    Vector3 shke = Random.insideUnitSphere * Info.ShakeRange;
                    shke.y = 0f;
                    item.transform.position += shke;
                }
            }
        }
        base.ExecuteObjectsInDamage();
    }

    protected override void Active(bool isPlace)
    {
        // base.Active gets true whatever isPlace is; the baselines are captured only when isPlace
        // is set.
        base.Active(true);
        controller.Attack(true);
        if (isPlace)
        {
            m_originVelocity = Info.Speed;
            m_Velocity = Info.Speed;
            m_ChildVelocity = Info.Speed;
            m_originDamage = Info.Damage;
        }
    }

    private void OnWind(TriggerState triggerState, Wind wind)
    {
        Vector3 windVelocity = wind.velocity;
        // Enter and Stay apply the wind; any other state recomputes with the wind terms zeroed,
        // restoring baseline damage and spin.
        if (triggerState == TriggerState.Enter || triggerState == TriggerState.Stay)
        {
            calWind(true,windVelocity);
        }
        else
        {
            calWind(false, windVelocity);
        }
    }

    private void calWind(bool isEnter,Vector3 velocity)
    {
        float windSpeed = velocity.magnitude;
        // r is 1 while the wind applies and 0 otherwise, cancelling every wind term.
        int r = isEnter ? 1 : 0;
        m_damageFactor = m_originDamage + windSpeed * ChemicalSystem.Instance.Config.Velocity2DamageFactor * r;
        m_ChildVelocity = m_originVelocity + windSpeed * ChemicalSystem.Instance.Config.Velocity2RotateFactor * r;
        controller.SetSpeed(m_ChildVelocity, true);

        Vector3 dir = m_dir.forward;
        float factor = ChemicalSystem.Instance.Config.Velocity2TranslateFactor;
        
        float value = Vector3.Dot(dir, velocity);
        // Wind nearly perpendicular to Dir leaves the travel speed as it was.
        if (Mathf.Abs(value) < 0.001f) return;

        if (value > 0f)
        {
            // Tailwind example: base 2, dot 3, factor 0.5 gives 2 + 3 × 0.5 × 2 = 5.
            m_Velocity = m_originVelocity + value * factor * m_originVelocity * r;
        }
        else
        {
            value = Mathf.Abs(value);
            // A headwind divides instead, so the speed stays positive: base 2, dot 3, factor 0.5
            // gives 2 / 2.5 = 0.8.
            m_Velocity = m_originVelocity * 1 / (value * factor * r + 1);
        }
        controller.SetSpeed(m_Velocity, false);
    }

    public override void DestroyTrap(bool isSold)
    {
        base.DestroyTrap(isSold);
        if (sfxSource != null)
        {
            AudioManager.Instance.StopSFX(ref sfxSource);
        }

        foreach (var item in m_materialContainer)
        {
            MaterialBase materialBase = item.Material;
            materialBase.OnMove -= OnWind;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (sfxSource != null)
        {
            AudioManager.Instance.StopSFX(ref sfxSource);
        }
    }
}
