/*
 * Fire element reactions. Fire ignites any ICombustible on enter or stay, raises any ITemperature
 * by TemperatureConductFactor per second, and loses intensity while touching water or ice.
 */
using UnityEngine;
using RealScene;


/// <summary>
/// 元素类型：火焰
/// </summary>
public class Fire : ElementBase, IReact,IMovable
{
    

    public void React(TriggerState triggerState, ChemicalElementBase element)
    {
        var combustible = element as ICombustible;
        if (combustible != null && triggerState != TriggerState.Exit)
            combustible.Burn(this);

        var temperature = element as ITemperature;
        if (temperature != null)
        {
            // The factor comes from config record 1. For example, factor 10 at 0.02 s adds 0.2 per
            // reaction.
            var temperatureConductFactor = TSingleton<CfgManager>.Instance.GetTable<ChemicalSystemConfigTable>().GetRecord(1).TemperatureConductFactor;
            temperature.Conduct(temperatureConductFactor * Time.deltaTime);
        }
        // 如果是水或者是冰
        if (element is Water || element is Ice)
        {
            reactWithWater();
        }
    }
    /// <summary>
    /// 火焰和风反应
    /// </summary>
    public void Move(TriggerState triggerState, Wind wind)
    {
        // Only passes the wind contact on to OnWind listeners.
        OnWind?.Invoke(triggerState, wind);
       
    }
    /// <summary>
    /// 火焰和水反应
    /// </summary>
    private void reactWithWater()
    {
        var fireFadeRate = TSingleton<CfgManager>.Instance.GetTable<ChemicalSystemConfigTable>().GetRecord(1).FireFadeRate;
        // For example, with FireFadeRate 0.5, intensity 1 drops below zero after just over 2 s of
        // contact and sets destroyFlag.
        intensity -= fireFadeRate * Time.deltaTime;
        if (intensity < 0)
        {
            destroyFlag = true;
        }
    }
}
