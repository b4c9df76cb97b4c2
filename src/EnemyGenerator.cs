/*
 * Singleton that spawns enemies from EnemyInfoTable records under one EnemyRoot object and keeps
 * them in EnemyList. Init must run before any Generate or Clear, since both use enemyRoot. Clear
 * destroys that root, so a new Init is needed afterwards. Prefabs load asynchronously, so enemies
 * appear in EnemyList only when the load returns. Remove takes them out, while Clear leaves the
 * list as it is.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敌人生成器
/// </summary>
public class EnemyGenerator : TSingleton<EnemyGenerator>
{
    private EnemyInfoTable enemyInfoTable;

    public List<EnemyController> EnemyList { get; private set; } = new List<EnemyController>();
    private EnemyGenerator()
    {
        enemyInfoTable = TSingleton<CfgManager>.Instance.GetTable<EnemyInfoTable>();
    }

    public GameObject enemyRoot { get; private set; }


    public void Init()
    {
        enemyRoot = new GameObject("EnemyRoot");
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    /// <param name="enemyID">敌人Id</param>
    public void Generate(int enemyID, Vector2Int bornPoint, Vector2Int targetPoint)
    {
        Generate(enemyID, bornPoint, targetPoint, Vector3.zero);
    }
    public void Generate(int enemyID, Vector2Int bornPoint, Vector2Int targetPoint, Vector3 startDir, int DisplayID = -1)
    {
        // The AddEnemy count goes up before loading and is taken back with -1 if the load yields
        // nothing.
        TSingleton<EventManager>.Instance.DispatchUniqueEvent<int, int>(LevelLogicEvent.AddEnemy, enemyID, 1);
        
        var startPos = TSceneSingleton<TerrainManager>.Instance.GridIndex2Position(bornPoint);

        TSingleton<AssetsManager>.Instance.InstantiateAsync(enemyInfoTable.GetRecord(enemyID).Res, startPos, Quaternion.identity, (go) =>
        {
            if (go == null)
            {
                TSingleton<EventManager>.Instance.DispatchUniqueEvent<int, int>(LevelLogicEvent.AddEnemy, enemyID, -1);
                return;
            }
            // 设置出生方向
            if (startDir != Vector3.zero)
            {
                // A zero startDir keeps the identity rotation the object was created with.
                go.transform.forward = startDir;
            }

            EnemyController enemy = go.GetComponent<EnemyController>();
            // The enemy is listed before its display runs. Init and the InitEnemy event only
            // follow the display's callback, after the position is reset to the born cell.
            EnemyList.Add(enemy);
            TSingleton<EnemyShow>.Instance.Display(DisplayID, enemy, TSceneSingleton<TerrainManager>.Instance.GridIndex2Position(bornPoint), () =>
            {
                go.transform.position = TSceneSingleton<TerrainManager>.Instance.GridIndex2Position(bornPoint);
                enemy.Init(enemyInfoTable.GetRecord(enemyID), bornPoint, targetPoint, TMonoSingleton<LevelManager>.Instance.CurrentLevelMode.ToString());
                TSingleton<EventManager>.Instance.DispatchEvent<int, EnemyController>(LevelLogicEvent.InitEnemy, enemyID, enemy);
            });
        }, enemyRoot.transform);
    }

    /// <summary>
    /// 生成敌人，无展示动画
    /// </summary>
    /// <param name="enemyID">敌人Id</param>
    public void Generate(int enemyID, Vector2Int startPoint, Vector2Int targetPoint, Transform startPointTrans)
    {
        // This path skips the display, the AddEnemy count and the InitEnemy event. It places the
        // enemy at startPointTrans and always uses Easy mode.
        TSingleton<AssetsManager>.Instance.InstantiateAsync(enemyInfoTable.GetRecord(enemyID).Res, (go) =>
        {
            if (go == null)
            {
                return;
            }
            go.transform.SetParent(enemyRoot.transform, true);
            EnemyController enemy = go.GetComponent<EnemyController>();
            EnemyList.Add(enemy);

            go.transform.position = startPointTrans.position;
            enemy.Init(enemyInfoTable.GetRecord(enemyID), startPoint, targetPoint, LevelMode.Easy.ToString());
        });
    }

    /// <summary>
    /// 移除
    /// </summary>
    /// <param name="enemy"></param>
    public void Remove(EnemyController enemy)
    {
        if (enemy == null)
        {
            return;
        }
        EnemyList.Remove(enemy);
    }

    /// <summary>
    /// 清空所有敌人
    /// </summary>
    public void Clear()
    {
        // Children are walked from the last index down, so removing one does not shift those still
        // to visit. Each controller gets OnDestroy through SendMessage first.
        for (int i = enemyRoot.transform.childCount - 1; i >= 0; i--)
        {
            var eOG = enemyRoot.transform.GetChild(i).gameObject;
            var eController = eOG.GetComponent<EnemyController>();
            if (eController != null)
            {
                eController.SendMessage("OnDestroy");
            }

            TSingleton<AssetsManager>.Instance.DestroyGameobject(eOG);
        }

        GameObject.Destroy(enemyRoot);
    }

}
