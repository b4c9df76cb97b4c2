/*
 * Shows the end-of-level results panel. InitOnce finds its child objects by path, binds texts to a
 * SettlementVM and wires the Replay and Continue buttons. Each Init then has the view model fill
 * its values, sets the win or lose look and plays an entry animation. The grade sprite follows the
 * view model's Grade through a change callback rather than a text binding. Both actions first open
 * the Mask view, and only inside its callback call LevelManager's Restart or LoadMain and close
 * this panel.
 */
using EasyTweener;
using UnityEngine;
using UnityEngine.UI;

public class SettlementPanel : UIView
{
    private SettlementVM        m_settlementVM;
    private Image               m_GradeImage;
    private Image               m_BG;
    private GameObject          m_passEmoji;
    private GameObject          m_failEmoji;
    private TweenSequence       m_sequence;
    private Transform           BGTransform;
    private Transform           EmojiTransform;
    private CanvasGroup         topInfoGroup;
    private Transform           scoreRoot;
    private CanvasGroup         rankGroup;
    private TMPro.TextMeshProUGUI candyText;
    private TMPro.TextMeshProUGUI enemyKillText;
    private TMPro.TextMeshProUGUI eliteKillText;
    private TMPro.TextMeshProUGUI comboText;
    private TMPro.TextMeshProUGUI scoreText;
    private Mask                mask;
    private HorizontalLayoutGroup layoutGroup;



    protected override void InitOnce()
    {
        // SettlementVM must sit on the same object, because every binding below reads its values.
        m_settlementVM = GetComponent<SettlementVM>();
        m_GradeImage = transform.Find("BG/BG/ScoreRoot/TotalScore/Grade/Grade").GetComponent<Image>();
        m_BG = transform.Find("BG/BG").GetComponent<Image>();
        m_failEmoji = transform.Find("BG/BG/Emoji/Fail").gameObject;
        m_passEmoji = transform.Find("BG/BG/Emoji/Pass").gameObject;
        BGTransform = transform.Find("BG/BG");
        EmojiTransform = transform.Find("BG/BG/Emoji");
        topInfoGroup = transform.Find("BG/BG/CenterInfo").GetComponent<CanvasGroup>();
        scoreRoot = transform.Find("BG/BG/ScoreRoot");
        rankGroup = transform.Find("BG/BG/RankBoard").GetComponent<CanvasGroup>();
        candyText = transform.Find("BG/BG/CenterInfo/ScoreInfo/Text (TMP)").GetComponent<TMPro.TextMeshProUGUI>();
        enemyKillText = transform.Find("BG/BG/CenterInfo/EnemyKillCount/Text (TMP)_Count").GetComponent<TMPro.TextMeshProUGUI>();
        eliteKillText = transform.Find("BG/BG/CenterInfo/EliteKillCount/Text (TMP)_Count").GetComponent<TMPro.TextMeshProUGUI>();
        comboText = transform.Find("BG/BG/CenterInfo/Combo/Text (TMP)_Count").GetComponent<TMPro.TextMeshProUGUI>();
        scoreText = transform.Find("BG/BG/ScoreRoot/TotalScore/Text (TMP)_Score").GetComponent<TMPro.TextMeshProUGUI>();
        // TotalScore carries both a Mask and a HorizontalLayoutGroup. The animation switches each
        // off and back on at different points.
        mask = transform.Find("BG/BG/ScoreRoot/TotalScore").GetComponent<Mask>();
        layoutGroup = transform.Find("BG/BG/ScoreRoot/TotalScore").GetComponent<HorizontalLayoutGroup>();
        BindTMPTextToValue("BG/BG/LevelInfo/Text (TMP)_Chapter", m_settlementVM.Chapter);
        BindTMPTextToValue("BG/BG/LevelInfo/Text (TMP)_Level", m_settlementVM.Level);
        BindTMPTextToValue("BG/BG/CenterInfo/ScoreInfo/Text (TMP)", m_settlementVM.CandyCount);
        BindTMPTextToValue("BG/BG/CenterInfo/Combo/Text (TMP)_Count", m_settlementVM.ComboCount);
        BindTMPTextToValue("BG/BG/CenterInfo/EliteKillCount/Text (TMP)_Count", m_settlementVM.EliteKillCount);
        BindTMPTextToValue("BG/BG/CenterInfo/EnemyKillCount/Text (TMP)_Count", m_settlementVM.EnemyKillCount);
        BindTMPTextToValue("BG/BG/ScoreRoot/TotalScore/Text (TMP)_Score", m_settlementVM.Score);
        // Grade drives a sprite, not text, so it is observed through a change callback that
        // OnGradeChanged turns into an image.
        m_settlementVM.Grade.OnValueChanged(OnGradeChanged);
        BindEventToButton("BG/BG/ButtonGroup/Replay/Button", Replay);
        BindEventToButton("BG/BG/ButtonGroup/Continue/Button", Continue);


        BindTMPTextToValue("BG/BG/LevelInfo/Text (TMP)_LevelText", I18NViewModel.GetText("Settlement_Level"));
        BindTMPTextToValue("BG/BG/CenterInfo/Combo/Text (TMP)_Text", I18NViewModel.GetText("Settlement_Combo"));
        BindTMPTextToValue("BG/BG/CenterInfo/EliteKillCount/Text (TMP)_Text", I18NViewModel.GetText("Settlement_EliteKill"));
        BindTMPTextToValue("BG/BG/CenterInfo/EnemyKillCount/Text (TMP)_Text", I18NViewModel.GetText("Settlement_NormalKill"));
        BindTMPTextToValue("BG/BG/ScoreRoot/TotalScore/Text (TMP)_Text", I18NViewModel.GetText("Settlement_Score"));
        BindTMPTextToValue("BG/BG/RankBoard/Text (TMP)_Tip", I18NViewModel.GetText("Settlement_Tip"));
        BindTMPTextToValue("BG/BG/ButtonGroup/Continue/Text (TMP)", I18NViewModel.GetText("Settlement_Continue"));
        BindTMPTextToValue("BG/BG/ButtonGroup/Replay/Text (TMP)", I18NViewModel.GetText("Settlement_Replay"));
    }

