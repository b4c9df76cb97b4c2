/*
 * Runs an enemy's shooting skill as a timed two-phase sequence that Release advances every frame.
 * Each phase first waits for its stageWaitTime and then stays active for its stageDuration, and
 * curStage selects the phase. Entering phase 0 calls enterGetGun, and entering phase 1 calls
 * enterShoot, which hits the targets collected in a tube ahead of the enemy. OnStartWork sets self
 * and ShootPoint and locks the enemy, while EndWork resets the timer, stage and wait flag and
 * unlocks it.
 */
using UnityEngine;

public class EnemySkill_Shoot : EnemySkillBase
{
    private EnemySkill_ShootConfig Config;
    private float timer;
    private int curStage;

    private Transform ShootPoint;

    private EnemyController self;


    /// <summary>
    /// isWait tells whether timer is counting the current phase's wait or its active duration.
    /// </summary>
    private bool isWait = true;
    /// <summary>
    /// Values are in seconds, so a full cast takes 1 + 0.5 + 2 + 1 = 4.5 seconds.
    /// </summary>
    private float[] stageWaitTime = new float[] { 1f, 2f };
    private float[] stageDuration = new float[] { 0.5f, 1f };

    public EnemySkill_Shoot() : base()
    {
        // Release runs every frame through both phases until it ends the skill.
        skillStages = new SkillStage[]
        {
            new SkillStage(1, -1, null, new SkillClip(t => Release(), -1), null)
        };
        Config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_ShootConfig>();
    }

    protected override bool Condition()
    {
        return true;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        self = human;
        self.Locked(-1f);
        ShootPoint = human.transform;
    }

    private void Release()
    {
        timer += Time.deltaTime;
        if (isWait)
        {
            // The comparison is strict, so a phase switches on the first frame past its threshold,
            // and the leftover time is dropped.
            if (timer > stageWaitTime[curStage])
            {
                timer = 0;
                isWait = false;
                switch (curStage)
                {
                    case 0:
                        enterGetGun();
                        break;
                    case 1:
                        enterShoot();
                        break;
                }
            }
        }
        else
        {
            if (timer > stageDuration[curStage])
            {
                timer = 0;
                curStage++;
                isWait = true;
                // After phase 1 ends, curStage reaches 2, past both arrays, so it wraps to 0 and
                // the skill ends.
                if (curStage >= 2)
                {
                    curStage = 0;
                    EndWork();
                }
            }
        }
        // On the frame that returns to waiting, neither per-frame method runs.
        if (!isWait)
            switch (curStage)
            {
                case 0:
                    GetGun();
                    break;
                case 1:
                    Shoot();
                    break;
            }
    }

    public override void EndWork(bool isInterrupt = false)
    {
        base.EndWork(isInterrupt);
        // An interrupted cast resets too, so the next one starts with phase 0's wait.
        timer = 0;
        curStage = 0;
        isWait = true;
        human.GetComponent<EnemyController>().Unlocked();
    }

    private void enterGetGun()
    {
    }

    private void GetGun()
    {

    }

    private void enterShoot()
    {
        Vector3 forward = human.transform.forward;
        float strideLength = GlobalInfos.Get<float>(TerrainAttribute.HalfSize);
        var res = TubeCollection.Collect(ShootPoint.position, strideLength, Config.ShootRange, forward);
        foreach (var one in res)
        {
            // The results are read only up to their first null entry.
            if (one == null)
                break;
            if (one == self)
                continue;
            var con = one.GetComponent<EnemyController>();
            one.Shoot(null, forward, 0f, 0f, Config.ShootDistance, 1f);
        }
    }

    private void Shoot()
    {

    }
}
