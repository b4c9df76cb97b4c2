/*
 * Picks a random road cell within a configured distance band of the enemy, turns to face it, and
 * fires a bullet there that spawns a new enemy when it arrives. Condition searches for the cell
 * and stores its index and its flat direction from the enemy. The PreShoot clip turns the enemy
 * toward that direction and its event starts loading the bullet, then the Shoot clip follows. The
 * enemy's speed factor is 0 from OnStartWork until EndWork.
 */
using EasyTweener;
using UnityEngine;

public class EnemySkill_ShootEnemy : EnemySkillBase
{
    private EnemySkill_ShootEnemyConfig Config;
    private Transform Gun;
    private Vector2Int target;
    private Vector3 m_dir;
    public EnemySkill_ShootEnemy()
    {
        this.skillStages = new SkillStage[]
        {
            new SkillStage(1,-1,null,
                new SkillClip(Turn2Target,0.8f,"PreShoot",new SkillEvent(1,Shoot)),//预备攻击
                new SkillClip(null,1,"Shoot"))//攻击
        };
        Config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_ShootEnemyConfig>();
    }

    protected override bool Condition()
    {
        FindTarget();
        // (-1, -1) is the no-target marker that FindTarget and getRandomTarget use.
        if (target == Vector2Int.one * -1)
            return false;
        return true;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        human.SpeedFactor = 0;
        if (Gun == null)
        {
            var gunObject = LY.GameFunction.GetGameObjectInChildrenByName(human.gameObject, "Gun");
            if (gunObject != null)
                Gun = gunObject.transform;
        }
        if (Gun == null)
            Gun = human.transform;
    }

    public override void EndWork(bool isInterrupt = false)
    {
        base.EndWork(isInterrupt);
        human.SpeedFactor = 1;
    }

    private void FindTarget()
    {
        target = Vector2Int.one * -1;
        // Makes up to five random tries, and the first valid road cell wins.
        for (int i = 0; i < 5; i++)
        {
            target = getRandomTarget();
            if (target != Vector2Int.one * -1)
                break;
        }
        if (target == Vector2Int.one * -1)
        {
            EndWork();
            return;
        }
        m_dir = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[target.x, target.y].CraftPos - human.transform.position;
        // Flattened so the turn toward the target stays horizontal.
        m_dir.y = 0;
        m_dir.Normalize();
    }

    private void Turn2Target(float t)
    {
        human.transform.forward = Vector3.Slerp(human.transform.forward,m_dir,t);
    }

    private void Shoot()
    {
        TSingleton<AssetsManager>.Instance.InstantiateAsync("CandyBullet", (res) =>
        {
            var bullet = res.GetComponent<CandyBullet>();
            // Gun and target are read when the asset finishes loading, not at the moment Shoot is
            // called.
            bullet.Set(Gun.position, GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[target.x, target.y].CraftPos, Config.BulletSpeed);
            bullet.OnCompleted = () =>
            {
                // Spawns enemy ID 1 on the target cell, heading for the map's end point.
                TSingleton<EnemyGenerator>.Instance.Generate(1, target, TSingleton<MapDataParser>.Instance.EndPoint);
            };
        });
    }

    private Vector2Int getRandomTarget()
    {
        Vector3 start = human.transform.position;
        // The ray starts half a unit above the floor height of tile (0, 0), so it travels above
        // floor level.
        start.y = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[0, 0].CraftPos.y + 0.5f;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out Vector2Int pos);
        Vector3 dir = Random.insideUnitSphere;
        dir.y = 0;
        var distance = Random.Range(Config.MinDistance, Config.MaxDistance);
        int wallMask = 1 << LayerMask.NameToLayer("Wall");
        Vector3 res;
        if (Physics.Raycast(start, dir.normalized,out var h, distance, wallMask))
        {
            // If a wall lies within range, the shot is cut short at the hit point and moved 0.01
            // further along the direction.
            res = h.point + dir.normalized * 0.01f;
        }
        else
        {
            res = human.transform.position + dir.normalized * distance;
        }
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, res, false, out Vector2Int p);
        if (!p.IsValid())
            return Vector2Int.one * -1;
        if (!GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[p.x, p.y].IsRoad)
            return Vector2Int.one * -1;
        return p;
    }
}
