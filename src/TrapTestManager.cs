/*
 * Runs the trap test mode of the terrain editor. The test enemy's stats and spawn settings are
 * written through properties that each raise a flag, and Test refuses to start until every flag is
 * set. It then creates a fresh TrapTestDatabase, starts a virtual level and hands a one-point
 * spawn plan to TrapTestEnemyGenerator. Reset ends a running test but stays in the mode, Clear
 * leaves the mode, and EnterTerrainEdit also swaps back to the terrain edit panel. Trap damage
 * overrides by config ID and one info view per trap are kept alongside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrapTestManager : TSceneSingleton<TrapTestManager>
{
    private Vector2Int m_bornPoint = Vector2Int.zero;
    private Vector2Int m_targetPoint = Vector2Int.zero;
    /// <summary>
    /// Damage overrides keyed by trap config ID; an ID without an entry falls back to its config's
    /// damage.
    /// </summary>
    private Dictionary<int, float> m_TrapDamage = new Dictionary<int, float>();
    /// <summary>
    /// Seconds used for DPS; SetDPSTime accepts only positive values, so it stays above zero.
    /// </summary>
    private float m_DPSTime = 1f;

    public bool IsTesting
    {
        get
        {
            return m_isTest;
        }
        // Besides storing the flag, the setter colors the test button red while a test runs and
        // white otherwise.
        private set
        {
            m_isTest = value;
            if (m_testImg != null)
            {
                m_testImg.color = value ? Color.red : Color.white;
            }
        }
    }

    /// <summary>
    /// Replaced at every Test, so each run starts with empty registries and a zero control total;
    /// it is null before the first Test.
    /// </summary>
    public TrapTestDatabase TraptestDatabase
    {
        get;
        private set;
    }

    public float DPSTime
    {
        get
        {
            return m_DPSTime;
        }
    }

    /// <summary>
    /// Receives cumulative controlled seconds from TrapTestDatabase; Test first invokes it with 0
    /// to reset listeners.
    /// </summary>
    public Action<float> OnControlTimeChanged { get; set; }


    #region 属性,不参与存档
    /// <summary>
    /// The stat properties read and write only the Easy entries, while Normal and Hard keep the
    /// values from Awake. Any assignment, even of the current value, marks the stat as configured.
    /// </summary>
    public float HP
    {
        get
        {
            return m_enemyInfo.HealthSet["Easy"];
        }
        set
        {
            m_enemyInfo.HealthSet["Easy"] = value;
            m_HPFlag = true;
        }
    }

    public float MoveSpeed
    {
        get
        {
            return m_enemyInfo.MoveSpeedSet["Easy"];
        }
        set
        {
            m_enemyInfo.MoveSpeedSet["Easy"] = value;
            m_moveSpeedFlag = true;
        }
    }

    public float Damage
    {
        get
        {
            return m_enemyInfo.DamageSet["Easy"];
        }
        set
        {
            m_enemyInfo.DamageSet["Easy"] = value;
            m_damageFlag = true;
        }
    }

    public float Weight
    {
        get
        {
            return m_enemyInfo.MassSet["Easy"];
        }
        set
        {
            m_enemyInfo.MassSet["Easy"] = value;
            m_weightFlag = true;
        }
    }

    public float EnemyInterval
    {
        get
        {
            return m_enemyInterval;
        }
        set
        {
            m_enemyInterval = value;
            m_intervalFlag = true;
        }
    }

    /// <summary>
    /// The value must index an existing cell of the editor's tile grid; the born marker is shown
    /// one unit above that tile.
    /// </summary>
    public Vector2Int BornPoint
    {
        get
        {
            return m_bornPoint;
        }
        set
        {
            m_bornPoint = value;
            m_bornPointFlag = true;

            // 显示出生点的
            m_bornSign.gameObject.SetActive(true);
            m_bornSign.position = TSceneSingleton<TerrainEditManager>.Instance.Tiles[value.x, value.y].TilePosition + Vector3.up;
        }
    }

    public int EnemyCount
    {
        get
        {
            return m_enemyCount;
        }
        set
        {
            m_enemyCount = value;
            m_enemyCountFlag = true;
        }
    }

    public Vector2Int EnemyTargetPoint
    {
        get
        {
            return m_targetPoint;
        }
        set
        {
            m_targetPoint = value;
            m_targetPointFlag = true;

            // 显示终点的
            m_targetSign.gameObject.SetActive(true);
            m_targetSign.position = TSceneSingleton<TerrainEditManager>.Instance.Tiles[value.x, value.y].TilePosition + Vector3.up;
        }
    }
    #endregion
    #region 私有成员
    private EnemyInfo m_enemyInfo;
    /// <summary>
    /// Seconds between spawn rounds, passed to the generator as BornSpeed.
    /// </summary>
    private float m_enemyInterval;
    /// <summary>
    /// Number of enemies in a test; it becomes the y of the only spawn count.
    /// </summary>
    private int m_enemyCount;
    #endregion

    #region 状态标志
    /// <summary>
    /// Nothing in this class clears these flags, so once set a value stays configured for later
    /// tests and later Init calls.
    /// </summary>
    private bool m_HPFlag;
    private bool m_moveSpeedFlag;
    private bool m_damageFlag;
    private bool m_intervalFlag;
    private bool m_bornPointFlag;
    private bool m_enemyCountFlag;
    private bool m_targetPointFlag;
    private bool m_weightFlag;
    #endregion

    /// <summary>
    /// At most one info view per trap; AddTrapTestInfoView ignores a trap that already has one.
    /// </summary>
    private Dictionary<TrapBase, TrapTestInfoView> m_TestInfoViewDic = new Dictionary<TrapBase, TrapTestInfoView>();

    #region 节点
    private Transform m_trapTestInfoViewRoot;
    private Transform m_bornSign;
    private Transform m_targetSign;
    private Image m_testImg;
    #endregion

    private bool m_isTest = false;

    protected override void Awake()
    {
        base.Awake();
        // The stats start at zero and must be filled in through the properties before Test passes
        // its check. mass is 1 so that Weight reads a defined value. The enemy is the kind of
        // record 1, whose prefab the generator spawns, and has no next form.
        m_enemyInfo = new EnemyInfo(ID: 1, Name: string.Empty, Note: string.Empty, Description: string.Empty, NextState: -1, Type: (int)EnemyType.Normal,
                                    Damage_Easy: 0f, Damage_Normal: 0f, Damage_Hard: 0f,
                                    AttackInterval_Easy: 1f, AttackInterval_Normal: 1f, AttackInterval_Hard: 1f,
                                    MoveSpeed_Easy: 0f, MoveSpeed_Normal: 0f, MoveSpeed_Hard: 0f,
                                    Reward_Easy: 0, Reward_Normal: 0, Reward_Hard: 0,
                                    Health_Easy: 0f, Health_Normal: 0f, Health_Hard: 0f,
                                    Mass_Easy: 1f, Mass_Normal: 1f, Mass_Hard: 1f,
                                    Grid: 1, Scale: 1f, Res: string.Empty, SkillID: null,
                                    Icon: new string[] { "Sprites/Enemy/EnemyIcons", "Normal01" }, Toughness: 1f);
        // These lookups need a Canvas object with the TrapTestEdit panels in the scene when Awake
        // runs.
        m_trapTestInfoViewRoot = GameObject.Find("Canvas").transform.Find("TrapTestEdit/TrapTestInfoViewPanel");

        // The born marker uses the selection sign and the target marker the eraser variant; both
        // stay hidden until their point is set.
        GameObject temp = Resources.Load<GameObject>("Prefabs/TerrainEdit/Sign/SelectSign");
        m_bornSign = GameObject.Instantiate(temp).transform;
        m_bornSign.gameObject.SetActive(false);

        temp = Resources.Load<GameObject>("Prefabs/TerrainEdit/Sign/SelectSign_Eraser");
        m_targetSign = GameObject.Instantiate(temp).transform;
        m_targetSign.gameObject.SetActive(false);
        m_testImg = GameObject.Find("Canvas").transform.Find("TrapTestEdit/FunctionPanel/Button_Test").GetComponent<Image>();
    }

    /// <summary>
    /// Sets the edit info to level -1 with the trap test flag, installs the virtual level logic,
    /// initialises the panel, shows markers for points already set and calls HideMoveTile.
    /// </summary>
    public void Init()
    {
        TSingleton<EditInfo>.Instance.Level = -1;
        TSingleton<EditInfo>.Instance.IsTrapTestMode = true;
        TMonoSingleton<LevelManager>.Instance.SetVirtualLogic();
        TSceneSingleton<TestTrapPanel>.Instance.Init();
        ShowSign();
        TSceneSingleton<TerrainEditManager>.Instance.HideMoveTile();
    }

    /// <summary>
    /// Undoes Init and any running test: clears the mode flag and test state, removes info views
    /// and markers, restores moving tiles, destroys the spawned enemies, resets panel and level
    /// logic, and finally calls TerrainManager.Clear.
    /// </summary>
    public void Clear()
    {
        TSingleton<EditInfo>.Instance.IsTrapTestMode = false;
        IsTesting = false;
        RemoveAllTrapTestInfoView();
        HideSign();
        TSceneSingleton<TerrainEditManager>.Instance.ShowMoveTile();
        TSingleton<TrapTestEnemyGenerator>.Instance.Clear();
        TSceneSingleton<TestTrapPanel>.Instance.Clear();
        TMonoSingleton<LevelManager>.Instance.ResetVirtualLogic();
        TSceneSingleton<TerrainManager>.Instance.Clear();
    }

    /// <summary>
    /// Clear runs before the panels swap, so the terrain editor opens with the trap test state
    /// gone.
    /// </summary>
    public void EnterTerrainEdit()
    {
        Clear();
        GameObject temp = GameObject.Find("Canvas");
        temp.transform.Find("TerrainEdit").gameObject.SetActive(true);
        temp.transform.Find("TrapTestEdit").gameObject.SetActive(false);
    }

    public void Reset()
    {
        // Does nothing unless a test runs. Unlike Clear it keeps trap test mode and the markers,
        // so Test can run again at once.
        if (!IsTesting)
        {
            return;
        }

        IsTesting = false;
        ClearEnemy();
        RemoveAllTrapTestInfoView();
        TSceneSingleton<TestTrapPanel>.Instance.Reset();
        TMonoSingleton<LevelManager>.Instance.ResetVirtualLogic();
    }

    public void Test()
    {
        if (IsTesting)
        {
            return;
        }
        if (!CheckConfigState())
        {
            return;
        }

        IsTesting = true;
        // A new database per run, created before the level starts, so counts from an earlier run
        // do not carry over.
        TraptestDatabase = new TrapTestDatabase();
        ClearDataPanel();
        TSceneSingleton<TerrainManager>.Instance.Clear();
        // StartGame on the next line relies on SetVirtualLogic leaving a VirtualLevelLogic;
        // otherwise the as cast gives null and the call throws.
        TMonoSingleton<LevelManager>.Instance.SetVirtualLogic();
        (TMonoSingleton<LevelManager>.Instance.Logic as VirtualLevelLogic).StartGame();
        // The generator's root is fetched again here, since Reset or Clear may have destroyed it.
        TSingleton<TrapTestEnemyGenerator>.Instance.Init();
        // One group holding one born point, one target and one count entry (1, m_enemyCount);
        // Interval 0 means no delay before the first round. With 5 enemies and an interval of 2
        // they spawn at about 0, 2, 4, 6 and 8 seconds.
        EnemyGeneratorInfo enemyGeneratorInfo = new EnemyGeneratorInfo(ID: 0, Round: 1, Mode: LevelMode.Easy, Interval: 0f,
                                                        BornPoint: new List<List<Vector2Int>>() { new List<Vector2Int>() { m_bornPoint } },
                                                        TargetPoint: new Vector2Int[] { m_targetPoint },
                                                        EnemyNum: new List<List<Vector2Int>>() { new List<Vector2Int>() { new Vector2Int(1, m_enemyCount) } },
                                                        BornSpeed: m_enemyInterval, AdditionalBuff: null, IsSuperRound: false);
        TSingleton<TrapTestEnemyGenerator>.Instance.Startup(enemyGeneratorInfo, m_enemyInfo);
    }
    public void SetTrapDamage(int ID, float damage)
    {
        // Negative damage is ignored; zero is a valid override, and a later call replaces an
        // earlier one.
        if (damage < 0f)
        {
            return;
        }

        if (m_TrapDamage.ContainsKey(ID))
        {
            m_TrapDamage[ID] = damage;
        }
        else
        {
            m_TrapDamage.Add(ID, damage);
        }
    }

    public float GetTrapDamage(int id)
    {
        TrapinfoConfigBase tempConfig = TSingleton<TrapInfoConfigManager>.Instance.GetConfig(id);
        if (!m_TrapDamage.ContainsKey(id))
        {
            return tempConfig.Damage;
        }
        else
        {
            return m_TrapDamage[id];
        }
    }

    /// <summary>
    /// Without an override the shared config object is returned as is; with one, a clone gets the
    /// override damage, so the stored config keeps its own Damage.
    /// </summary>
    public TrapinfoConfigBase GetTrapInfo(int id)
    {
        TrapinfoConfigBase tempConfig = TSingleton<TrapInfoConfigManager>.Instance.GetConfig(id);
        if (!m_TrapDamage.ContainsKey(id))
        {
            return tempConfig;
        }

        float tempDamage = m_TrapDamage[id];
        TrapinfoConfigBase temp = (TrapinfoConfigBase)tempConfig.Clone();
        temp.Damage = tempDamage;
        return temp;
    }

    public bool SetDPSTime(float t)
    {
        if (t <= 0f)
        {
            return false;
        }

        m_DPSTime = t;
        return true;
    }

    /// <summary>
    /// 150 damage over 3 seconds gives 50; with a DPSTime of 0, float division gives Infinity, or
    /// NaN when the damage is 0 too.
    /// </summary>
    public float CalDPS(float totalDamage, float DPSTime)
    {
        return totalDamage / DPSTime;
    }

    public void AddTrapTestInfoView(TrapBase trap)
    {
        if (m_TestInfoViewDic.ContainsKey(trap))
        {
            return;
        }

        // The view is created under the info panel found in Awake and then bound to the trap.
        GameObject testInfoViewObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/TerrainEdit/UI/TrapInfoView"), m_trapTestInfoViewRoot);

        TrapTestInfoView testInfoView = testInfoViewObj.GetComponent<TrapTestInfoView>();
        testInfoView.Init(trap);
        m_TestInfoViewDic.Add(trap, testInfoView);
    }

    public void RemoveTrapTestInfoView(TrapBase trap)
    {
        TrapTestInfoView testInfoView;
        if (!m_TestInfoViewDic.TryGetValue(trap, out testInfoView))
        {
            return;
        }
        testInfoView.Clear();
        GameObject.Destroy(testInfoView.gameObject);
        m_TestInfoViewDic.Remove(trap);
    }

    private void RemoveAllTrapTestInfoView()
    {
        foreach (KeyValuePair<TrapBase, TrapTestInfoView> item in m_TestInfoViewDic)
        {
            item.Value.Clear();
            GameObject.Destroy(item.Value.gameObject);
        }
        // The dictionary is emptied after the loop, since removing entries inside a foreach over
        // it would throw.
        m_TestInfoViewDic.Clear();
    }

    private void ClearEnemy()
    {
        // This also destroys the enemy root; Test's call to the generator's Init fetches it again.
        TSingleton<TrapTestEnemyGenerator>.Instance.Clear();
    }

    private bool CheckConfigState()
    {
        // Checks run in a fixed order and stop at the first missing setting, so a call shows at
        // most one tip.
        if (!m_HPFlag)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未配置血量");
            return false;
        }

        if (!m_moveSpeedFlag)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未配置移动速度");
            return false;
        }

        if (!m_damageFlag)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未配置伤害");
            return false;
        }

        if (!m_weightFlag)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未配置重量");
            return false;
        }

        if (!m_intervalFlag)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未配置刷怪间隔");
            return false;
        }

        if (!m_bornPointFlag)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未配置刷怪点");
            return false;
        }

        if (!m_enemyCountFlag)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未配置刷怪数量");
            return false;
        }

        if (!m_targetPointFlag)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未配置终点");
            return false;
        }

        return true;
    }

    private void ClearDataPanel()
    {
        OnControlTimeChanged?.Invoke(0);
    }

    /// <summary>
    /// Only points already set get a marker; HideSign hides both regardless.
    /// </summary>
    private void ShowSign()
    {
        if (m_targetPointFlag)
        {
            m_targetSign.gameObject.SetActive(true);
        }

        if (m_bornPointFlag)
        {
            m_bornSign.gameObject.SetActive(true);
        }
    }

    private void HideSign()
    {
        m_targetSign.gameObject.SetActive(false);
        m_bornSign.gameObject.SetActive(false);
    }
}
