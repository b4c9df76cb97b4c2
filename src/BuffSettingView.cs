/*
 * Edits the enemy tool's buff lists through two areas: a collapsible catalogue of read-only buff
 * cards, and a paged area holding the editable cards of one list. Clicking a catalogue card adds
 * that buff to the current page. The editable cards report removals and value changes back as tool
 * events. Page is 1-based in the UI, so every dispatch passes Page.Value - 1 as the list index.
 * Whenever BuffsListInfoVM publishes a new Buffs array, all editable cards are closed and rebuilt
 * from it, and buffCards tracks the open ones so they can be closed together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// buff设置界面
/// </summary>
public class BuffSettingView : UIView
{
    BuffsListInfoVM buffsListInfoVM;

    Transform       buffCardsList;
    float           buffCardsListHeight;
    Vector3         originPosition;
    bool            isCollapse;

    Transform       totalCardsContent;
    Transform       buffsContent;

    List<UIView>    buffCards = new List<UIView>();

    protected override void InitOnce()
    {
        buffsListInfoVM    = GetComponent<BuffsListInfoVM>();

        buffCardsList       = GetUIComponent<Transform>("BuffCardsList");
        // The height is read once, before any collapse, and ToggleCollapse moves the list down by
        // this amount.
        buffCardsListHeight = (buffCardsList as RectTransform).sizeDelta.y;

        BindEventToButton("BuffCardsList/Button-Collapse", ToggleCollapse);

        totalCardsContent  = GetUIComponent<Transform>("BuffCardsList/Viewport/Content");
        buffsContent       = GetUIComponent<Transform>("Buffs/Viewport/Content");
        // The catalogue cards are created once here with fixed ids, and their only callback adds
        // the buff to the current page.
        string[] buffs = new string[] { "MoveSpeed", "Health" };
        foreach(var buff in buffs)
        {
            // buff总表界面
            TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.BuffCard, totalCardsContent, new BuffCard.Package()
            {
                id       = buff, 
                editable = false, 
                clickCB  = GetClickCB(buff)
            });
        }

        // 间隔输入框
        TwoWayBindValueToInputField("Buffs/Bottom/InputField", buffsListInfoVM.Interval);

        // 滚动条
        TwoWayBindValueToSlider("Buffs/Bottom/Slider", buffsListInfoVM.Page);
        BindSliderMaxToValue("Buffs/Bottom/Slider", buffsListInfoVM.TotalPage);
        BindTextToValue("Buffs/Bottom/Text-Page", buffsListInfoVM.Page);

        // 移除按钮
        BindEventToButton("Buffs/Bottom/Button-Remove", () =>
        {
            // Sends the current page as a 0-based index, e.g. page 2 sends 1.
            ATool.DispatchEvent(ToolEvent.EnemyTool_RemoveBuffs, buffsListInfoVM.Page.Value - 1);
        });

        // 添加按钮
        BindEventToButton("Buffs/Bottom/Button-Add" , () => 
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_IncreaseBuffs);
        });

        // 添加buff
        buffsListInfoVM.Buffs.OnValueChanged((oldValue, newValue) => 
        {
            // Old cards are closed first, so a null array leaves the area empty. Otherwise one
            // editable card is opened per pair, carrying its stored value.
            CloseAllCards();
            if (newValue == null)
                return;

            foreach(var pair in newValue)
            {
                string buffType = pair.Key;
                float  buffValue= pair.Value;

                UIView card = null;

                card = TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.BuffCard, buffsContent, new BuffCard.Package()
                {
                    id           = buffType,
                    value        = buffValue,
                    editable     = true,
                    removeCardCB = GetRemoveCardCB(),
                    changeValueCB= GetChangeValueCB()
                });
                buffCards.Add(card);
            }
        });
    }

    void ToggleCollapse()
    {
        // Vector3.zero marks the rest position as not yet recorded, so it is read on the first
        // toggle and reused afterwards.
        if (originPosition == Vector3.zero)
        {
            originPosition = buffCardsList.position;
        }

        // Collapsing targets a point one list height below the rest position, e.g. a height of 200
        // gives 200 units down. Expanding returns to the rest position. Stopping running
        // coroutines first keeps an earlier FlyTo from moving the list at the same time.
        Vector3 target = isCollapse ? originPosition : originPosition + Vector3.down * buffCardsListHeight;

        isCollapse = !isCollapse;
        StopAllCoroutines();
        StartCoroutine(UIAnimation.FlyTo(buffCardsList, target, 1000));
    }

    void CloseAllCards()
    {
        foreach(var card in buffCards)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(card);
        }
        buffCards.Clear();
    }

    Action GetClickCB(string buffType)
    {
        return () => 
        {
            // The tool adds the buff with value 0 to the current list. It returns -1 when there is
            // no list and 1 when the buff is already in it. Only other results open a new editable
            // card, whose value stays at its default 0.
            int val = (int)ATool.DispatchEvent(ToolEvent.EnemyTool_AddBuff, buffsListInfoVM.Page.Value - 1, buffType, 0f);
            if (val == -1)
            {
                TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.WarningTips, "未添加Buffs列表");
                return ;
            }
            else if (val == 1)
            {
                TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.WarningTips, $"Buff: {buffType}已存在");
                return ;
            }

            UIView card = null;
            card = TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.BuffCard, buffsContent, new BuffCard.Package()
            {
                id        = buffType,
                editable  = true,
                removeCardCB = GetRemoveCardCB(),
                changeValueCB= GetChangeValueCB()
            });
            buffCards.Add(card);
        };
    }

    Action<UIView, string> GetRemoveCardCB()
    {
        return (card, buffType) => 
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_RemoveBuff, buffsListInfoVM.Page.Value - 1, buffType);
            // The tool is told first, then the card leaves buffCards before it is closed, so
            // CloseAllCards won't close it again.
            buffCards.Remove(card);
            TMonoSingleton<UIManager>.Instance.CloseView(card);
        };
    }

    Action<UIView, string, float> GetChangeValueCB()
    {
        return (card, buffType, newValue) => 
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_ChangeBuff, buffsListInfoVM.Page.Value - 1, buffType, newValue);
        };
    }
}
