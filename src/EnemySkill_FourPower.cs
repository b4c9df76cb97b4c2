/*
 * Gives the enemy one of four randomly chosen buffs, shown as four effect icons circling above its
 * head. Start loads the Buffs prefab under the enemy and pairs each child with a buff method by
 * index: 0 Blue, 1 Green, 2 Black, 3 Pink. In the first stage the ring spins each frame. Then
 * getRandomBuff picks an index, hides the other three icons and lifts the chosen one. The second
 * stage calls release, which hides the ring and invokes the buff at the stored index.
 */
using EasyTweener;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemySkill_FourPower : EnemySkillBase
{
    private EnemySkill_FourPowerConfig config;
    /// <summary>
    /// Set by getRandomBuff and read by release. Random.Range with int bounds excludes the upper
    /// bound, so with four buffs this is 0 to 3.
    /// </summary>
    private int m_randomIndex;

    /// <summary>
    /// buffs and m_buffEffects are index-aligned, and both are filled in Start, which must run
    /// before OnStartWork.
    /// </summary>
    private System.Action[] buffs = new System.Action[4];
    private Transform[] m_buffEffects = new Transform[4];

    public EnemySkill_FourPower()
    {
        this.config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_FourPowerConfig>();
        skillStages = new SkillStage[]
        {
            new SkillStage(1,2,null,
                new SkillClip(rotateBuff,config.SwitchBuffDuration,null,new SkillEvent(1,getRandomBuff)),
                new SkillClip(null,config.StayDuration)),
            new SkillStage(2,-1,null,
                new SkillClip(null,0,null,new SkillEvent(1,release)),null) 
        };
    }

    protected override bool Condition()
    {
        return true;
    }

    public override void Start()
    {
        buffs[0] = BlueBuff;
        buffs[1] = GreenBuff;
        buffs[2] = BlackBuff;
        buffs[3] = PinkBuff;
        Transform effect = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Effect/Buffs")).transform;
        effect.gameObject.SetActive(false);
        effect.SetParent(human.transform, false);
        m_buffEffects[0] = effect.Find("Blue");
        m_buffEffects[1] = effect.Find("Green");
        m_buffEffects[2] = effect.Find("Black");
        m_buffEffects[3] = effect.Find("Pink");
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        PlayAnimation("Idle", -1);
        // Every m_buffEffects entry is a direct child of the instantiated Buffs root, so index 0
        // is used to reach that shared root.
        m_buffEffects[0].parent.position = human.Top;
        m_buffEffects[0].parent.gameObject.SetActive(true);
        foreach (Transform go in m_buffEffects)
        {
            go.gameObject.SetActive(true);
            // The current scale is read as the tween's end value before the next line zeroes it,
            // so each icon grows from nothing back to its prefab scale over 0.3 seconds.
            EasyTweener.TransformTweenExtension.DoScale(go, go.transform.localScale, 0.3f, TweenMode.Parabola);
            go.transform.localScale = Vector3.zero;
        }
        // Places the four icons 0.4 units from the root's centre: Blue forward, Green right, Black
        // back and Pink left.
        m_buffEffects[3].localPosition = Vector3.left * 0.4f;
        m_buffEffects[0].localPosition = Vector3.forward * 0.4f;
        m_buffEffects[1].localPosition = Vector3.right * 0.4f;
        m_buffEffects[2].localPosition = Vector3.back * 0.4f;
    }

    public override void EndWork(bool isInterrupt = false)
    {
        base.EndWork(isInterrupt);
        m_buffEffects[0].parent.gameObject.SetActive(false);
        foreach (Transform go in m_buffEffects)
        {
            go.StopAllTween();
        }
    }

    private void rotateBuff(float t)
    {
        // Turns the whole ring at 100 degrees per second about world up.
        m_buffEffects[0].parent.Rotate(Vector3.up, 100 * Time.deltaTime);
    }

    private void getRandomBuff()
    {
        m_randomIndex = Random.Range(0, buffs.Length);

        for (int i = 0;i < m_buffEffects.Length;i++)
        {
            if( i != m_randomIndex)
            {
                m_buffEffects[i].gameObject.SetActive(false);
            }
        }

        // The chosen icon rises 0.6 units over half of StayDuration, which is the length of the
        // clip that follows.
        EasyTweener.TransformTweenExtension.DoLocalTranslate(m_buffEffects[m_randomIndex], Vector3.up * 0.6f, config.StayDuration * 0.5f, TweenMode.Parabola);
    }

    private void release()
    {
        m_buffEffects[0].parent.gameObject.SetActive(false);
        buffs[m_randomIndex]?.Invoke();
    }

    private void BlueBuff()
    {
        human.SpeedFactor += this.config.SpeedChangeRate;
    }

    private void GreenBuff()
    {
        // Heals by a fraction of max health: with Health 200 and HealthChangeRate 0.25, CurrHP
        // rises by 50.
        human.CurrHP += human.Info.Health * this.config.HealthChangeRate;
        TSceneSingleton<EffectManager>.Instance.Play(1014, human.transform.position, human.transform);
    }

    private void BlackBuff()
    {
        // The collected array ends at its first null entry, so the loop stops there. Every enemy
        // before that point takes BangDamage.
        var group = CircleCollection.Collect(human.transform.position, this.config.BangRange);
        foreach (var one in group)
        {
            if (one == null)
                break;
            one.GetDamage(this.config.BangDamage);
        }
    }

    private void PinkBuff()
    {
    }
}
