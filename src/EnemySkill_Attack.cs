/*
 * A basic attack. Condition looks for a damageable trap straight ahead, and the skill's single
 * event deals this enemy's damage to that trap.
 */
using UnityEngine;

public class EnemySkill_Attack : EnemySkillBase
{
    private EnemySkill_AttackConfig Config;

    private TrapBase target;

    public EnemySkill_Attack()
    {
        skillStages = new SkillStage[]
        {
            new SkillStage
            (
                1,
                -1,
                null,
                new SkillClip(null,0.1f,null,new SkillEvent(1f,Attack)),
                null
            )
        };

        Config = SkillConfigManager.Instance.GetConfig<EnemySkill_AttackConfig>();
    }

    protected override bool Condition()
    {
        var traps = TubeCollection.CollectTrap(human.Center, 0.1f, Config.AttackDistace, human.transform.forward);
        // Only the first trap from the tube cast is considered, and a null first entry means
        // nothing was hit.
        if (traps[0] == null)
            return false;
        if (!traps[0].canGetDamage)
            return false;
        target = traps[0];
        return true;
    }

    private void Attack()
    {
        if (target == null)
            return;

        target.GetDamage(human.Info.Damage);

        // Clearing the target makes a repeated event call do nothing.
        target = null;
    }
}
