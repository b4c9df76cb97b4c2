/*
 * Enemy skill that scatters pickups from its owner's hand onto nearby road tiles. Condition always
 * passes. The one stage plays ThrowCoin, and its event at 0.17 calls throwCoin. throwCoin picks
 * distinct road cells around the owner, then loads one pickup per cell. Each pickup is thrown from
 * Hand to that tile's CraftPos, and a BuffCoin gets a callback that gives an enemy an
 * InvincibleBuff. Start must run before throwCoin, because it allocates coinPos and finds Hand.
 */
using LY;
using UnityEngine;
using static EnemyGenerator;
using Random = UnityEngine.Random;

public class EnemySkill_ThrowCoin : EnemySkillBase
{
    private EnemySkill_ThrowCoinConfig Config;
    private Transform Hand;
    private Vector2Int[] coinPos;
    float originFactor;
    private int coinCount;

    public EnemySkill_ThrowCoin()
    {
        skillStages = new SkillStage[]
        {
            new SkillStage(1, -1,
           new SkillClip(duration:3),
           new SkillClip(duration:1,animationName: "ThrowCoin", skillEvent: new SkillEvent(0.17f, throwCoin)),
           new SkillClip(1.5f))
        };
        Config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_ThrowCoinConfig>();
    }

    public override void Start()
    {
        base.Start();
        // The array is sized to the upper bound, which covers the most coins throwCoin can pick.
        coinPos = new Vector2Int[Config.CoinCount.y];
        Hand = human.gameObject.GetGameObjectInChildrenByName("Hand").transform;
    }

    protected override bool Condition()
    {
        return true;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        PlayAnimation("Idle");
    }

    void throwCoin()
    {
        Vector2Int humanGridPos;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out humanGridPos);
        // Caps the attempts at twice the upper bound. With CoinCount.y 5 there are at most 10
        // tries, so fewer coins land when few cells qualify.
        int cnt = Config.CoinCount.y * 2;
        int idx = 0;
        int createCnt = 0;
        // Integer Random.Range excludes the maximum, so CoinCount (2,5) gives 2, 3 or 4 coins.
        coinCount = Random.Range(Config.CoinCount.x, Config.CoinCount.y);//实际扔出的散落物个数
        while (createCnt < coinCount)
        {
            if (idx >= cnt)
                break;
            idx++;
            // The +1 makes the offsets span -ThrowRange to ThrowRange inclusive.
            int x = Random.Range(-Config.ThrowRange, Config.ThrowRange + 1);
            int y = Random.Range(-Config.ThrowRange, Config.ThrowRange + 1);
            Vector2Int checkPos = new Vector2Int(x, y) + humanGridPos;//生成扔出去可拾取物的格子
            if (checkPos == humanGridPos)
                continue;
            //验证添加的上去的格子是否合法
            bool valid;
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, checkPos, out valid);
            if (!valid)
                continue;
            var tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
            if(!tiles[checkPos.x, checkPos.y].IsRoad)
                continue;
            //重复
            bool sameGrid = false;//有重复的格子
            // Compares only against the cells accepted so far in this throw.
            for (int sameIncrement = 0; sameIncrement < createCnt; sameIncrement++)
            {
                if (checkPos == coinPos[sameIncrement])
                {
                    sameGrid = true;
                    break;
                }
            }
            if (sameGrid)
                continue;
            //检查后保存起来
            coinPos[createCnt] = checkPos;
            createCnt++;
        }
        for (int i = 0; i < createCnt; i++) // 生成可拾取物1个
        {
            // Copies the loop index so each async callback reads its own coinPos slot.
            int index = i;
            TSingleton<AssetsManager>.Instance.InstantiateAsync(Config.CoinPath, delegate (GameObject GO)
            {
                // Skips setup if loading failed or the owner's transform is gone when the callback
                // runs.
                if (GO == null || human.transform == null)
                    return;
                GameObject CurrCoin = GO;
                // Parents the coin under the enemy root while keeping its world position.
                CurrCoin.transform.SetParent(TSingleton<EnemyGenerator>.Instance.enemyRoot.transform, true);
                CurrCoin.transform.position = Hand.position;
                IThrowable iThrowAble = CurrCoin.GetComponent<IThrowable>();
                if (iThrowAble != null)
                {
                    Vector3 dstPoint = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[coinPos[index].x, coinPos[index].y].CraftPos;
                    iThrowAble.Throw(Hand.position, dstPoint);//扔出去
                }
                //生成物品的脚本进行初始化
                BuffCoin coin = CurrCoin.GetComponent<BuffCoin>();
                if (coin != null)
                {
                    coin.AddBuffCallback = AddBuff;
                    coin.CurrHP = 1;
                }
            });
        }
    }

    /// <summary>
    /// Returns whatever AddBuff reports, so the coin's caller can tell whether the buff was
    /// applied.
    /// </summary>
    static bool AddBuff(EnemyController ctrl)
    {
        return ctrl.buffController.AddBuff(new InvincibleBuff());
    }
}
