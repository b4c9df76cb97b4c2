/*
 * Ice element that lowers any ITemperature by IceTemperature per second. Against fire it loses
 * intensity scaled by the fire's intensity.
 */
using UnityEngine;
using RealScene;

public class Ice : ElementBase, IReact
{
    public void React(TriggerState triggerState, ChemicalElementBase element)
    {
        var temperature = element as ITemperature;
        temperature?.Conduct(-TSingleton<ChemicalSystem>.Instance.Config.IceTemperature * Time.deltaTime);

        if (element is Fire)
        {
            reactWithFire(element as Fire);
        }
    }

    private void reactWithFire(Fire fire)
    {
        // For example, IceMeltFactor 1 with fire intensity 2 removes 2 per second, so ice at 1 is
        // flagged after 0.5 s.
        intensity -= TSingleton<ChemicalSystem>.Instance.Config.IceMeltFactor * Time.deltaTime * fire.intensity;
        if (intensity < 0)
        {
            destroyFlag = true; 
            return;
        }

    }
}
