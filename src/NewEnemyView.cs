/*
 * Presents a newly met enemy with name, type, introduction, HP, speed, avatar and a list of skill
 * views. Init fills the view model for the given enemy id, ShowAnimation slides three background
 * panels into place one after another and then grows the avatar, and only then can a click or any
 * key close the view, dispatching EndNewEnemyShow. HideAnimation moves the panels back and closes
 * the skill views so the next show starts fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewEnemyView : UIView
{
    List<UIView> SkillList = new List<UIView>();

    /// <summary>
    /// The second argument sits at size 20 after a character whose colour has zero alpha, so that
    /// character is drawn invisibly but still takes up space between name and type.
    /// </summary>
    string TitleTemplete = "{0}<size=20><color=#00000000>入</color>{1}</size>";
    /// <summary>
    /// Draws the first character of a word at size 78 and the rest at size 53.
    /// </summary>
    string NewTemplete = "<size=78>{0}</size><size=53>{1}</size>";

    /// <summary>
    /// Panels moved by ListAnimation in list order; recordPosition holds their start positions by
    /// the same index.
    /// </summary>
    List<Transform> BackgroundViews = new List<Transform>();
    List<Vector3> recordPosition = new List<Vector3>();
    NewEnemyVM newEnemyVM;

    Image EnemyImage;
    TextMeshProUGUI NewTextGUI;

    Transform SkillParent;
    Transform SkillTitle;

    /// <summary>
    /// Index of the next panel ListAnimation moves; reset in Init and HideAnimation.
    /// </summary>
    int animationIndex = 0;

    protected override void InitOnce()
    {
        SkillParent = transform.Find("GBackground/TextBackground/Container/Skills");
        SkillTitle = transform.Find("GBackground/TextBackground/Container/SkillTitle");
        newEnemyVM = GetComponent<NewEnemyVM>();

        EnemyImage = transform.Find("GBackground/EnemyContainer/Enemy").GetComponent<Image>();


        BackgroundViews.Add(transform.Find("GBackground"));
        BackgroundViews.Add(transform.Find("GBackground/TextBackground"));
        BackgroundViews.Add(transform.Find("GBackground/Fire"));

        NewTextGUI = transform.Find("GBackground/Fire/Text").GetComponent<TextMeshProUGUI>();

        BindTMPTextToValue("GBackground/TextBackground/Container/SkillTitle", I18NViewModel.GetText("New_Enemy_Skill_Title"));
        BindTMPTextToValue("GBackground/Button/OK", I18NViewModel.GetText("New_Enemy_OK_Button"));

        BindTMPTextToValue("GBackground/TextBackground/NameAndType", newEnemyVM.Title);
        BindTMPTextToValue("GBackground/TextBackground/Container/Introduction", newEnemyVM.Introduction);
        BindTMPTextToValue("GBackground/TextBackground/Labels/NewEnemyLabelItemHP/Text", newEnemyVM.HP);
        BindTMPTextToValue("GBackground/TextBackground/Labels/NewEnemyLabelItemSpeed/Text", newEnemyVM.Speed);

        BindImageToValue("GBackground/EnemyContainer/Enemy", newEnemyVM.Avatar, false);


        BindEventToButton("GBackground/Button", CloseCurrent);

        base.InitOnce();
    }

    void OnNewTextChange((string text, TMP_FontAsset font) oldValue, (string text, TMP_FontAsset font) newValue, GameObject obj)
    {
        string toSet = string.Format(NewTemplete, newValue.text[0], newValue.text.Substring(1));
        obj.GetComponent<TextMeshProUGUI>().text = toSet; 
    }

    /// <summary>
    /// Set only when the avatar tween finishes; CloseCurrent ignores requests until then.
    /// </summary>
    bool showUnLock = false;

    protected override void Init()
    {
        showUnLock = false;
        animationIndex = 0;
        int id = (int)Datapacket;

        // GenerateSkill is passed to the view model as the callback that receives the enemy's text
        // and sprite ids.
        newEnemyVM.UpdateInfo(id, GenerateSkill);

        foreach (var background in BackgroundViews)
        {
            recordPosition.Add(background.localPosition);
        }

        var newText = I18NViewModel.GetText("New_Enemy_NEW");
        // For example a localized "NEW" becomes "<size=78>N</size><size=53>EW</size>"; the text
        // needs at least one character, since text[0] throws on an empty string.
        string toSet = string.Format(NewTemplete, newText.Value.text[0], newText.Value.text.Substring(1));
        NewTextGUI.text = toSet;
        UIUtilities.UpdateTMPTextFont(NewTextGUI, newText.Value.font);

        base.Init();
    }

    public void GenerateSkill(List<string> skills, string nameId, string typeId, string introductionId, string spriteId, string HPId, string speedId)
    {
        // The title uses the name's font even though it also holds the type text.
        newEnemyVM.Title.Value = (string.Format(TitleTemplete, I18NViewModel.GetText(nameId).Value.text, I18NViewModel.GetText(typeId).Value.text), I18NViewModel.GetText(nameId).Value.font);

        newEnemyVM.Introduction.Value = I18NViewModel.GetText(introductionId).Value;

        if (skills != null && skills.Count > 0)
        {
            SkillParent.gameObject.SetActive(true);
            
            SkillTitle.gameObject.SetActive(true);
            foreach (var skill in skills)
            {
                // Each skill view is kept in SkillList so HideAnimation can close it.
                SkillList.Add(TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.NewEnemySkillView, SkillParent, skill));
            }
        }
        else
        {
            SkillParent.gameObject.SetActive(false);SkillTitle.gameObject.SetActive(false);
        }

        Sprite sprite = TSingleton<AssetsManager>.Instance.GetAssetFromCache<Sprite>(spriteId);
        // Without a cached sprite the image keeps whatever sprite it already had.
        if (EnemyImage != null && sprite != null)
        {
            EnemyImage.sprite = sprite;
        }

        newEnemyVM.HP.Value = I18NViewModel.GetText(HPId).Value;
        newEnemyVM.Speed.Value = I18NViewModel.GetText(speedId).Value;
    }

    public void CloseCurrent()
    {
        if (!showUnLock)
        {
            return;
        }
        TSingleton<EventManager>.Instance.DispatchEvent(LevelLogicEvent.EndNewEnemyShow);
        TMonoSingleton<UIManager>.Instance.CloseView(this);
    }

    private void ListAnimation()
    {
        // Each call tweens one panel to x and y zero, keeping the first panel's z, over 0.13
        // seconds and passes itself as the completion callback, so the three moves run in sequence
        // and the fourth call grows the avatar.
        if (animationIndex < BackgroundViews.Count)
        {
            Vector3 position = new Vector3(0, 0, BackgroundViews[0].localPosition.z);
            UIAnimation.TweenMoveLocalPosition(BackgroundViews[animationIndex], position, 0.13f, "NewEnemyFastMove", ListAnimation);
            
            animationIndex++;
            return;
        }
        UIAnimation.TweenMoveLocalScaleY(EnemyImage.transform, 1, 0.2f, "EnemyImageAppear", () => { 
            showUnLock = true;
        });
    }

    protected override IEnumerator ShowAnimation()
    {
        // The avatar starts at zero height and is scaled back to 1 at the end of ListAnimation.
        EnemyImage.transform.localScale = new Vector3(1, 0, 1);
        ListAnimation();
        
        return base.ShowAnimation();
    }
    
    protected override IEnumerator HideAnimation()
    {
        for (int i =0; i< BackgroundViews.Count; i++)
        {
            // Returns panels to their recorded start positions almost instantly so the next
            // ShowAnimation slides them in again.
            UIAnimation.TweenMoveLocalPosition(BackgroundViews[i], recordPosition[i], 0.01f, "NewEnemyFastMove");
        }

        foreach (var view in SkillList)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(view);
        }

        SkillParent.gameObject.SetActive(true);

        SkillList.Clear();

        animationIndex = 0;
        EnemyImage.transform.localScale = new Vector3(1, 0, 1);
        return base.HideAnimation();
    }

    protected override void Refresh()
    {
        // Any key press asks to close each frame, still subject to the showUnLock check.
        if (Input.anyKeyDown)
        {
            CloseCurrent();
        }
        base.Refresh();
    }

    protected override void Clear()
    {
        base.Clear();
    }
}
