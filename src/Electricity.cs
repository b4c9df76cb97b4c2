/*
 * Electricity element that hands itself to any IConductive element or material it touches.
 */
using UnityEngine;
using RealScene;

public class Electricity : ElementBase, IReact
{
    public void React(TriggerState triggerState, ChemicalElementBase element)
    {
        var conductive = element as IConductive;
        conductive?.Conduct(this);
    }
}
