/*
 * Drives one level from setup to settlement. The constructor loads the level record and generator
 * table. Init registers event listeners, prepares terrain, pathfinding, camera and the per-level
 * managers, and resets the counters. Tick then waits for trap selection and the start event, loads
 * an optional boss, spawns enemies round by round, and finally polls LevelEnd. Enemy events update
 * health and enemy counts, and either zero health or zero remaining enemies leads to OnGameOver.
 * Clear undoes the listeners and manager state.
 */
using ACTDialog;
using Pathfinding;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using RealScene.Level;

public class LevelLogic
{
    #region const parameter
    /// <summary>
    /// Like the other counters below, this is reset in Init rather than in the constructor, and
    /// only this class can write it.
    /// </summary>
    protected int Coins
    {
        get; private set;
    }
    protected int Score
    {
        get; private set;
    }
    protected int CurrentHealth
    {
        get; private set;
    }
    protected int MaxHealth
    {
        get; private set;
    }
    protected int CurrentRound
    {
        get; private set;
    }
    protected int TotalRound
    {
        get; private set;
    }
    protected int TotalComboCount
    {
        get; private set;
    }
    protected int MinVirtualObstacle
    {
        get; private set;
    }
    protected int EnemyTotalCount
    {
        get; private set;
    }
    /// <summary>
    /// Filled only by IncreaseEnemyKillCount for types 0 to 3, and read by CountResult for the
    /// elite and normal totals.
    /// </summary>
    protected Dictionary<EnemyType, int> EnemyKillCount
    {
        get; private set;
    } = new Dictionary<EnemyType, int>();
    /// <summary>
    /// Live count of enemies on the field per enemy ID, kept by ChangeEnemyCount and exposed
    /// through GetValue.
    /// </summary>
    protected Dictionary<int, int> EnemyCount
    {
        get; private set;
    } = new Dictionary<int, int>();
    /// <summary>
    /// Accumulated percentage per buff field name, summed each round by AddBuffs; GetBuff turns an
    /// entry into a multiplier.
    /// </summary>
    protected Dictionary<string, float> EnemyBuffs
    {
        get; private set;
    } = new Dictionary<string, float>();

