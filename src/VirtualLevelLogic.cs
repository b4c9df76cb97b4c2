/*
 * Sets up a test level that plays on the terrain being edited. Init builds terrain and
 * pathfinding, then the level's other systems, registers the GetValue handler and raises coin and
 * health. StartGame and Clear switch play on and off.
 */
using Pathfinding;

public class VirtualLevelLogic : LevelLogic {
    public VirtualLevelLogic(int level) : base(level) { }

    public void Init() {
        // Terrain loads first because the pathfinding graph on the next line is taken from it.
        TSceneSingleton<TerrainManager>.Instance.Init(TerrainEditManager.TempDataPath + "MapTemp");
        TSingleton<PathfindingGraphManager>.Instance.InitGraph(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex, TSceneSingleton<TerrainManager>.Instance.GetPathfindingGraph());
        TSingleton<PathfindingAgentCreator>.Instance.Init(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex);
        TSingleton<TrapManager>.Instance.Init();
        TSingleton<EnemyShow>.Instance.Init();
        TSceneSingleton<EffectManager>.Instance.Init();
        TSingleton<ComboViewManager>.Instance.Init();

        TMonoSingleton<UIManager>.Instance.ClearStack(UIViewType.CtrlPanel);

        //监听事件
        TSingleton<EventManager>.Instance.RemoveEvent(LevelLogicEvent.GetValue);
        TSingleton<EventManager>.Instance.AddEventListener<System.Enum, object>(LevelLogicEvent.GetValue, GetValue);

        // Coin and health each grow by the largest int value.
        IncreaseCoin(int.MaxValue);
        IncreaseHealth(int.MaxValue);
    }

    public void StartGame() {
        isStart = true;
    }

    /// <summary>
    /// Ends play, then clears the traps and enemies.
    /// </summary>
    public void Clear() {
        isStart = false;
        TSingleton<TrapManager>.Instance.Clear();
        TSingleton<EnemyShow>.Instance.Clear();
    }
}