    protected override void Init()
    {
        // GetInfo must run first. OnGameState reads GameState, and AnimationSequence reads the
        // counts and score as roll targets while it builds the tweens.
        m_settlementVM.GetInfo();
        OnGameState(m_settlementVM.GameState.Value);
        AnimationSequence();
    }

    protected override void Refresh()
    {
        // The return after Replay keeps a refresh where both keys are down from also running
        // Continue.
        if (Input.GetKeyDown(KeyCode.Space))
        { 
            Replay(); 
            return;
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Continue();
        }
    }

    private void OnGradeChanged(Grade oldValue, Grade newValue)
    {
        // The sprite name is "Grade_" followed by the enum member's name. If no such sprite loads,
        // the previous grade image stays.
        var spriteName = "Grade_" + newValue;
        var sprite = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/Grade", spriteName);
        if (sprite == null) return;
        m_GradeImage.sprite = sprite;
    }

    private void OnGameState(bool isWin)
    {
        if (isWin)
        {
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Vectory);
        }
        else
        {
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Failed);
        }
        // Background and emoji follow the same flag. A missing background sprite leaves the
        // current one in place while the emoji still switch.
        var spriteName = isWin ? "bg_pass" : "bg_fail";
        var sprite = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/Grade", spriteName);
        if (sprite != null)
        {
            m_BG.sprite = sprite;
        }
        if (isWin)
        {
            m_failEmoji.SetActive(false);
            m_passEmoji.SetActive(true);
        }
        else
        {
            m_failEmoji.SetActive(true);
            m_passEmoji.SetActive(false);
        }
    }

    private void Replay()
    { 
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Touch);
        // LevelManager.Restart is not called on click but inside the callback handed to OpenView
        // for the Mask view, and the panel closes itself only there.
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Mask, true, () =>
        {        
            TMonoSingleton<LevelManager>.Instance.Restart();
            TMonoSingleton<UIManager>.Instance.CloseView(this);
        });
    }

    private void Continue()
    { 
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Touch);
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Mask, true, () =>
        {          
            // Same flow as Replay, with LoadMain called instead of Restart.
            TMonoSingleton<LevelManager>.Instance.LoadMain();
            TMonoSingleton<UIManager>.Instance.CloseView(this);
        });
    }


    private void AnimationSequence()
    {
        // Position targets such as BGTransform.position are read while this chain is built, before
        // the start offsets below are applied. Each tween therefore brings its element back to its
        // laid-out place. Append steps follow one another, while each Insert gives its own start
        // time in seconds as the first argument.
        m_sequence = TMonoSingleton<EasyTween>.Instance.Sequence()
                //背板入场动画
                .Append(BGTransform.DoTranslate(BGTransform.position, 0.4f, TweenMode.Resilience))
                .AddCallback(() => 
                {
                    EmojiTransform.gameObject.SetActive(true);
                    // Runs after the background slide. The emoji is shown and pushed 1000 units
                    // left, so the next Append slides it back to the position captured at build
                    // time.
                    EmojiTransform.position += Vector3.left * 1000;
                })
                .Append(EmojiTransform.DoTranslate(EmojiTransform.position, 0.2f, TweenMode.Normal))
                .Insert(0.8f, topInfoGroup.DoAlpha(1f, 0.3f))
                .Insert(0.8f, candyText.DoNumberRoll(0, m_settlementVM.CandyCount.Value, 0.5f))
                .Insert(0.8f, enemyKillText.DoNumberRoll(0, m_settlementVM.EnemyKillCount.Value, 0.5f))
                .Insert(0.8f, eliteKillText.DoNumberRoll(0, m_settlementVM.EliteKillCount.Value, 0.5f))
                .Insert(0.8f, comboText.DoNumberRoll(0, m_settlementVM.ComboCount.Value, 0.5f))
                .AddCallback(() => layoutGroup.enabled = false)
                .Insert(0.8f, scoreRoot.DoScale(Vector3.one, 0.25f))
                .Insert(1.4f, scoreText.DoNumberRoll(0, m_settlementVM.Score.Value, 0.6f))
                .Insert(1.4f, scoreText.transform.DoScale(Vector3.one * 1.3f, m_settlementVM.Score.Value == 0 ? 0 : 0.6f, TweenMode.Parabola, () => 
                {
                    scoreText.transform.localScale = Vector3.one;
                    layoutGroup.enabled = true;
                })) 
                .Insert(2, m_GradeImage.transform.DoScale(Vector3.one * 1.5f, 0.5f, TweenMode.Parabola))
                .Insert(2, m_GradeImage.DoAlpha(1, 0.2f, TweenMode.Smooth))
                .Insert(2.5f, m_GradeImage.transform.DoScale(Vector3.one, 0.1f, TweenMode.Smooth, ()=> mask.enabled = true)) 
                .Insert(3f, rankGroup.DoAlpha(1f, 0.4f))
                .Insert(3f, rankGroup.transform.DoTranslate(rankGroup.transform.position, 0.4f))
                ;
        
        // These start states are set after the chain is built and before Play. The captured
        // targets above are the visible layout, while the tweens begin from hidden, zero-scale or
        // offset values.
        topInfoGroup.alpha = 0;
        EmojiTransform.gameObject.SetActive(false);
        scoreRoot.localScale = Vector3.zero;
        rankGroup.alpha = 0;
        rankGroup.transform.position += Vector3.down * 100;
        var color = m_GradeImage.color;
        color.a = 0;
        m_GradeImage.color = color;
        mask.enabled = false;

        // The background starts 2000 units to the right and slides back to the position captured
        // at build time.
        BGTransform.position += Vector3.right * 2000;

        m_sequence.SetIsUnscaleMode(true);
        m_sequence.Play();
    }
}
