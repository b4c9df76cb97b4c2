/*
 * A low-health shooting skill. It picks a random road tile around the enemy, turns toward it and
 * fires a bullet that spawns an enemy at that tile on completion. A random shot count decides
 * after each shot whether to continue. Condition, FindTarget and Shoot share target, where (-1,
 * -1) marks that no tile was found.
 */
using UnityEngine;

public class EnemySkill_CrazyShoot : EnemySkillBase
{
    private EnemySkill_CrazyShootConfig Config;
    private Transform Gun;
    private Vector2Int target;
    private Vector3 m_dir;
    private int m_shootTimes;

    public EnemySkill_CrazyShoot()
    {
        skillStages = new SkillStage[]
        {
            new SkillStage
            (
                1,
                -1,
                new SkillClip(null,0,null,new SkillEvent(1,FindTarget)),
                new SkillClip(Turn2Target,0.4f,"PreShoot",new SkillEvent(1,Shoot)),
                new SkillClip(null,0.5f,"Shoot",new SkillEvent(0,NextShoot))
            )
        };

        Config = SkillConfigManager.Instance.GetConfig<EnemySkill_CrazyShootConfig>();
    }

    protected override bool Condition()
    {
        // For example, Health 100 with HealthCondition 0.3 allows the skill only at 30 HP or less.
        if (human.CurrHP > human.Info.Health * Config.HealthCondition)
            return false;

        // Resetting target to the sentinel first lets Condition detect that FindTarget found
        // nothing.
        target = Vector2Int.one * -1;
        FindTarget();
        if (target == Vector2Int.one * -1)
            return false;

        return true;
    }

    public override void Start()
    {
        base.Start();
        if (Gun == null)
        {
            var gunObj = LY.GameFunction.GetGameObjectInChildrenByName(human.gameObject, "Gun");
            if (gunObj != null)
                Gun = gunObj.transform;
        }
        if (Gun == null)
            Gun = human.transform;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        // Integer Random.Range excludes the upper bound, so a range of (2, 5) yields 2, 3 or 4
        // shots.
        m_shootTimes = UnityEngine.Random.Range(Config.ShootTimesRange.x, Config.ShootTimesRange.y);
    }

    #region 各阶段逻辑

    private void FindTarget()
    {
        // This takes up to five random samples. If all of them fail, target keeps whatever value
        // it held before.
        for (int i = 0; i < 5; i++)
        {
            var t = getRandomTarget();
            if (t != Vector2Int.one * -1)
            {
                target = t;
                break;
            }
        }

        if (target == Vector2Int.one * -1)
            return; // 没找到目标, 显示一秒后强行终止

        m_dir = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[target.x, target.y].CraftPos - human.transform.position;
        // Zeroing y keeps the turn horizontal.
        m_dir.y = 0;
        m_dir.Normalize();
    }

    private void Turn2Target(float t)
    {
        human.transform.forward = Vector3.Slerp(human.transform.forward, m_dir, t);
    }

    private void Shoot()
    {
        AssetsManager.Instance.InstantiateAsync("CandyBullet", (res) =>
        {
            var bullet = res.GetComponent<CandyBullet>();
            bullet.Set(Gun.position, GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[target.x, target.y].CraftPos, Config.BulletSpeed);
            // Copying target fixes the spawn tile at the moment the bullet loads, even if a later
            // shot changes target.
            var t = target;
            bullet.OnCompleted = () =>
            {
                EnemyGenerator.Instance.Generate(1, t, MapDataParser.Instance.EndPoint);
            };
        });
    }

    private void NextShoot()
    {
        // With 3 shots, the first two calls set NextStageIndex to 1 and the third sets it to -1.
        m_shootTimes--;
        if (m_shootTimes == 0)
            skillStages[0].NextStageIndex = -1;
        else
            skillStages[0].NextStageIndex = 1;
    }

    /// <summary>
    /// 在周围范围内获得一个目标
    /// </summary>
    /// <returns></returns>
    private Vector2Int getRandomTarget()
    {
        var pos = human.transform.position;
        // The ray starts half a unit above the surface height taken from tile [0, 0].
        pos.y = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[0, 0].CraftPos.y + 0.5f; // 拉到合适的高度
        var horizon = Random.insideUnitSphere;
        horizon.y = 0;
        var dis = Random.Range(Config.MinDistance, Config.MaxDistance);
        RaycastHit hit;
        int layerMask = 1 << LayerMask.NameToLayer("Wall");
        // On a wall hit, the end point is nudged 0.01 past the hit point. Otherwise it lies the
        // full distance away, measured from the enemy's own position.
        var endPos = Physics.Raycast(pos, horizon.normalized, out hit, dis, layerMask) ? hit.point + horizon.normalized * 0.01f : human.transform.position + horizon.normalized * dis;

        Vector2Int targetIndex;
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, endPos, false, out targetIndex);
        if (!targetIndex.IsValid()) // 找不到地块时直接结束
            return Vector2Int.one * -1;
        if (!GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[targetIndex.x, targetIndex.y].IsRoad)
            return Vector2Int.one * -1;

        return targetIndex;
    }
    #endregion
}