    protected bool IsStart
    {
        get => isStart;
    }
    protected bool IsOver
    {
        get => isOver;
    }
    private LevelInfo currLevelInfo;
    private EnemyGeneratorInfoTable enemyGeneratorInfoTable;
    /// <summary>
    /// Stays null when the level has no boss record; it is looked up in Tick only after the level
    /// starts.
    /// </summary>
    private BossCommonConfig BossConfig;
    /// <summary>
    /// Written field by field in CountResult just before the GameOver event and the settlement
    /// panel read it.
    /// </summary>
    protected SettlementResult settlementResult;
    /// <summary>
    /// Set by LevelEnd or OnGameOver. It stops further health loss and keeps the win sequence from
    /// being built twice.
    /// </summary>
    private bool isOver;
    protected bool isStart;
    #endregion
    #region Enemy Display
    /// <summary>
    /// Enemies seen for the first time, each paired with its controller, waiting to be introduced
    /// one at a time by SolveEnemyQueue.
    /// </summary>
    private Queue<(int, EnemyController)> NewEnemyQue = new Queue<(int, EnemyController)>();
    #endregion
    #region observer container
    /// <summary>
    /// The same list instance is handed to the trap-selection view in Tick; SetSelectedTraps
    /// replaces its contents in place.
    /// </summary>
    private List<int> selectedTrapIDs = new List<int>();
    #endregion
    #region buff follow current level
    /// <summary>
    /// Born-point markers keyed by grid cell, created on demand by PreviewBornPoint and kept for
    /// the whole level; unused ones are closed, not removed.
    /// </summary>
    private Dictionary<Vector2Int, BornPointController> memory = new Dictionary<Vector2Int, BornPointController>();
    private EnemyController Boss;
    #endregion
    #region final enemy kill sequence
    /// <summary>
    /// The enemy whose death brought EnemyTotalCount to zero; the final-kill camera focuses on it.
    /// </summary>
    private EnemyController m_lastKillEnemy;
    /// <summary>
    /// Built once in LevelEnd; paused and resumed with the level, and stopped in Clear.
    /// </summary>
    private EasyTweener.TweenSequence m_killSequence;
    #endregion
    /// <summary>
    /// Only loads configuration and records the level's new traps in the archive; counters keep
    /// their defaults until Init runs.
    /// </summary>
    public LevelLogic(int levelID)
    {
        currLevelInfo = TSingleton<CfgManager>.Instance.GetTable<LevelInfoTable>().GetRecord(levelID);
        enemyGeneratorInfoTable = TSingleton<CfgManager>.Instance.GetTable<EnemyGeneratorInfoTable>();
        MinVirtualObstacle = currLevelInfo.MinVirtualObstacle;
        MaxHealth = currLevelInfo.MaxHealth;
        foreach (var id in currLevelInfo.NewTraps)
        {
            TSingleton<DataArchive>.Instance.AddNewTrap(id);
        }
    }
    public void InitAvg()
    {
        TMonoSingleton<ActDialogManager>.Instance.LoadAVGView();
    }
    public void Init()
    {
        // Each event registered here has a matching RemoveEvent in Clear, so Init and Clear must
        // be called in pairs.
        TSingleton<EventManager>.Instance.AddEventListener<int>(EnemyEvent.EnterTarget, DescreaseHealth);
        TSingleton<EventManager>.Instance.AddEventListener<EnemyController>(EnemyEvent.EnemyDeath, DescreaseEnenmy);
        TSingleton<EventManager>.Instance.AddEventListener<int[]>(TrapEvent.FinishSelectingTraps, SetSelectedTraps);
        TSingleton<EventManager>.Instance.AddEventListener(LevelLogicEvent.StartLevel, StartLevel);
        TSingleton<EventManager>.Instance.AddEventListener<Enum, object>(LevelLogicEvent.GetValue, GetValue);
        TSingleton<EventManager>.Instance.AddEventListener<int, int>((System.Enum)LevelLogicEvent.AddEnemy, ChangeEnemyCount);
        TSingleton<EventManager>.Instance.AddEventListener<int, EnemyController>((System.Enum)LevelLogicEvent.InitEnemy, InitEnemy);
        TSingleton<EventManager>.Instance.AddEventListener(LevelLogicEvent.EndNewEnemyShow, EndNewEnemyShow);
        // Terrain must be initialised first, because the pathfinding graph is taken from it on the
        // next line.
        TSceneSingleton<TerrainManager>.Instance.Init(currLevelInfo.LevelMapPath);
        TSingleton<PathfindingGraphManager>.Instance.InitGraph(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex, TSceneSingleton<TerrainManager>.Instance.GetPathfindingGraph());
        TSingleton<PathfindingAgentCreator>.Instance.Init(currLevelInfo.ID);

        TMonoSingleton<CameraController>.Instance.Init<LevelCamera>(new object[]
        {
            currLevelInfo.ID,
            GlobalInfos.Get<Bounds>(TerrainAttribute.BoundingBox),
        });
        TMonoSingleton<CameraController>.Instance.Use<LevelCamera>();

        TSingleton<EnemyGenerator>.Instance.Init();
        TSingleton<TrapManager>.Instance.Init();
        TSingleton<EnemyShow>.Instance.Init();
        TSceneSingleton<EffectManager>.Instance.Init();
        TSingleton<ComboViewManager>.Instance.Init();
        TSceneSingleton<EnvironmentManager>.Instance.Init();
        TMonoSingleton<UIManager>.Instance.ClearStack(UIViewType.CtrlPanel);

        // Health starts at the level's maximum, and EnemyCount and EnemyBuffs are emptied so a
        // reused instance starts clean.
        CurrentRound = 0;
        TotalRound = currLevelInfo.TotalRound;
        CurrentHealth = currLevelInfo.MaxHealth;
        Coins = currLevelInfo.InitialCoin;
        Score = 0;
        TotalComboCount = 0;
        EnemyTotalCount = 0;
        EnemyCount.Clear();
        EnemyBuffs.Clear();
        isOver = false;
        isStart = false;
    }
    /// <summary>
    /// Only the final-kill sequence is paused here; other systems are paused elsewhere.
    /// </summary>
    public void OnPause()
    {
        m_killSequence?.Pause();
    }
    public void OnResume()
    {
        m_killSequence?.Continue();
    }
    /// <summary>
    /// Coroutine that runs the whole level and never finishes on its own. After the last round it
    /// keeps calling LevelEnd every frame.
    /// </summary>
    public IEnumerator Tick()
    {
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapSelectingView, (
            TSingleton<DataArchive>.Instance.GetTrapNew(),
            TSingleton<DataArchive>.Instance.GetTrapHold(),
            currLevelInfo.TrapNum,
            selectedTrapIDs
            ), null);

