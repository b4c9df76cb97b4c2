/*
 * Singleton with the per-level trap state. It holds the TrapMap grid, sized to the terrain tiles,
 * and builds trap prefabs under a shared TrapRoot. It keeps pools by prefab name and tracks how
 * many of each trap ID may still be placed, based on the level limitation table, where -1 means no
 * limit. Init must run before TrapBase registers tiles, since that indexes TrapMap. Clear empties
 * the pools, the map, the counts and the fan queue, and destroys TrapRoot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrapManager : TSingleton<TrapManager>
{
    /// <summary>
    /// One unit per terrain tile, using the same indices as the Tiles array.
    /// </summary>
    public TrapMapUnit[,] TrapMap;

    Dictionary<string, GameObjectPool> poolList = new Dictionary<string, GameObjectPool>();
    GameObject trapRoot;

    /// <summary>
    /// Remaining placements per trap ID, filled in on first use. A value of -1 means no limit.
    /// </summary>
    Dictionary<int, int> trapNum = new Dictionary<int, int>();

    private TrapInfoTable trapInfoTable;
    private TrapLimitationInfoTable trapLimitationInfoTable;

    public float TrapSell { get; private set; }

    private TrapManager()
    {
        trapInfoTable = TSingleton<CfgManager>.Instance.GetTable<TrapInfoTable>();
        trapLimitationInfoTable = TSingleton<CfgManager>.Instance.GetTable<TrapLimitationInfoTable>();
        TrapSell = TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").TrapSell;
    }

    public void Init()
    {
        TrapMap = new TrapMapUnit[GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles).GetLength(0), GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles).GetLength(1)];
        for (int i = 0; i < TrapMap.GetLength(0); i++)
        {
            for (int j = 0; j < TrapMap.GetLength(1); j++)
            {
                TrapMap[i, j] = new TrapMapUnit();
            }
        }
    }

    public GameObject GetTrap(int trapID)
    {
        var resPath = TSingleton<CfgManager>.Instance.GetTable<TrapInfoTable>().GetRecord(trapID).Res;
        var prefab = TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(resPath);
        if (prefab == null)
        {
            return null;
        }
        // The instance is parented under TrapRoot and given its config right away, so Info is set
        // before placement. The result is null if the prefab is not cached.
        var trap = GameObject.Instantiate(prefab, GetTrapRoot());
        trap.GetComponent<TrapBase>().SetID(trapID);
        return trap;
    }
    
    public Transform GetTrapRoot()
    {
        // Reuses the cached root, then an existing object named TrapRoot, and only then creates
        // one.
        if (trapRoot == null)
        {
            trapRoot = GameObject.Find("TrapRoot");
            if (trapRoot == null)
            {
                trapRoot = new GameObject("TrapRoot");
            }
        }

        return trapRoot.transform;
    }

    public GameObjectPool GetPool(GameObject prefab)
    {
        // Pools are keyed by prefab name, so different prefabs with the same name share one pool.
        if (!poolList.ContainsKey(prefab.name))
        {
            poolList[prefab.name] = new GameObjectPool(prefab);
        }
        return poolList[prefab.name];
    }

    public void Clear()
    {
        Fan.TrapQueue.Clear();
        GameObject.Destroy(trapRoot);
        foreach (var item in poolList)
        {
            item.Value.Clear();
        }
        poolList.Clear();
        for (int i = 0; i < TrapMap.GetLength(0); i++)
        {
            for (int j = 0; j < TrapMap.GetLength(1); j++)
            {
                TrapMap[i, j].Clear();
            }
        }

        trapNum.Clear();
    }

    public void PlayEffect(GameObjectPool effectPool, Vector3 position)
    {
        var effect = effectPool.Pop();
        effect.transform.position = position;
        effect.SetActive(true);
        var ps = effect.GetComponent<ParticleSystem>();
        ps.Play();
        // The effect goes back to the pool after the particle system's main duration.
        TMonoSingleton<TimeManager>.Instance.AddTimer(ps.main.duration, (float dt) => { effectPool.Push(effect); });
    }

    //每个关卡陷阱数量
    public int GetTrapLimitation(int trapID)
    {
        // The table uses level numbers starting at 1, so index 0 looks up level 1. A record for
        // level -1 acts as the fallback for every level. If neither exists the result is -1,
        // meaning no limit.
        var currentLevelID = TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 1;
        var limitation = trapLimitationInfoTable.GetRecord(currentLevelID, trapID);
        if (limitation == null)
        {
            limitation = trapLimitationInfoTable.GetRecord(-1, trapID);
        }
        if (limitation != null)
        {
            return limitation.Limitation;
        }

        return -1;
    }

    public int GetTrapRemainder(int trapID)
    {
        if (!trapNum.ContainsKey(trapID))
        {
            // The first query for an ID seeds its count from the level limitation.
            trapNum.Add(trapID, GetTrapLimitation(trapID));
        }

        return trapNum[trapID];
    }

    public bool ReduceTrapNum(int trapID)
    {
        var num = GetTrapRemainder(trapID);
        // Example with a limit of 3: three placements leave 0, and the fourth returns false. A
        // count of -1 is never decreased.
        if (num <= 0 && num != -1)
        {
            return false;
        }

        if (num != -1)
        {
            trapNum[trapID]--;
        }

        return true;
    }

    public bool IncreaseTrapNum(int trapID)
    {
        // IDs that were never counted and IDs with no limit are left alone. Example: limit 3 with
        // 1 left becomes 2.
        if (!trapNum.ContainsKey(trapID))
        {
            return false;
        }

        var limit = GetTrapLimitation(trapID);
        if (trapNum[trapID] > limit || trapNum[trapID] == -1)
        {
            return false;
        }

        trapNum[trapID]++;

        return true;
    }
}

/// <summary>
/// One tile's traps: one ground slot and four wall slots.
/// </summary>
public class TrapMapUnit
{
    public TrapBase GroundTrap;
    public TrapBase[] WallTrap = new TrapBase[4];

    public void Clear()
    {
        GroundTrap = null;
        for (var i = 0; i < WallTrap.Length; i++)
        {
            WallTrap[i] = null;
        }
    }

    public void SetTrap(TrapBase trap, TrapType type, bool isPlace)
    {
        if (type.Contains(TrapType.OnWall))
        {
            // The wall slot is chosen from the trap's forward direction. Removing a trap clears
            // the slot whatever trap is in it.
            var diractionIndex = Tile.GetWallDiractionIndex(trap.transform.forward);
            WallTrap[diractionIndex] = isPlace ? trap : null;
        }
        else
        {
            GroundTrap = isPlace ? trap : null;
        }
    }
}
