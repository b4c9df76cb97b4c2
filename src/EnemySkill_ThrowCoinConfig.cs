/*
 * Tunable coin-throw values: the count as a (10, 15) pair, the throw range and the coin prefab
 * path.
 */
using UnityEngine;

public class EnemySkill_ThrowCoinConfig : ScriptableObject
{
    [Header("撒币数量范围")]
    public Vector2Int CoinCount = new(10, 15);
    [Header("撒币范围")]
    public int ThrowRange = 3;
    [Header("道具路径")]
    public string CoinPath = "Prefabs/Enemies/Items/Coin";
}
