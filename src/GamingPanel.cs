/*
 * Drives the in-level HUD: binds round, score, health and coin text to LevelInfoVM, wires the
 * setting, pause and speed buttons, and on each Init opens the trap cards plus the buff and enemy
 * icon bars under their anchors. Clear closes those two bars by name, pairing with the opens in
 * Init.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamingPanel : CommonGamingPanel
{
    LevelInfoVM levelInfoVM;
    Transform trapCreateBar;

    Transform buffBarRoot;
    Transform enemyIconBarRoot;

    protected override void InitOnce()
    {
        base.InitOnce();

        trapCreateBar = GetUIComponent<Transform>("BottomBar/TrapCreateBar");
        buffBarRoot= GetUIComponent<Transform>("Buff");
        enemyIconBarRoot= GetUIComponent<Transform>("Enemy");

        var currentRound = GetUIComponent<TMPro.TextMeshProUGUI>("Rounds/Background/Text (TMP)-CurrentRound");
        var score =GetUIComponent<TMPro.TextMeshProUGUI>("Score/Background/Text (TMP)-Score");
        var health = GetUIComponent<TMPro.TextMeshProUGUI>("Health/Background/Text (TMP)-Health");
        var coins = GetUIComponent<TMPro.TextMeshProUGUI>("BottomBar/Coins/Text (TMP)-Coins");

        levelInfoVM = GetComponent<LevelInfoVM>();
        // Round, score and coin labels get a change callback that bounces them; the scale is
        // captured here once, so each bounce returns to the layout scale.
        BindTMPTextToValue(currentRound, levelInfoVM.CurrentRound, OnNumberChange(currentRound.transform.localScale));
        BindTMPTextToValue("Rounds/Background/Text (TMP)-TotalRound", levelInfoVM.TotalRound);
        BindTMPTextToValue(score, levelInfoVM.Score, OnNumberChange(score.transform.localScale));
        BindTMPTextToValue(health, levelInfoVM.Health);
        BindTMPTextToValue(coins, levelInfoVM.Coins, OnNumberChange(coins.transform.localScale));

        // Pauses the level before opening the pause menu, whose resume button dispatches
        // UIEvent.Resume.
        BindEventToButton("Button-Setting", () => { TMonoSingleton<LevelManager>.Instance.Pause(); TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.PauseMenu); });
        BindEventToButton("Button-Pause", OnPauseBtnClick);
        BindTMPTextToValue("Button-Pause/Text (TMP)", I18NViewModel.GetText("GamingPanel_PauseText"));
        BindEventToButton("Button-Accelerate", OnAccelerateBtnClick);
        // The accelerate label shows the current TimeScaleFactor.
        BindTMPTextToValue("Button-Accelerate/Text (TMP)-Num", levelInfoVM.TimeScaleFactor);
    }
    protected override void Init()
    {
        base.Init();
        // Datapacket must be an int array of trap card ids; any other type throws on this cast.
        int[] trapCardIDs = (int[])Datapacket;
        OpenTrapCards(trapCardIDs, trapCreateBar);

        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.BuffInfosBar, buffBarRoot);
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.EnemyIconBar, enemyIconBarRoot);

    }

    protected override void Clear()
    {
        base.Clear();
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.BuffInfosBar);
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.EnemyIconBar);
    }

    private UnityAction<int, int, GameObject> OnNumberChange(Vector3 originScale)
    {
        // Only increases animate; a drop, e.g. coins 50 to 30, leaves the label still. Each rise
        // starts its own Bounce coroutine on this panel.
        return (int oldValue, int newValue, GameObject go) =>
        {
            if (oldValue < newValue)
            {
                StartCoroutine(UIAnimation.Bounce(go.transform, originScale));
            }
        };
    }
    private UnityAction<int, int, GameObject> OnHealthChange(Vector3 originScale)
    {
        return (int oldValue, int newValue, GameObject go) =>
        {
            if (oldValue < newValue)
            {
                StartCoroutine(UIAnimation.Bounce(go.transform, originScale));
            }
        };
    }
}