        // CurrentRound is still 0 here, so this previews round 1's born points while the player
        // picks traps.
        EnemyGeneratorInfo enemyGeneratorInfo = PreviewBornPoint();
        // Polls once per frame until the StartLevel event sets isStart.
        while (true)
        {
            if (isStart)
            {
                break;
            }
            yield return null;
        }

        BossConfig = TSingleton<CfgManager>.Instance.GetTable<BossCommonConfigTable>().GetRecord(currLevelInfo.ID);
        if (BossConfig != null)
        {
            var bossInfo = TSingleton<CfgManager>.Instance.GetTable<EnemyInfoTable>();
            string asset = bossInfo.GetRecord(BossConfig.BossID).Res;
            // The callback sets this even when loading fails, so the wait below always ends. Boss
            // then stays null and the later calls are skipped.
            bool isLoaded = false;
            TSingleton<AssetsManager>.Instance.InstantiateAsync(asset, (go) =>
            {
                isLoaded = true;
                if (go == null)
                {
                    return;
                }
                go.transform.SetParent(TSingleton<EnemyGenerator>.Instance.enemyRoot.transform, true);
                Boss = go.GetComponent<EnemyController>();
                var info = TSingleton<CfgManager>.Instance.GetTable<EnemyInfoTable>().GetRecord(BossConfig.BossID);
                Boss.Init(info, BossConfig.BornPoint, BossConfig.TargetPoint, TMonoSingleton<LevelManager>.Instance.CurrentLevelMode.ToString());
                // The boss is counted as an enemy, so the level cannot be won while it lives.
                ChangeEnemyCount(BossConfig.BossID, 1);
            });
            while (!isLoaded)
            {
                yield return null;
            }
            Boss?.OnLevelStartTimeline();
        }

