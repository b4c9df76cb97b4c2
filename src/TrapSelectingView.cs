/*
 * Runs the screen where the player picks traps: each level-1 trap entry gets a TrapCard2 in a
 * scroll list, and selecting one places a TrapCard in the next bottom slot, up to a limit given on
 * each opening. InitOnce builds the cards, tabs, buttons and text bindings once; Init reapplies
 * each opening's packet of new, unlocked and preselected IDs. AddToSlot and RemoveFromSlot keep
 * selectedTrapIDs, trapCardsInSlot and selectedCount in step. The start button passes the selected
 * IDs on, and ShowTrapInfo fills the info panel when its event fires while the view is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using System;


public class TrapSelectingView : UIView
{
    [SerializeField]
    private Color detailTextColor;

    /// <summary>
    /// AddToSlot fills slots[selectedCount], and ReorderSlot moves each emptied slot to the end of
    /// this list.
    /// </summary>
    List<Transform> slots = new List<Transform>();
    /// <summary>
    /// IDs in the order chosen; the start button sends this list as an array.
    /// </summary>
    List<int> selectedTrapIDs = new List<int>();
    /// <summary>
    /// List card for each level-1 trap ID, built once in InitOnce and reused on every opening.
    /// </summary>
    Dictionary<int, TrapCard2> trapCards = new Dictionary<int, TrapCard2>();
    /// <summary>
    /// Slot card per selected ID, which RemoveFromSlot uses to find the slot to empty.
    /// </summary>
    Dictionary<int, TrapCard> trapCardsInSlot = new Dictionary<int, TrapCard>();
    /// <summary>
    /// Detail views opened by the last ShowTrapInfo, closed by the next call.
    /// </summary>
    List<UIView> detailViews = new List<UIView>();

    private LevelInfoVM levelInfoVM;
    private TrapIconVM trapInfoVM;
    private Transform content;
    private GameObject backpack;
    private Transform detail;
    private RectTransform typeInfoGroup;
    private int limited;
    private int selectedCount;
    /// <summary>
    /// True while the backpack panel is hidden by TogglePreview.
    /// </summary>
    private bool isPreview;

    protected override void InitOnce()
    {
        foreach (Transform slot in GetUIComponent<Transform>("BottomBar/TrapSlots"))
        {
            slots.Add(slot);
        }

        var info = "Background/Image-InfoBackground";

        content = GetUIComponent<Transform>("Background/Scroll View/Viewport/Content");
        backpack = GetUIComponent<GameObject>("Background");
        detail = GetUIComponent<Transform>(info + "/Contents/Details");
        typeInfoGroup = GetUIComponent<RectTransform>(info + "/Image-Line/TrapType");

        // 根据当前陷阱ID创建信息数据
        var collection = TSingleton<CfgManager>.Instance.GetTable<TrapInfoTable>();
        foreach (var trapInfo in collection)
        {
            // Only level-1 entries get a card, so trapCards holds only those IDs.
            if (trapInfo.Level != 1)
            {
                continue;
            }

            var data = TSingleton<TrapInfoConfigManager>.Instance.GetConfig(trapInfo.ID);
            var card = (TrapCard2)TMonoSingleton<UIManager>.Instance.OpenView(
                UIViewName.TrapCard2,
                content,
                new TrapCard2.Packet
                {
                    trapInfo = data,
                    btnClickCallback = isSelected =>
                    {
                        // The return value tells the card whether the change was accepted; a
                        // selection at the limit returns false and leaves the slots unchanged.
                        if (isSelected)
                        {
                            if (selectedCount >= limited)
                            {
                                return false;
                            }

                            AddToSlot(data);
                            return true;
                        }
                        else
                        {
                            // Deselecting from the list removes the slot card by ID, the same path
                            // as clicking the slot card.
                            RemoveFromSlot(trapInfo.ID);
                            return true;
                        }
                    }
                });
            trapCards.Add(trapInfo.ID, card);
            // Every card starts locked; Init unlocks the IDs named in its packet.
            card.SetLock(true);
        }

        levelInfoVM = GetComponent<LevelInfoVM>();
        trapInfoVM = GetComponent<TrapIconVM>();
        // VM: Toggle
        var total = "Background/Toggle Group/Toggle-Total";
        var ground = "Background/Toggle Group/Toggle-Ground";
        var wall = "Background/Toggle Group/Toggle-Wall";
        // Total keeps cards whose type contains any TrapType.All flag, Ground hides cards with
        // OnWall, and Wall shows only those with it.
        BindEventToToggle(total, false, (isOn, toggle) => TabChange(isOn, toggle, type => type.ContainsAny(TrapType.All)));
        BindEventToToggle(ground, false, (isOn, toggle) => TabChange(isOn, toggle, type => !type.ContainsAny(TrapType.OnWall)));
        BindEventToToggle(wall, false, (isOn, toggle) => TabChange(isOn, toggle, type => type.ContainsAny(TrapType.OnWall)));
        // 开始按钮
        BindEventToButton("Button-Start", () =>
        {
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Touch);

            // With nothing selected the click only plays the sound.
            if (selectedTrapIDs.Count == 0)
            {
                return;
            }

            // The control panel closes first, then the gaming panel opens with the IDs, then the
            // preparation view, and finally FinishSelectingTraps carries its own copy of the IDs.
            TMonoSingleton<UIManager>.Instance.CloseCurrent(UIViewType.CtrlPanel, ViewName);
            TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.GamingPanel, selectedTrapIDs.ToArray());
            TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.PreparationView, false);
            TSingleton<EventManager>.Instance.DispatchEvent(TrapEvent.FinishSelectingTraps, selectedTrapIDs.ToArray());
        });
        // 返回按钮
        BindEventToButton("Button-Back", () =>
        {
            TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Mask, true, TMonoSingleton<LevelManager>.Instance.LoadMain);
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Touch);
        });
        // 画面放大缩小
        BindEventToButton<Button>("Image-Title/Button-Toggle", btn =>
        {
            TogglePreview();
            // Half a turn per press, so two presses restore the button's angle.
            btn.transform.Rotate(Vector3.forward, 180);
        });
        // 金币
        BindTMPTextToValue("BottomBar/Coins/Text (TMP)-Coins", levelInfoVM.Coins);
        // 陷阱名称
        BindTMPTextToValue(info + "/Image-Line/Text (TMP)-TrapName", trapInfoVM.TrapName);
        // 陷阱类型
        BindTMPTextToValue(info + "/Image-Line/TrapType/Text (TMP)", trapInfoVM.Type);
        // 陷阱介绍
        BindTMPTextToValue(info + "/Contents/Text (TMP)-Description", trapInfoVM.TrapDescription);
        // 陷阱故事
        BindTMPTextToValue(info + "/Contents/Text (TMP)-Story", trapInfoVM.TrapStory);
        // 陷阱类型Icon
        BindImageToValue(info + "/Image-Line/TrapType/Image-Icon", trapInfoVM.TypeIcon);
        // 陷阱ICON
        BindImageToValue(info + "/Image-Icon", trapInfoVM.Icon, false);

        // 补充中文翻译
        BindTMPTextToValue("Image-Title/Text (TMP)", I18NViewModel.GetText("TrapSelectingView_TitleText"));
        BindTMPTextToValue("Button-Start/Text (TMP)", I18NViewModel.GetText("TrapSelectingView_StartGame"));
        BindTMPTextToValue(total + "/Background/Text (TMP)-TrapGroupType", I18NViewModel.GetText("TrapSelectingView_TotalGroup"));
        BindTMPTextToValue(total + "/Checkmark/Text (TMP)-TrapGroupType", I18NViewModel.GetText("TrapSelectingView_TotalGroup"));
        BindTMPTextToValue(ground + "/Background/Text (TMP)-TrapGroupType", I18NViewModel.GetText("TrapSelectingView_GroundGroup"));
        BindTMPTextToValue(ground + "/Checkmark/Text (TMP)-TrapGroupType", I18NViewModel.GetText("TrapSelectingView_GroundGroup"));
        BindTMPTextToValue(wall + "/Background/Text (TMP)-TrapGroupType", I18NViewModel.GetText("TrapSelectingView_WallGroup"));
        BindTMPTextToValue(wall + "/Checkmark/Text (TMP)-TrapGroupType", I18NViewModel.GetText("TrapSelectingView_WallGroup"));

        // Fills the info panel with config 1 before any card has been clicked; trapInfoVM must
        // already be set above.
        ShowTrapInfo(TSingleton<TrapInfoConfigManager>.Instance.GetConfig(1));
    }

    protected override void Init()
    {
        // The packet must be a tuple of new IDs, unlocked IDs, slot limit and preselected IDs; any
        // other shape makes this cast throw.
        var data = ((List<int>, List<int>, int, List<int>))Datapacket;
        var newTrapIDs = data.Item1;
        var unlockTrapIDs = data.Item2;
        var limited = data.Item3;
        var sTrapIDs = data.Item4;

        // Leaves preview mode from a previous opening, showing the backpack again and reasserting
        // the camera state.
        if (isPreview)
        {
            TogglePreview();
        }

        this.limited = limited;
        for (int i = 0; i < slots.Count; i++)
        {
            // For example, a limit of 3 with 5 slots shows slots 0 to 2 and hides 3 and 4.
            slots[i].gameObject.SetActive(i < limited);
        }

        // Copies the packet's list, so later selections don't change the caller's list.
        selectedTrapIDs = new List<int>(sTrapIDs.ToArray());
        // With no preselection, cards left in slots from before are unselected in the list,
        // dropped from trapCardsInSlot and closed, stopping at the first empty slot.
        if (selectedTrapIDs.Count == 0)
        {
            foreach (var slot in slots)
            {
                if (slot.childCount == 0)
                {
                    break;
                }
                var card = slot.GetComponentInChildren<TrapCard>();
                trapCards[card.ID].SetSelected(false);
                trapCardsInSlot.Remove(card.ID);
                TMonoSingleton<UIManager>.Instance.CloseView(card);
            }
        }
        selectedCount = selectedTrapIDs.Count;

        // Walking backwards while moving each card to the first sibling leaves the unlocked cards
        // at the top in the same order as unlockTrapIDs.
        for (var i = unlockTrapIDs.Count - 1; i >= 0; i--)
        {
            if (trapCards.TryGetValue(unlockTrapIDs[i], out var card))
            {
                card.SetLock(false);
                card.transform.SetAsFirstSibling();
            }
        }
        // Walked forwards, so new cards end up above the unlocked ones in reverse order: new IDs
        // [4, 7] show 7, then 4.
        foreach (var ID in newTrapIDs)
        {
            if (trapCards.TryGetValue(ID, out var card))
            {
                card.SetLock(false);
                card.SetNew(true);
                card.transform.SetAsFirstSibling();
            }
        }

        foreach (var ID in selectedTrapIDs)
        {
            // The indexer throws KeyNotFoundException for an ID that has no list card.
            trapCards[ID].SetSelected(true);
        }
    }
    public override void Show()
    {
        // Show marks the camera occupied and adds the ShowTrapInfo listener; Hide reverses both,
        // so the two calls must stay paired.
        base.Show();
        // 设置摄像机占用状态
        TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, true);
        // 添加视图切换事件
        TSingleton<EventManager>.Instance.AddEventListener<TrapinfoConfigBase>(UIEvent.TrapSelectingView_ShowTrapInfo, ShowTrapInfo);
    }
    public override void Hide()
    {
        base.Hide();
        // 设置摄像机占用状态
        TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, false);
        // 移除视图切换事件
        TSingleton<EventManager>.Instance.RemoveEvent(UIEvent.TrapSelectingView_ShowTrapInfo);
    }

    private void TabChange(bool isOn, Toggle toggle, Func<TrapType, bool> typeComparer)
    {
        // Passing true finds the Mask even while it is inactive.
        var toggleMask = toggle.transform.GetComponentInChildren<Mask>(true);
        if (toggleMask != null)
        {
            toggleMask.gameObject.SetActive(isOn);
        }

        // Turning a toggle off only hides its mask; the toggle turned on does the filtering, so
        // each tab switch filters once.
        if (!isOn)
        {
            return;
        }

        foreach (var kv in trapCards)
        {
            if (!typeComparer(kv.Value.TrapType))
            {
                kv.Value.gameObject.SetActive(false);
            }
            else
            {
                if (!kv.Value.gameObject.activeSelf)
                    kv.Value.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 将某个陷阱卡片放入槽中
    /// </summary>
    private void AddToSlot(TrapinfoConfigBase trapInfo)
    {
        // FILL SLOTS
        var index = selectedCount++;
        TrapCard card = null;
        card = (TrapCard)TMonoSingleton<UIManager>.Instance.OpenView(
            UIViewName.TrapCard,
            this.transform,
            new TrapCard.Packet
            {
                trapInfo = trapInfo,
                btnClickCallback = b =>
                {
                    RemoveFromSlot(trapInfo.BaseInfo.ID);
                }
            }
        );
        // The index was read before selectedCount grew: with 2 selected, the card goes into
        // slots[2] and the count becomes 3.
        card.transform.SetParent(slots[index]);
        card.transform.position = slots[index].position;
        selectedTrapIDs.Add(trapInfo.BaseInfo.ID);
        // Add throws if the ID already has a slot card.
        trapCardsInSlot.Add(trapInfo.BaseInfo.ID, card);
    }

    /// <summary>
    /// 将某个陷阱卡片移出槽
    /// </summary>
    private void RemoveFromSlot(int ID)
    {
        // Throws KeyNotFoundException if the ID has no slot card.
        var slotTrapCard = trapCardsInSlot[ID];
        // The slot is taken from the card's parent before the card is closed.
        ReorderSlot(slotTrapCard.transform.parent);
        TMonoSingleton<UIManager>.Instance.CloseView(slotTrapCard);
        trapCards[ID].SetSelected(false);
        selectedTrapIDs.Remove(ID);
        trapCardsInSlot.Remove(ID);
        selectedCount--;
    }

    /// <summary>
    /// 将槽重新排序，将放入陷阱的槽放到最后
    /// </summary>
    /// <param name="slot"></param>
    private void ReorderSlot(Transform slot)
    {
        slots.Remove(slot);
        slots.Add(slot);
        // Moving the emptied slot to the last sibling keeps its place in the hierarchy in line
        // with its place in the list.
        slot.SetAsLastSibling();
    }

    private void TogglePreview()
    {
        isPreview = !isPreview;
        backpack.SetActive(!isPreview);
        // The camera counts as occupied only while the backpack panel is showing.
        TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, !isPreview);
    }

    /// <summary>
    /// 显示陷阱类型的详细信息
    /// </summary>
    /// <param name="trapInfo"></param>
    private void ShowTrapInfo(TrapinfoConfigBase trapInfo)
    {
        foreach (var detailView in detailViews)
        {
            // Views from the previous trap are closed before the new trap's detail views open.
            TMonoSingleton<UIManager>.Instance.CloseView(detailView);
        }
        detailViews.Clear();

        trapInfoVM.UpdateInfo(trapInfo);
        foreach (var data in trapInfo.detailInfoDatas)
        {
            // Each detail view receives the entry together with the text colour set in the
            // inspector.
            detailViews.Add(TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapInfoDetailView, detail, (data, detailTextColor)));
        }

        // The rebuild runs from a timer 0.01 seconds later, after the newly opened detail views
        // are in place.
        TMonoSingleton<TimeManager>.Instance.AddTimer(0.01f, dt =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(typeInfoGroup);
            LayoutRebuilder.ForceRebuildLayoutImmediate(detail as RectTransform);
        }, 0);

        // The detail area is hidden when it has no child views.
        detail.gameObject.SetActive(detail.childCount > 0);
    }
}
