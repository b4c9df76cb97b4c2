/*
 * Starts a level by creating a T through reflection, passing the map and round data as constructor
 * arguments, and keeping it as the current logic.
 */
using System;
using UnityEngine;

public class _LevelManager : TMonoSingleton<_LevelManager>
{
    private ALevelLogic CurrLeveLogic;
    public void StartLevel<T>(MapData mapData, RoundData roundData) where T : ALevelLogic{
        CurrLeveLogic = (ALevelLogic)Activator.CreateInstance((typeof(T)), mapData, roundData);
    }
}
