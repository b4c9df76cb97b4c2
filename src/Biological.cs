/*
 * A living material that responds to fire, electricity, poison and cold. Each handler raises its
 * event and updates temperature or a status flag. For fire, electricity and poison, only the first
 * contact attaches an element from ChemicalSystem, and that element's OnDestroy callback clears
 * the state again. Events still fire while the status is already set, so listeners hear every
 * repeated contact.
 */
using UnityEngine;
using RealScene;

public class Biological : MaterialBase, ITemperature, IConductive, IPoisonable, ICombustible, IFrozen
{
    private ElementBase m_fire;
    public float Temperature { get; set; }

    public bool IsElectrical { get; private set; }

    public bool IsPoison { get; private set; }

    public bool IsBurned { get; private set; }

    public bool IsFrozen { get; set; }

    public void Burn(Fire fire)
    {
        // Thawing first makes OnMelt fire and clears IsFrozen before the temperature jumps to the
        // top of the configured range.
        if (IsFrozen)
            Melt();
        Temperature = TSingleton<ChemicalSystem>.Instance.Config.TemperatureRange.y;
        OnTemperature?.Invoke(Temperature);
        OnBurn?.Invoke(fire);
        if (IsBurned)
            return;
        IsBurned = true;
        m_fire = TSingleton<ChemicalSystem>.Instance.AttachElement(ElementType.Fire, this);
        // When the attached fire element is destroyed, the body stops burning through Extinguish.
        m_fire.OnDestroy += () =>
        {
            Extinguish();
        };

    }

    public void Extinguish()
    {
        // The guard makes a second call do nothing, such as the OnDestroy callback arriving after
        // a direct Extinguish.
        if (!IsBurned)
            return;
        IsBurned = false;
        RemoveAttachElement(m_fire);
        OnExtinguish?.Invoke();
        Temperature = 0;
        OnTemperature?.Invoke(Temperature);
    }

    public void Conduct(float deltaTemperature)
    {
        Temperature += deltaTemperature;
        OnTemperature?.Invoke(Temperature);
    }

    public void Conduct(Electricity electricity)
    {
        OnConductElectricity?.Invoke(electricity);
        if (IsElectrical)
            return;
        IsElectrical = true;
        // The lambda captures this local element, so the same instance is removed when it is
        // destroyed.
        ElementBase element =  TSingleton<ChemicalSystem>.Instance.AttachElement(ElementType.Electricity, this);
        element.OnDestroy += () =>
        {
            IsElectrical = false;
            RemoveAttachElement(element);
        };
    }

    public void GetPoison(Poison poison)
    {
        OnPoison?.Invoke(poison);
        if (IsPoison)
            return;
        IsPoison = true;
        ElementBase element = TSingleton<ChemicalSystem>.Instance.AttachElement(ElementType.Poison, this);
        element.OnDestroy += () =>
        {
            IsPoison = false;
            RemoveAttachElement(element);

        };
    }

    public void Frozen()
    {
        if (IsFrozen)
            return;
        IsFrozen = true;
       
        OnFrozen?.Invoke();
        // Freezing drops the temperature to the bottom of the configured range, while Melt and
        // Extinguish reset it to 0.
        Temperature = TSingleton<ChemicalSystem>.Instance.Config.TemperatureRange.x;
        OnTemperature?.Invoke(Temperature);
    }

    public void Melt()
    {
        if (!IsFrozen)
            return;
        IsFrozen = false;
        OnMelt?.Invoke();
        Temperature = 0;
        OnTemperature?.Invoke(Temperature);
    }

}
