/*
 * Metal tracks temperature and conducts electricity. Every contact raises OnConductElectricity.
 * Only a contact while not electrical attaches an Electricity element, and destroying that element
 * clears IsElectrical and detaches it.
 */
using UnityEngine;
using RealScene;

public class Metal : MaterialBase, IConductive, ITemperature
{
    public float Temperature { get; set; }

    public bool IsElectrical { get; private set; }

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
        ElementBase element = TSingleton<ChemicalSystem>.Instance.AttachElement(ElementType.Electricity, this);
        element.OnDestroy += () =>
        {
            IsElectrical = false;
            RemoveAttachElement(element);
        };
    }

}
