/*
 * Combustible wood. Each fire contact raises OnBurn, and the first one attaches a Fire element and
 * sets temperature to the configured maximum. The fire element's destruction, or an explicit
 * Extinguish, stops burning and resets temperature to 0.
 */
using UnityEngine;
using RealScene;

public class Wood : MaterialBase, ICombustible
{
    private ElementBase m_fire;

    public float Temperature { get; set; }

    public bool IsBurned { get; private set; }

    public void Burn(Fire fire)
    {
        OnBurn?.Invoke(fire);
        if (IsBurned)
            return;
        IsBurned = true;
        m_fire = TSingleton<ChemicalSystem>.Instance.AttachElement(ElementType.Fire, this);
        m_fire.OnDestroy += () =>
        {
            Extinguish();
        };
        Temperature = TSingleton<ChemicalSystem>.Instance.Config.TemperatureRange.y;
        OnTemperature?.Invoke(Temperature);
    }

    public void Extinguish()
    {
        // The guard makes the OnDestroy callback do nothing after an explicit Extinguish.
        if (!IsBurned)
            return;
        IsBurned = false;
        RemoveAttachElement(m_fire);
        OnExtinguish?.Invoke();
        Temperature = 0;
        OnTemperature?.Invoke(Temperature);
    }
}
