/*
 * Holds one enemy's skills. Init builds each skill from its ID, starts it and files it as active
 * or passive, and Tick drives them each frame. An active skill that starts working takes exclusive
 * control until it stops, and Tick returns true meanwhile so the caller skips its own logic.
 * SetMask suppresses skills by ID, and End tears everything down so Init can run again.
 */
using System.Collections.Generic;

public class EnemySkillController
{
    private EnemyController enemy;
    private List<EnemySkillBase> skillList = new();
    private List<EnemySkillBase> passiveSkillList = new();

    private EnemySkillBase releasingSkill;
    private List<int> m_skillMask = new();
    private bool m_isEnable;

    public void Init(EnemyController enemy, UnityEngine.Animator animator, int[] skillID)
    {
        if (skillID == null || enemy == null || m_isEnable)
            return;
        m_isEnable = true;
        this.enemy = enemy;
        // Skills are started in array order and listed only after their Start, so a skill's Start
        // can find through GetSkill only skills whose IDs come earlier. A Type other than 0 or 1
        // is started but kept in neither list.
        foreach (var item in skillID)
        {
            EnemySkillBase skill = EnemySkillBase.GetSkillByID(item);
            skill.Init(item, enemy, animator, this);
            skill.Start();
            if (skill.SkillInfo.Type == 0)
                skillList.Add(skill);
            else if (skill.SkillInfo.Type == 1)
                passiveSkillList.Add(skill);
        }
    }

    /// <summary>
    /// 返回True时跳过下一步的逻辑执行
    /// </summary>
    public bool Tick(float deltaTime)
    {
        if (releasingSkill != null)
        {
            // When the releasing skill stops, it is dropped but true is still returned, so normal
            // logic resumes on the next tick.
            if (!releasingSkill.isWorking)
                releasingSkill = null;
            else
                releasingSkill.Update(deltaTime);
            return true;
        }

        foreach (var item in passiveSkillList)
        {
            if (!m_skillMask.Contains(item.SkillInfo.ID))
                item.Update(deltaTime);
        }
        // Active skills run in list order. The first one that is working after its Update takes
        // over, and later ones are not updated this tick.
        foreach (var item in skillList)
        {
            if (!m_skillMask.Contains(item.SkillInfo.ID))
            {
                item.Update(deltaTime);
                if (item.isWorking)
                {
                    DialogBoxManager.Instance.Show(enemy, item.SkillInfo.ID);
                    releasingSkill = item;
                    return true;
                }
            }
        }

        return false;
    }

    public void End()
    {
        if (!m_isEnable)
            return;

        if (releasingSkill != null)
            releasingSkill.EndWork(false); // 强行中断
        releasingSkill = null;
        foreach (var item in skillList)
        {
            item.End();
        }
        skillList.Clear();
        passiveSkillList.Clear();
        m_skillMask.Clear();
        m_isEnable = false;
    }

    public void Interrupt()
    {
        if (releasingSkill == null)
            return;
        releasingSkill.EndWork(true);
        releasingSkill = null;
    }

    /// <summary>
    /// 屏蔽某些技能
    /// </summary>
    public void SetMask(int[] mask, bool isMask)
    {
        foreach (var item in mask)
        {
            // The Contains checks make the mask behave as a set, so a repeated ID is never added
            // twice.
            if (m_skillMask.Contains(item))
            {
                if (!isMask)
                    m_skillMask.Remove(item);
            }
            else
            {
                if (isMask)
                    m_skillMask.Add(item);
            }
        }
    }

    #region 信息

    public T GetSkill<T>() where T : EnemySkillBase
    {
        // Active skills are searched before passive ones, and the first instance of T wins. The
        // result is null if nothing matches.
        foreach (var item in skillList)
            if (item is T t)
                return t;
        foreach (var item in passiveSkillList)
            if (item is T t)
                return t;
        return null;
    }

    #endregion
}
