/*
 * Serializable pair of a detail type with its level-one and level-two texts.
 */
using System;
using UnityEngine;

[Serializable]
public class TrapDetailInfoData
{
    public TrapDetailType type;
    public string lv1;
    public string lv2;
}
