/*
 * Poison element that poisons any IPoisonable it touches, explodes through
 * ChemicalSystem.CreateExplosion on fire contact, and relays wind to OnWind.
 */
using UnityEngine;
using RealScene;

public class Poison : ElementBase, IReact,IMovable
{
    public void React(TriggerState triggerState, ChemicalElementBase element)
    {
        var poisonable = element as IPoisonable;
        poisonable?.GetPoison(this);

        if (element is Fire)
            Explode();
    }
    /// <summary>
    /// 毒元素和风反应
    /// </summary>
    public void Move(TriggerState triggerState, Wind wind)
    {
        OnWind?.Invoke(triggerState, wind);
       
    }
    private void Explode()
    {
        // Flagged for destruction before the explosion is created.
        destroyFlag = true;
        TSingleton<ChemicalSystem>.Instance.CreateExplosion(this);
    }
}
