/*
 * Tile kinds as bit values, each labelled through a Description attribute.
 */
using System.ComponentModel;
using UnityEngine;

public enum _TileType
{
    [Description("空白"),]
    Null = 0,

    [Description("路面"),]
    Road = 1 << 0,
    [Description("水面")]
    Water = 1 << 1,
    [Description("普通墙")]
    NormalWall = 1 << 8,
    [Description("装饰墙")]
    DecorativeWall = 1 << 9,
    /// <summary>
    /// 3 &lt;&lt; 8 = 768 = NormalWall | DecorativeWall, so a test for either wall bit also matches
    /// StartPoint.
    /// </summary>
    [Description("起点")]
    StartPoint = 3 << 8,
    [Description("终点")]
    GoalPoint = 1 << 10,
    /// <summary>
    /// 5 &lt;&lt; 8 = 1280 = GoalPoint | NormalWall.
    /// </summary>
    [Description("轨迹")]
    Track = 5 << 8,
    [Description("移动墙")]
    MoveWall = 1 << 16,
}
