/*
 * Enemy skill that spawns enemies on road tiles around its owner. Condition fires when any road
 * tile lies near the owner's grid cell, and it fills the candidate list at that point. After a
 * PreSkillDuration stage, the second stage's clip calls summonDragon at 0.3. That call spawns
 * Config.EnemyID on a random candidate, heading to a random end point. It then sets the stage's
 * NextStageIndex to 2 while summons remain, or to -1 once Config.Count is reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySkill_SummonDragon : EnemySkillBase
{
    private readonly EnemySkill_SummonDragonConfig Config;
    /// <summary>
    /// Reset in OnStartWork, so each use of the skill counts its summons from zero.
    /// </summary>
    private int m_summonCount = 0;
    private List<Vector2Int> m_summonPosList = new List<Vector2Int>();

    public EnemySkill_SummonDragon()
    {
        Config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_SummonDragonConfig>();

        skillStages = new SkillStage[]
        {
            new SkillStage(1, 2, null, new SkillClip(duration:Config.PreSkillDuration), null),
            new SkillStage(2, -1, new SkillClip(duration:Config.SummonInterval), new SkillClip(duration:Config.Duration,animationName:"Skill01",skillEvent:new SkillEvent(0.3f,summonDragon)), new SkillClip(duration:0.1f))
        };
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        m_summonCount = 0;
    }

    protected override bool Condition()
    {
        Vector2Int humanGridPos;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out humanGridPos);
        // If the owner stands outside the grid, the skill is not used.
        if (!humanGridPos.IsValid())
            return false;
        // Offsets run from -Range up to Range-1. For example, Range 2 checks -2..1 on each axis,
        // which is 15 cells once the owner's own cell is skipped.
        for (int x = -Config.Range; x < Config.Range; x++)
        {
            for (int y = -Config.Range; y < Config.Range; y++)
            {
                if (x == 0 && y == 0) continue;
                Vector2Int checkPos = new Vector2Int(x, y) + humanGridPos;
                bool valid;
                TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, checkPos, out valid);
                // Out-of-map cells are skipped before the tile array is indexed.
                if (!valid) continue;
                var tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
                if (tiles[checkPos.x, checkPos.y].IsRoad)
                {
                    // The list is filled at the first road hit, so summonDragon always has at
                    // least one candidate.
                    findSummonPos();
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs the same scan as Condition but without stopping early, so every road cell in range is
    /// collected.
    /// </summary>
    private void findSummonPos()
    {
        m_summonPosList.Clear();
        Vector2Int humanGridPos;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out humanGridPos);
        for (int x = -Config.Range; x < Config.Range; x++)
        {
            for (int y = -Config.Range; y < Config.Range; y++)
            {
                if (x == 0 && y == 0) continue;
                Vector2Int checkPos = new Vector2Int(x, y) + humanGridPos;
                bool valid;
                TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, checkPos, out valid);
                if (!valid) continue;
                var tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
                if (tiles[checkPos.x, checkPos.y].IsRoad)
                {
                    m_summonPosList.Add(checkPos);
                }
            }
        }
    }

    private void summonDragon()
    {
        var endPoints = GlobalInfos.Get<List<Vector2Int>>(TerrainAttribute.EndPoints);
        // Integer Random.Range excludes its maximum, so both indices stay within their lists.
        int spawnPosIndex=Random.Range(0, m_summonPosList.Count);
        int dragPosIndex = Random.Range(0,endPoints.Count);
        TSingleton<EnemyGenerator>.Instance.Generate(Config.EnemyID, m_summonPosList[spawnPosIndex], endPoints[dragPosIndex]);
        m_summonCount++;
        // With Count 3, the first two summons keep the stage repeating and the third ends it.
        if (m_summonCount >= Config.Count)
        {
            skillStages[1].NextStageIndex = -1;
        }
        else
        {
            skillStages[1].NextStageIndex = 2;
        }
    }
}
