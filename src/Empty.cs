/*
 * Element type with no reactions, so its container's React does nothing.
 */
using UnityEngine;
using RealScene;

public class Empty : ElementBase
{
    
}
