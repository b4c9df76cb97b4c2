/*
 * A spinning saw trap that damages everything in its area every physics step and drags targets
 * sideways around its centre. Wind passing over its material containers raises both its damage
 * factor and its spin, and the increase is reversed when the wind leaves. A looping chainsaw sound
 * plays while anything is in range, and it stops when the area empties or the trap goes away.
 */
using System;
using UnityEngine;
using RealScene;

public class Gear : TrapBase
{
    AudioSource sfxSource;

    GameObject gearCenter;
    float m_curRotateVelocity;

    protected override void Start()
    {
        base.Start();
        autoAttack = true;
        controller.SetLoop(false);
        gearCenter = controller.animator.gameObject;
    }

    protected override void OnInitMaterialContainer()
    {
        foreach (var container in m_materialContainer)
        {
            MaterialBase material = container.Material;
            material.OnMove = (Action<TriggerState, Wind>)Delegate.Combine(material.OnMove, new Action<TriggerState, Wind>(OnWindTrigger));
        }
    }

    protected override void Active(bool isPlace)
    {
        base.Active(isPlace);
        if (isPlace)
        {
            // Each placement resets the spin rate to Info.Speed, dropping any wind boost.
            m_curRotateVelocity = Info.Speed;
        }
    }

    protected override void ExecuteObjectsInDamage()
    {
        // The sound check uses the count before non-targets are filtered out below.
        if (inTrapDamageGameObjects.Count > 0 && sfxSource == null)
        {
            sfxSource = TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Human_Chainsaw, true);
        }
        else if(inTrapDamageGameObjects.Count == 0 && sfxSource != null)
        {
            TMonoSingleton<AudioManager>.Instance.StopSFX(ref sfxSource);
        }

        // Walking backwards keeps the remaining indices valid while items are removed.
        for (int i = inTrapDamageGameObjects.Count - 1; i >= 0; i--)
        {
            var g = inTrapDamageGameObjects[i];
            if (!IsTarget(g, true))
            {
                inTrapDamageGameObjects.Remove(g);
            }
        }

        foreach (GameObject g in inTrapDamageGameObjects)
        {
            IDamageable target = g.GetComponent<IDamageable>();
            if (target != null)
            {
                // Scaling by deltaTime makes Damage a per-second rate.
                if (!target.GetDamage(Damage * Time.deltaTime, this))
                {
                    IShifted target1 = target as IShifted;
                    if (target1 != null)
                    {
                        Vector3 direction = g.transform.position - gearCenter.transform.position;
                        // Crossing up with the offset from the centre gives a horizontal tangent,
                        // so targets are swept around the gear. A random horizontal jitter of up
                        // to ShakeRange is then added.
                        Vector3 shift = Vector3.Cross(Vector3.up, direction).normalized;
                        target1.Shifted(shift, Info.Offset * Time.deltaTime, this);
                        Vector3 offset = UnityEngine.Random.insideUnitSphere * Info.ShakeRange;
                        offset.y = 0;
                        g.transform.position += offset;
                    }
                }
                else
                {
                    killCount++;
                }
            }
        }
    }

    void OnWindTrigger(TriggerState triggerState, Wind wind)
    {
        Vector3 windVelocity = wind.velocity;
        if (triggerState == TriggerState.Enter)
        {
            float windSpeed = windVelocity.magnitude;
            // Enter multiplies by wind speed times the config factor plus one, and Exit divides by
            // the same amount. Speed 2 with factor 0.5 doubles the value and the exit halves it,
            // so the two cancel when the wind's speed is the same at both moments.
            m_damageFactor *= windSpeed*TSingleton<ChemicalSystem>.Instance.Config.Velocity2DamageFactor + 1;
            m_curRotateVelocity *= windSpeed* TSingleton<ChemicalSystem>.Instance.Config.Velocity2RotateFactor + 1;
            controller.SetSpeed(m_curRotateVelocity);
        }
        else if (triggerState == TriggerState.Exit)
        {
            float windSpeed = windVelocity.magnitude;
            m_damageFactor /= windSpeed * TSingleton<ChemicalSystem>.Instance.Config.Velocity2DamageFactor + 1;
            m_curRotateVelocity /= windSpeed * TSingleton<ChemicalSystem>.Instance.Config.Velocity2RotateFactor + 1;
            controller.SetSpeed(m_curRotateVelocity);
        }
    }

    public override void DestroyTrap(bool isSold)
    {
        base.DestroyTrap(isSold);
        if (sfxSource != null)
        {
            TMonoSingleton<AudioManager>.Instance.StopSFX(ref sfxSource);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (sfxSource != null)
        {
            TMonoSingleton<AudioManager>.Instance.StopSFX(ref sfxSource);
        }
    }
}
