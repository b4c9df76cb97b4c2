/*
 * Lets a tile spawn enemies. While initialised, it listens for the global GenEnemy event and
 * accepts only events for its own origin cell that carry a valid target. It then runs a coroutine
 * on the tile that spawns the queued enemies one by one and announces DeactiveStartPoint when they
 * run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TA_GenEnemy : ATileAbility
{
    public TA_GenEnemy(_Tile tile) : base(tile)
    {

    }

    public override void Init(Dictionary<string, string> args)
    {
        // Every tile with this ability receives each GenEnemy event, so the handler filters by
        // cell.
        TSingleton<EventManager>.Instance.AddEventListener<Vector2Int, Rounds.EnemyGenInfo, bool>(EnemyEvent.GenEnemy, GenEnemy);
    }

    public override void Refresh()
    {

    }

    public override void Reset()
    {

    }

    public override void Destroy()
    {
        TSingleton<EventManager>.Instance.RemoveEventListener<Vector2Int, Rounds.EnemyGenInfo, bool>(EnemyEvent.GenEnemy, GenEnemy);
    }

    private bool GenEnemy(Vector2Int index, Rounds.EnemyGenInfo genInfo)
    {
        if (index != tile.OriginCenterGridIndex)
        {
            return false;
        }
        if (!genInfo.Target.IsValid())
        {
            return false;
        }

        Debug.Log(tile + ": gen enemey in " + index);

        tile.StartCoroutine(GenEnemyCoroutine(genInfo));

        return true;
    }
    private IEnumerator GenEnemyCoroutine(Rounds.EnemyGenInfo genInfo)
    {
        // The order and number of enemies are fixed when spawning starts; GenSpeed and Target are
        // still read from genInfo on every step.
        var enemyGenQueue = genInfo.GetEnemyQueueTemp();

        while (enemyGenQueue.Count > 0)
        {
            int enemyID = enemyGenQueue.Dequeue();
            TSingleton<EnemyGenerator>.Instance.Generate(enemyID, tile.OriginCenterGridIndex, genInfo.Target, tile.transform);
            // The wait follows every spawn, including the last, so DeactiveStartPoint fires
            // GenSpeed seconds after the final enemy.
            yield return new WaitForSeconds(genInfo.GenSpeed);
        }

        TSingleton<EventManager>.Instance.DispatchEvent(LevelLogicEvent.DeactiveStartPoint);

    }
}
