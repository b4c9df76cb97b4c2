/*
 * Water raises any ITemperature it touches by TemperatureConductFactor per second. When
 * electricity touches it, it spawns one Electricity element over its collider's bounds. It ignores
 * further electricity until that element is destroyed, then clearElectricity lets the next contact
 * spawn a new one.
 */
using UnityEngine;
using RealScene;

/// <summary>
/// 元素类型：水
/// </summary>
public class Water : ElementBase, IConductive, IReact
{
    /// <summary>
    /// 这个元素是水，它的子元素是电
    /// </summary>
    public Electricity Electricity { get; private set; }
    /// <summary>
    /// 当有电接触过水时，is electrical 变为 true，反之当电全部消失之后返回 false 
    /// </summary>
    public bool IsElectrical { get; private set; }
    /// <summary>
    /// 电接触到水
    /// </summary>
    public void Conduct(Electricity electricity)
    {
        // 当这个电第二次接触这个容器的时候
        if (IsElectrical)
            return;

        //重新创建一个电元素
        IsElectrical = true;
        // Created with the water collider's bounds and transform and cast to Electricity.
        Electricity = TSingleton<ChemicalSystem>.Instance.CreateElement(ElementType.Electricity, collider.bounds, collider.transform) as Electricity;
        // Clearing on destroy lets a later electric contact spawn a fresh element.
        Electricity.OnDestroy += clearElectricity;
    }



    /// <summary>
    /// 水和任意元素碰撞
    /// </summary>
    public void React(TriggerState triggerState, ChemicalElementBase element)
    {
        var temperature = element as ITemperature;
        if (temperature != null)
        {
            var temperatureConductFactor = TSingleton<CfgManager>.Instance.GetTable<ChemicalSystemConfigTable>().GetRecord(1).TemperatureConductFactor;
            temperature.Conduct(temperatureConductFactor * Time.deltaTime);
        }
    }


   
    private void clearElectricity()
    {
        IsElectrical = false;
        Electricity = null;
    }
}
