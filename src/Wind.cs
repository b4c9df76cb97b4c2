/*
 * Wind element that calls Move with the trigger state on any IMovable it touches.
 * OnWindZoneChanged reports resizes of its zone.
 */
using System;
using UnityEngine;
using RealScene;

/// <summary>
/// 元素类型：风
/// </summary>
public class Wind : ElementBase, IReact
{
    /// <summary>
    /// 风界范围变化时的回调
    /// </summary>
    public Action OnWindZoneChanged { get; set; }

    public void React(TriggerState triggerState, ChemicalElementBase element)
    {
        var movable = element as IMovable;
        movable?.Move(triggerState,this);
       
    }
}