        // Because this is a do-while, at least one round runs even when TotalRound is 0. It loops
        // while a further round exists.
        do
        {
            // Sends the upcoming round number, since CurrentRound is only incremented after the
            // waits below.
            TSingleton<EventManager>.Instance.DispatchEvent(LevelLogicEvent.NextRound, CurrentRound + 1);

            // Deep copy of EnemyNum, one list per born point of (enemy id in x, count in y), so
            // spawning consumes the copy and not the config record.
            var tempEnemies = new List<List<Vector2Int>>();
            enemyGeneratorInfo.EnemyNum.ForEach((list) =>
            {
                var temp = new List<Vector2Int>();
                list.ForEach((item) =>
                {
                    temp.Add(item);
                });
                tempEnemies.Add(temp);
            });
            var currBuffs = GetBuffs(enemyGeneratorInfo.AdditionalBuff);
            // The three waits add up to one Interval. For Interval 10, tips open at 6 s, born
            // points stop at 8 s and spawning starts at 10 s.
            yield return new WaitForSeconds(enemyGeneratorInfo.Interval * 0.6f);
            // The tips view is skipped before the first round.
            if (CurrentRound > 0)
            {
                TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.NextRoundTips, new NextRoundTips.Package()
                {
                    buffs = currBuffs,
                    enemies = tempEnemies,
                    isSuperRound = enemyGeneratorInfo.IsSuperRound,
                }, null);
            }
            yield return new WaitForSeconds(enemyGeneratorInfo.Interval * 0.2f);
            foreach (var point in memory)
            {
                point.Value.Stop();
            }
            yield return new WaitForSeconds(enemyGeneratorInfo.Interval * 0.2f);
            // The round number and its buffs take effect only after the full interval has elapsed.
            CurrentRound++;
            AddBuffs(currBuffs);
            if (BossConfig != null)
            {
                if (BossConfig.DisplayRound == CurrentRound)
                {
                    Boss?.OnDisplayTimeline();
                }
            }
            // Each pass spawns at most one enemy per born point, then waits BornSpeed, until every
            // point's list is empty.
            while (true)
            {
                // index walks all points across all sets in order, matching tempEnemies' one list
                // per point; i counts sets and picks the TargetPoint for each set.
                int index = 0;
                int i = 0;
                foreach (var pointSet in enemyGeneratorInfo.BornPoint)
                {
                    foreach (var point in pointSet)
                    {
                        if (tempEnemies[index].Count != 0)
                        {
                            // cnt is what remains after this spawn. Entry (7,3) spawns id 7 and
                            // becomes (7,2); entry (7,1) spawns and is removed.
                            int cnt = tempEnemies[index][0].y - 1;
                            int id = tempEnemies[index][0].x;
                            TSingleton<EnemyGenerator>.Instance.Generate(id, point, enemyGeneratorInfo.TargetPoint[i]);
                            if (cnt <= 0)
                            {
                                tempEnemies[index].RemoveAt(0);
                            }
                            else
                            {
                                tempEnemies[index][0] = new Vector2Int(id, cnt);
                            }
                        }
                        index++;
                    }
                    i++;
                }
                bool isFinish = true;
                foreach (var list in tempEnemies)
                {
                    if (list.Count != 0)
                    {
                        isFinish = false;
                        break;
                    }
                }

                if (isFinish)
                {
                    // Previews the next round's born points before looping. After the final round
                    // the record may be missing, and PreviewBornPoint then closes every marker.
                    enemyGeneratorInfo = PreviewBornPoint();
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(enemyGeneratorInfo.BornSpeed);
                }
            }
        }
        while (CurrentRound + 1 <= TotalRound);

        // LevelEnd acts only once, when no enemies remain; until then this keeps the coroutine
        // alive.
        while (true)
        {
            LevelEnd();
            yield return null;
        }
    }
    /// <summary>
    /// Looks up the generator record for the next round and current mode, then flattens its born
    /// points. Known markers on that list are set inactive, the others are closed, and new cells
    /// get a marker instantiated at their grid position. Returns the record, which may be null.
    /// </summary>
    private EnemyGeneratorInfo PreviewBornPoint()
    {
        var enemyGenerator = enemyGeneratorInfoTable.GetRecord(currLevelInfo.ID, CurrentRound + 1, TMonoSingleton<LevelManager>.Instance.CurrentLevelMode);
        List<Vector2Int> peakList = new List<Vector2Int>();
        if (enemyGenerator != null)
        {
            foreach (var set in enemyGenerator.BornPoint)
            {
                foreach (var point in set)
                {
                    peakList.Add(point);
                }
            }
        }
        foreach (var point in memory)
        {
            if (peakList.Contains(point.Key))
            {
                point.Value.SetInActive();
            }
            else
            {
                point.Value.Close();
            }
            // Removing seen cells leaves only cells that have no marker yet for the instantiation
            // loop.
            peakList.Remove(point.Key);
        }
        foreach (var point in peakList)
        {
            var peak = TSceneSingleton<TerrainManager>.Instance.InstantiateBornPoint
                (TSceneSingleton<TerrainManager>.Instance.GridIndex2Position(point)).GetComponent<BornPointController>();
            memory.Add(point, peak);
            peak.SetInActive();
        }
        return enemyGenerator;
    }
    /// <summary>
    /// Stops the win sequence, restores and resets the level camera, removes every listener added
    /// in Init, and clears the per-level managers.
    /// </summary>
    public void Clear()
    {
        m_killSequence?.Stop();
        
        TMonoSingleton<CameraController>.Instance.Use<LevelCamera>();
        TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.LevelCamera_Reset);
        
        TSingleton<EventManager>.Instance.RemoveEvent(EnemyEvent.EnterTarget);
        TSingleton<EventManager>.Instance.RemoveEvent(EnemyEvent.EnemyDeath);
        TSingleton<EventManager>.Instance.RemoveEvent(TrapEvent.FinishSelectingTraps);
        TSingleton<EventManager>.Instance.RemoveEvent(LevelLogicEvent.StartLevel);
        TSingleton<EventManager>.Instance.RemoveEvent(LevelLogicEvent.GetValue);
        TSingleton<EventManager>.Instance.RemoveEvent(LevelLogicEvent.AddEnemy);
        TSingleton<EventManager>.Instance.RemoveEvent(LevelLogicEvent.EndNewEnemyShow);
        TSingleton<EventManager>.Instance.RemoveEvent(LevelLogicEvent.InitEnemy);
        TSingleton<EnemyGenerator>.Instance.Clear();
        TSingleton<TrapManager>.Instance.Clear();
        TSceneSingleton<TerrainManager>.Instance.Clear();
        TSingleton<EnemyShow>.Instance.Clear();
        TSingleton<DialogBoxManager>.Instance.Clear();
        TSingleton<ComboViewManager>.Instance.Clear();
        TSceneSingleton<EnvironmentManager>.Instance.Clear();
    }
    /// <summary>
    /// Pauses the level, fills settlementResult, then announces it. A win saves score and remaining
    /// health for level index + 1; with AutoUnlock it also unlocks index + 2. For example, index 0
    /// saves level 1 and unlocks level 2.
    /// </summary>
    private void OnGameOver(bool isWin)
    {
        isOver = true;
        TMonoSingleton<LevelManager>.Instance.Pause();
        CountResult(isWin);
        TSingleton<EventManager>.Instance.DispatchEvent(LevelLogicEvent.GameOver, settlementResult);
        if (isWin)
        {
            TSingleton<DataArchive>.Instance.SetLevelScore(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 1, TMonoSingleton<LevelManager>.Instance.CurrentLevelMode, Score, CurrentHealth);
            if (TMonoSingleton<LevelManager>.Instance.AutoUnlock)
            {
                TSingleton<DataArchive>.Instance.UnlockNewLevel(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 2);
            }
        }
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.SettlementPanel, null, null);
    }
    public void IncreaseCoin(int count)
    {
        Coins += count;
    }
    /// <summary>
    /// Leaves Coins unchanged and returns false when the balance is too small.
    /// </summary>
    public bool DecreaseCoin(int count)
    {
        if (Coins < count)
        {
            return false;
        }
        Coins -= count;
        return true;
    }
    public void IncreaseComboCount(int count)
    {
        if (count <= 0)
        {
            return;
        }
        TotalComboCount += count;
    }
    public void IncreaseEnemyKillCount(int type, int count)
    {
        if (count <= 0)
        {
            return;
        }
        // Only values 0 to 3 are cast to EnemyType; anything else is ignored.
        if (type >= 4 || type < 0)
        {
            return;
        }
        var enemyType = (EnemyType)type;
        if (!EnemyKillCount.ContainsKey(enemyType))
        {
            EnemyKillCount.Add(enemyType, 0);
        }
        EnemyKillCount[enemyType]++;
    }
    public void IncreaseScore(int score)
    {
        if (score <= 0)
        {
            return;
        }
        Score += score;
    }
    /// <summary>
    /// No clamp is applied, so health can exceed MaxHealth.
    /// </summary>
    public void IncreaseHealth(int count)
    {
        CurrentHealth += count;
    }
    /// <summary>
    /// Ignored once the level is over. Otherwise it plays the hit feedback and ends the level as a
    /// loss when health falls to 0 or below.
    /// </summary>
    private void DescreaseHealth(int damage)
    {
        if (isOver)
        {
            return;
        }
        CurrentHealth -= damage;
        //damage effect
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.LoseCandy);
        TSceneSingleton<Effect_RedSceen>.Instance.Work();
        if (CurrentHealth <= 0)
        {
            OnGameOver(false);
        }
    }
    /// <summary>
    /// Raised for each enemy death, so the last enemy to die before the count reaches zero is
    /// remembered for the final-kill camera.
    /// </summary>
    private void DescreaseEnenmy(EnemyController controller)
    {
        ChangeEnemyCount(controller.Info.ID, -1);
        if (EnemyTotalCount == 0 )
        {
            m_lastKillEnemy = controller;
        }
    }
    /// <summary>
    /// Only enemies the archive reports as new are queued. If the level is running it pauses and
    /// shows the first one at once; otherwise the entry waits for EndNewEnemyShow.
    /// </summary>
    private void InitEnemy(int enemyId, EnemyController enemyController)
    {
        if (TSingleton<DataArchive>.Instance.CheckIsNewEnemy(enemyId))
        {
            NewEnemyQue.Enqueue((enemyId, enemyController));
            if (!TMonoSingleton<LevelManager>.Instance.isPause)
            {
                TMonoSingleton<LevelManager>.Instance.Pause();
                SolveEnemyQueue(true);
            }
        }
    }
    /// <summary>
    /// Shows one queued enemy per call. The timer uses unscaled time because the level is paused,
    /// with a 0.3 s delay for the first show and 0.5 s for the rest.
    /// </summary>
    private void SolveEnemyQueue(bool init = false)
    {
        if (NewEnemyQue.Count > 0)
        {
            TMonoSingleton<LevelManager>.Instance.Pause();
            var info = NewEnemyQue.Dequeue();
            float time = init ? 0.3f : .5f;
            TMonoSingleton<TimeManager>.Instance.AddTimer(time, (v) =>
            {
                TSingleton<EventManager>.Instance.DispatchEvent(UIEvent.EnemyShowStart, info.Item2);
                TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.NewEnemyView, info.Item1, null);
            }).SetIsUnscaleTime(true);
        }
    }
    /// <summary>
    /// Resumes the level; SolveEnemyQueue pauses it again straight away if more new enemies are
    /// waiting.
    /// </summary>
    private void EndNewEnemyShow()
    {
        TSingleton<EventManager>.Instance.DispatchEvent(UIEvent.EnemyShowEnd);
        TMonoSingleton<LevelManager>.Instance.Resume();
        SolveEnemyQueue(false);
    }
    private void SetSelectedTraps(int[] args)
    {
        selectedTrapIDs.Clear();
        foreach(var id in args)
        {
            selectedTrapIDs.Add(id);
        }
    }
    private void StartLevel()
    {
        isStart = true;
    }
    /// <summary>
    /// Answers GetValue event queries. Unknown keys are logged and give null. IsMapNoInteractable
    /// is true only while the level has started and is not over.
    /// </summary>
    protected object GetValue(Enum type)
    {
        switch (type)
        {
            case LevelLogicAttribute.Coin:
                return Coins;
            case LevelLogicAttribute.Score:
                return Score;
            case LevelLogicAttribute.CurrentHp:
                return CurrentHealth;
            case LevelLogicAttribute.MaxHp:
                return MaxHealth;
            case LevelLogicAttribute.CurrentRound:
                return CurrentRound;
            case LevelLogicAttribute.TotalRound:
                return TotalRound;
            case LevelLogicAttribute.VirtualObstacles:
                return MinVirtualObstacle;
            case LevelLogicAttribute.EnemyLeft:
                return EnemyTotalCount;
            case LevelLogicAttribute.EnemyCount:
                return EnemyCount;
            case LevelLogicAttribute.EnemyBuffs:
                return EnemyBuffs;
            case LevelLogicAttribute.IsStart:
                return IsStart;
            case LevelLogicAttribute.IsOver:
                return IsOver;
            case LevelLogicAttribute.IsMapNoInteractable:
                return IsStart && !IsOver;
            case LevelLogicAttribute.Settlement:
                return settlementResult;
            case LevelLogicAttribute.InGame:
                return TMonoSingleton<LevelManager>.Instance.IsInGame;
        }
        Debug.LogFormat("can not find '{0}' in level logic", type);
        return null;
    }
    /// <summary>
    /// Runs once, when no enemies remain. If a last kill is known, it slows time to 0.1 and
    /// switches to the final-kill camera with duration 2 × 0.1. After 3 unscaled seconds it
    /// declares a win.
    /// </summary>
    private void LevelEnd()
    {
        if (!isOver && EnemyTotalCount <= 0)
        {
            isOver = true;
            var factor = 0.1f;
            var duration = 2f;
            m_killSequence = TMonoSingleton<EasyTweener.EasyTween>.Instance.Sequence()
                            .AddCallback(()=>
                { 
                    if (m_lastKillEnemy != null)
                    {
                        TMonoSingleton<TimeManager>.Instance.SetTimeScaleFactor(factor);
                        TMonoSingleton<CameraController>.Instance.Use<FinalKillCamera>();
                        TMonoSingleton<CameraController>.Instance.Init<FinalKillCamera>(m_lastKillEnemy.transform.position, duration * factor);
                    }
                })
                .Wait(duration + 1)
                .AddCallback(()=>
                {
                    OnGameOver(true);
                })
                .SetIsUnscaleMode(true)
                .Play();
        }
    }
    /// <summary>
    /// Sums values per key across rounds. Two rounds of +20 on the same field give 40, which
    /// GetBuff turns into 1.4.
    /// </summary>
    private void AddBuffs(Dictionary<string, float> buffs)
    {
        if (buffs == null)
        {
            return;
        }
        foreach (var buff in buffs)
        {
            if (EnemyBuffs.ContainsKey(buff.Key))
            {
                EnemyBuffs[buff.Key] += buff.Value;
            }
            else
            {
                EnemyBuffs[buff.Key] = buff.Value;
            }
        }
    }
    /// <summary>
    /// Picks one of the round's buff sets at random; the integer Range excludes its upper bound, so
    /// index runs from 0 to Count − 1.
    /// </summary>
    private Dictionary<string, float> GetBuffs(List<Dictionary<string, float>> additionalBuffs)
    {
        if (additionalBuffs == null)
        {
            return null;
        }
        int index = UnityEngine.Random.Range(0, additionalBuffs.Count);
        return additionalBuffs[index];
    }
    /// <summary>
    /// The total always changes. A per-ID entry is only created for a positive change, so an
    /// unknown ID with −1 affects only the total.
    /// </summary>
    private void ChangeEnemyCount(int id, int value)
    {
        EnemyTotalCount += value;
        if (!EnemyCount.ContainsKey(id))
        {
            if (value > 0)
            {
                EnemyCount[id] = value;
            }
            return;
        }
        EnemyCount[id] += value;
    }
    /// <summary>
    /// Turns a stored percentage into a multiplier: 25 gives 1.25, and a missing field gives 1.
    /// </summary>
    public float GetBuff(string fieldName)
    {
        if (!EnemyBuffs.ContainsKey(fieldName))
        {
            return 1f;
        }
        return 1f + (float)(EnemyBuffs[fieldName] / 100);
    }
    /// <summary>
    /// Adds HealthScore × remaining health to the score; IncreaseScore ignores non-positive sums,
    /// so no health adds nothing. A loss always grades F. With thresholds C=100, B=200, A=300, a
    /// score of 250 gives B.
    /// </summary>
    private void CountResult(bool isWin)
    {
        var globalInfo = TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>();
        int healthScore = globalInfo.GetRecord("Global").HealthScore;
        IncreaseScore(healthScore * CurrentHealth);
        settlementResult.Chapter = 1;
        settlementResult.Mode = TMonoSingleton<LevelManager>.Instance.CurrentLevelMode;
        settlementResult.ComboCount = TotalComboCount;
        EnemyKillCount.TryGetValue(EnemyType.Elite, out int eliteKillCount);
        settlementResult.EliteKillCount = eliteKillCount;
        settlementResult.IsWin = isWin;
        settlementResult.LeftCandyCount = CurrentHealth;
        settlementResult.Level = TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 1;
        EnemyKillCount.TryGetValue(EnemyType.Normal, out int nomalKillCount);
        settlementResult.NormalEnemyKillCount = nomalKillCount;
        settlementResult.Score = Score;
        if (!isWin)
        {
            settlementResult.Grade = Grade.F;
        }
        else if (Score < currLevelInfo.C)
        {
            settlementResult.Grade = Grade.D;
        }
        else if (Score < currLevelInfo.B)
        {
            settlementResult.Grade = Grade.C;
        }
        else if (Score < currLevelInfo.A)
        {
            settlementResult.Grade = Grade.B;
        }
        else
        {
            settlementResult.Grade = Grade.A;
        }
    }
    /// <summary>
    /// Debug helper that prints every accumulated buff on one line.
    /// </summary>
    private void LogCurrentBuff()
    {
        string buffs = "";
        foreach (var buff in EnemyBuffs)
        {
            buffs += string.Format("{0}:{1}  ", buff.Key, buff.Value);
        }
        Debug.LogFormat("<color=red>{0}</color>", buffs);
    }
}
