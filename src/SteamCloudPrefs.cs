/*
 * Holds hp and ammo as strings, marked Serializable for the binary save file.
 */
using UnityEngine;
using System;
using Steamworks;

[Serializable]
public class SteamCloudPrefs
{
    public string hp = "";
    public string ammo = "";
}
