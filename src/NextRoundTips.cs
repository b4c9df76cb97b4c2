/*
 * Shows a timed banner before a round: buff icons, one icon per enemy id with its summed count,
 * and a normal or super-round heading. Init builds these child views from a Package in Datapacket
 * and records them in views, Refresh counts package.duration down in unscaled time and closes the
 * banner, and Clear closes every child view it opened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NextRoundTips : UIView
{
    List<UIView> views = new List<UIView>();
    Transform enemyIconBar;
    Transform buffRoot;

    Vector3 originScale;

    GameObject normalRound;
    GameObject superRound;

    /// <summary>
    /// Handed in through Datapacket; enemies is a list of groups of (enemy id, count) pairs, and
    /// buffs maps a buff key to the value shown on its icon.
    /// </summary>
    public class Package
    {
        public Dictionary<string, float> buffs;
        public List<List<Vector2Int>> enemies;
        public float duration = 3f;
        public bool isSuperRound;
    }

    protected override void InitOnce()
    {
        BindTMPTextToValue("Image-Normal/Text (TMP)", I18NViewModel.GetText("GamingPanel_NextRoundTips_Text"));
        BindTMPTextToValue("Image-Super/Text (TMP)", I18NViewModel.GetText("GamingPanel_NextSuperRoundTips_Text"));

        buffRoot = GetUIComponent<Transform>("Buff");
        enemyIconBar = GetUIComponent<Transform>("EnemyIconBar");

        originScale = transform.localScale;

        normalRound = GetUIComponent<GameObject>("Image-Normal");
        superRound = GetUIComponent<GameObject>("Image-Super");
    }

    protected override IEnumerator ShowAnimation()
    {
        yield return UIAnimation.Scale(true, originScale, transform);
    }

    protected override IEnumerator HideAnimation()
    {
        yield return UIAnimation.Scale(false, originScale, transform);
    }

    protected override void Init()
    {
        var package = (Package)Datapacket;

        // buffs may be null, but enemies is iterated directly and must not be null.
        if (package.buffs != null)
        {
            foreach (var buff in package.buffs)
            {
                BuffIcon buffIcon = (BuffIcon)TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.BuffIcon, buffRoot, buff.Key);
                buffIcon.UpdateInfo(buff.Value, true);
                views.Add(buffIcon);
            }
        }

        // Counts for the same id add up across all groups: [(5,2)] and [(5,3),(7,1)] give 5→5 and
        // 7→1.
        Dictionary<int, int> enemyDic = new Dictionary<int, int>();

        foreach (var groupEnemies in package.enemies)
        {
            foreach (var enemy in groupEnemies)
            {
                if (!enemyDic.ContainsKey(enemy.x))
                {
                    enemyDic[enemy.x] = enemy.y;
                }
                else
                {
                    enemyDic[enemy.x] += enemy.y;
                }
            }
        }

        foreach (var item in enemyDic)
        {
            EnemyIcon enemyIcon = (EnemyIcon)TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.EnemyIcon, enemyIconBar, item.Key);
            enemyIcon.UpdateValue(item.Value);
            views.Add(enemyIcon);
        }
        autoCloseTimer = package.duration;
        normalRound.SetActive(!package.isSuperRound);
        superRound.SetActive(package.isSuperRound);
    }

    float autoCloseTimer;

    protected override void Refresh()
    {
        base.Refresh();

        // Unscaled time keeps the countdown at real-time speed whatever Time.timeScale is; with
        // the default 3 the banner closes about three seconds after Init.
        autoCloseTimer -= Time.unscaledDeltaTime;
        if (autoCloseTimer <= 0)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(this);
        }
    }

    protected override void Clear()
    {
        base.Clear();
        foreach (var view in views)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(view);
        }
        views.Clear();
    }
}
