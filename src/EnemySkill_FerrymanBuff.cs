/*
 * A passive counter. While started, it listens for enemy deaths, and for each death within Range
 * of this living enemy it raises BuffCount and grows BodySize; Ferryman reads the count.
 */
using UnityEngine;

public class EnemySkill_FerrymanBuff : EnemySkillBase
{
    private EnemySkill_FerrymanBuffConfig Config;

    public int BuffCount { get; private set; }

    public EnemySkill_FerrymanBuff()
    {
        Config = SkillConfigManager.Instance.GetConfig<EnemySkill_FerrymanBuffConfig>();
    }

    public override void Start()
    {
        base.Start();
        EventManager.Instance.AddEventListener<EnemyController>(EnemyEvent.EnemyDeath, OnEnmeyDeath);
    }

    public override void End()
    {
        base.End();
        EventManager.Instance.RemoveEventListener<EnemyController>(EnemyEvent.EnemyDeath, OnEnmeyDeath);
    }

    /// <summary>
    /// The skill never releases on its own.
    /// </summary>
    protected override bool Condition() { return false; }

    private void OnEnmeyDeath(EnemyController enemy)
    {
        if (human == null)
            return;
        if (human.isDead)
            return;

        Vector3 pos = enemy.transform.position;
        // Heights are flattened so only horizontal distance counts. For example, Range 3 admits
        // squared distances up to 9.
        pos.y = human.transform.position.y;
        if ((pos - human.transform.position).sqrMagnitude > Mathf.Pow(Config.Range, 2))
            return;

        BuffCount++;
        human.BodySize += Config.WeightIncreaseRate;
    }
}
