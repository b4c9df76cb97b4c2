/*
 * Spawns the enemies for a trap test. Init borrows the game enemy generator's root node, and
 * Startup replaces any running Tick coroutine, which is hosted on the TrapTestManager. Tick
 * releases enemies in rounds from a private copy of the spawn counts until every count is used up.
 * Generate loads each enemy asynchronously, parents it under the root and starts it at its born
 * point. Clear stops the coroutine and destroys the root with all its enemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 陷阱测试中的敌人生成器
/// </summary>
public class TrapTestEnemyGenerator : TSingleton<TrapTestEnemyGenerator>
{
    private GameObject enemyRoot;
    private TrapTestEnemyGenerator() { }
    public void Init()
    {
        // A destroyed root compares equal to null under Unity's == operator, so after Clear the
        // next Init fetches the root again.
        if(enemyRoot == null)
        {
            // The kids' root is the game's, which the traps put a kid back under.
            TSingleton<EnemyGenerator>.Instance.Init();
            enemyRoot = TSingleton<EnemyGenerator>.Instance.enemyRoot;
        }
    }

    private Coroutine tickCorou;
    public void Startup(EnemyGeneratorInfo enemyGeneratorInfo, EnemyInfo enemyInfo)
    {
        if (enemyGeneratorInfo == null)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("无怪物生成信息");
            return;
        }
        // Only one Tick runs at a time; a new Startup stops the previous one first.
        if (tickCorou != null)
        {
            TSceneSingleton<TrapTestManager>.Instance.StopCoroutine(tickCorou);
        }

        tickCorou = TSceneSingleton<TrapTestManager>.Instance.StartCoroutine(Tick(enemyGeneratorInfo, enemyInfo));
    }

    public IEnumerator Tick(EnemyGeneratorInfo enemyGeneratorInfo, EnemyInfo enemyInfo)
    {
        // Together the two waits delay the first round by the full Interval, split 60 and 40
        // percent.
        yield return new WaitForSeconds(enemyGeneratorInfo.Interval * 0.6f);

        yield return new WaitForSeconds(enemyGeneratorInfo.Interval * 0.4f);

        //第一次生成时用到的临时容器
        List<List<Vector2Int>> tempEnemies = new List<List<Vector2Int>>();
        enemyGeneratorInfo.EnemyNum.ForEach(list =>
        {
            List<Vector2Int> temp = new List<Vector2Int>();
            list.ForEach(item =>
            {
                temp.Add(item);
            });
            tempEnemies.Add(temp);
        });

        while (true)
        {
            // point counts born points across all groups and indexes the spawn lists, while target
            // counts groups and indexes TargetPoint; each round spawns at most one enemy per born
            // point.
            int point = 0;
            int target = 0;
            //遍历所有出生点
            foreach (List<Vector2Int> item in enemyGeneratorInfo.BornPoint)
            {
                //遍历列表,将敌人推送到该出生点
                foreach (Vector2Int item2 in item)
                {
                    if (tempEnemies[point].Count != 0)
                    {
                        // y is the remaining count and x is carried along unchanged. With a count
                        // of 3 a point spawns in three rounds; a count of 0 or less still spawns
                        // once, because the entry is only removed after Generate.
                        int leftNum = tempEnemies[point][0].y - 1;
                        int temp = tempEnemies[point][0].x;
                        Generate(enemyInfo, item2, enemyGeneratorInfo.TargetPoint[target]);
                        if (leftNum <= 0)
                        {
                            //移除该列表顶端的敌人
                            tempEnemies[point].RemoveAt(0);
                        }
                        else
                        {
                            tempEnemies[point][0] = new Vector2Int(temp, leftNum);
                        }
                    }
                    point++;
                }
                target++;
            }

            //表明生成器用光所有怪,退出
            bool isFin = true;
            foreach (var item in tempEnemies)
            {
                if (item.Count != 0)
                {
                    isFin = false;
                    break;
                }
            }
            if (isFin)
            {
                break;
            }

            // The wait comes after the empty check, so no delay follows the last round.
            yield return new WaitForSeconds(enemyGeneratorInfo.BornSpeed);
        }
    }

    public void Generate(EnemyInfo enemyInfo, Vector2Int bornPoint, Vector2Int targetPoint)
    {
        // The prefab is always the one of enemy record 1; the stats come from enemyInfo.
        TSingleton<AssetsManager>.Instance.InstantiateAsync(TSingleton<CfgManager>.Instance.GetTable<EnemyInfoTable>().GetRecord(1).Res, (GameObject go) =>
        {
            if (go == null)
            {
                return;
            }

            //获得怪物载体节点
            go.transform.SetParent(enemyRoot.transform, true);
            EnemyController enemy = go.GetComponent<EnemyController>();

            //放置怪物到出生点
            TSingleton<EnemyShow>.Instance.Display(-1, enemy, TSceneSingleton<TerrainManager>.Instance.GridIndex2Position(bornPoint), () =>
             {
                 // The position is set again when the display callback runs, before the enemy is
                 // initialised with its path and the current level mode.
                 go.transform.position = TSceneSingleton<TerrainManager>.Instance.GridIndex2Position(bornPoint);
                 enemy.Init(enemyInfo, bornPoint, targetPoint, TMonoSingleton<LevelManager>.Instance.CurrentLevelMode.ToString());
             });
        });
    }

    public void Clear()
    {
        if(tickCorou != null)
        {
            TSceneSingleton<TrapTestManager>.Instance.StopCoroutine(tickCorou);
        }
        if (enemyRoot == null)
        {
            return;
        }

        // Deactivated first, so no enemy ticks on a cleared terrain before the end of the frame.
        enemyRoot.SetActive(false);
        // Children go last to first, so the remaining indexes stay valid if a destroyed child
        // leaves the root at once.
        for (int i = enemyRoot.transform.childCount - 1; i >= 0; i--)
        {
            var temp =  enemyRoot.transform.GetChild(i).gameObject;
            TSingleton<AssetsManager>.Instance.DestroyGameobject(temp);
        }
        GameObject.Destroy(enemyRoot);
    }
}
