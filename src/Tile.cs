using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地块类型
/// </summary>
public enum TileType
{
    /// <summary>
    /// 道路
    /// </summary>
    Road,
    /// <summary>
    /// 水
    /// </summary>
    Water,
    /// <summary>
    /// 可置换状态的墙
    /// </summary>
    NormalWall,
    /// <summary>
    /// 不可置换的墙
    /// </summary>
    DecorativeWall,
    /// <summary>
    ///  空天
    /// </summary>
    Sky,
}

/// <summary>
/// 地块
/// </summary>
public class Tile
{
    /// <summary>
    /// 左右前后四个方向
    /// </summary>
    private static Vector3[] wallDiractions = new Vector3[] 
    {
        Vector3.forward,
        Vector3.right,
        Vector3.back,
        Vector3.left
    };
    /// <summary>
    /// 获得 左右前后方向向量 的 下标，不是左右前后则返回 -1
    /// </summary>
    public static int GetWallDiractionIndex(Vector3 v3) {
        // Index order matches isHold_Wall: 0 north (forward), 1 east, 2 south, 3 west. Comparison
        // is Vector3 ==, which tolerates tiny float error, so a rotated transform.forward still
        // matches.
        for (int i = 0; i < wallDiractions.Length; i++)
        {
            if (v3 == wallDiractions[i]) {
                return i;
            }
        }
        // Callers pass this straight into array indexing, so a diagonal or vertical vector makes
        // IsHold_Wall index -1 and throw.
        return -1;
    }
    /// <summary>
    /// 获得 左右前后方向向量，入参 为下标，越界则返回 Vector3.Zero
    /// </summary>
    public static Vector3 GetWallDiraction(int index) {
        // Out-of-range indexes yield zero rather than throwing; a zero vector fed back into
        // GetWallDiractionIndex gives -1.
        if (index >= 0 && index < wallDiractions.Length)
        {
            return wallDiractions[index];
        }
        return Vector3.zero;
    }

    public TileType type { get; set; }

    /// <summary>
    /// 方块的障碍权重
    /// 0-1
    /// </summary>
    public float ObstacleWeight { get; set; }

    public Vector3 TilePosition;
    /// <summary>
    /// 是否是水
    /// </summary>
    public bool IsWater => type == TileType.Water;
    /// <summary>
    /// 是否是空天
    /// </summary>
    public bool IsSky => type == TileType.Sky;
    /// <summary>
    /// 是否是   可用的道路
    /// </summary>
    public bool IsRoad => type == TileType.Road && !IsTrack;
    /// <summary>
    /// 是否是墙     可置换的墙  +  不可置换的墙
    /// </summary>
    public bool IsWall => type == TileType.NormalWall || type == TileType.DecorativeWall;
    /// <summary>
    /// 是否是可置换的墙
    /// </summary>
    public bool IsReplaceWall => type == TileType.NormalWall;
    /// <summary>
    /// 是否是轨道
    /// </summary>
    public bool IsTrack { get; set; }

    /// <summary>
    /// 墙陷阱能否覆盖此方块
    /// </summary>
    public bool CanWallTrapOver => type == TileType.Road || type == TileType.Water;

    #region 墙类型地块，是否固定的墙  
    /// <summary>
    /// 墙类型地块，是否固定的墙  
    /// 依次：北  东 南 西
    /// </summary>
    private bool[] isHold_Wall = new bool[] { true, true, true, true };

    /// <summary>
    /// 查询 墙类型地块 是否固定的墙
    /// </summary>
    /// <returns></returns>
    public bool IsHold_Wall(int side)
    {
        // Any non-NormalWall tile without a moving block reports every side as fixed, so the
        // per-side array only matters for NormalWall tiles.
        if (type != TileType.NormalWall && moveTile == null) // 地基  必然有墙
        {
            return true;
        }
        else if(moveTile != null)
        {
            // A linked moving block overrides the tile's own sides, even on a NormalWall.
            return moveTile.IsHold_Wall(side);
        }

        return isHold_Wall[side];
    }
    public bool IsHold_Wall(Vector3 diraction)
    {
        return IsHold_Wall(GetWallDiractionIndex(diraction));
    }
    public void SetIsHold_Wall(int side, bool b)
    {
        // Writes are forwarded to the moving block whenever one is linked, matching how reads
        // resolve; otherwise the tile's own array is written.
        if (moveTile != null)
        {
            moveTile.SetIsHold_Wall(side ,b);
            return;
        }
        isHold_Wall[side] = b;
    }
    public void SetIsHold_Wall(Vector3 diraction, bool b)
    {
        SetIsHold_Wall(GetWallDiractionIndex(diraction), b);
    }
    #endregion

    /// <summary>
    /// 连接的方块（前后左右）
    /// </summary>
    public List<Tile> connectedTiles = new List<Tile>();

    #region 伤害   地块，非移动地块  
    /// <summary>
    /// 记录  地块的   伤害
    /// 值一直更新
    /// </summary>
    public float Damage;
    /// <summary>
    /// 记录是否拥有伤害
    /// 不会销毁
    /// </summary>
    public bool hasDamage => Damage > 0;
    #endregion

    #region 移动地块
    // 这个方块是否正在被移动，比如玩家或者物块
    public bool isHold;
    // 可容纳物块
    public bool isContainer;
    // 检查是否已损坏
    public bool IsBroken;

    /// <summary>
    /// 如果是移动地块，上面就可能装着 移动墙预制体
    /// </summary>
    public MoveTile moveTile;
    #endregion

    /// <summary>
    /// 制作位置(建造位置)
    /// </summary>
    public Vector3 CraftPos => TilePosition + Vector3.up * GlobalInfos.Get<float>(TerrainAttribute.HalfSize);
    /// <summary>
    /// 墙体位置(墙置换位置)
    /// </summary>
    public Vector3 WallPos => TilePosition + Vector3.up * GlobalInfos.Get<float>(TerrainAttribute.Size);

}
