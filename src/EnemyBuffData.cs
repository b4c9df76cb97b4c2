/*
 * Serializable parameter sets that EnemyChemistryReceiver reads from a chemical effect's
 * BuffDataPack, using config values when the pack is missing.
 */
using System;
using UnityEngine;

[Serializable]
public class PoisonBuffData
{
    public float  DecelerationRate;
    public float  Damage;
    public float  Duration;
}

[Serializable]
public class BurnBuffData
{
    public float Damage;
    public float Duration;
    public TrapBase Trap;
}

[Serializable]
public class ElectricBuffData
{
    public float Duration;
    public float ShockDuration;
    public float Probability;
}
