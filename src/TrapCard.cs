/*
 * Presents one trap card in the blueprint bar. On first setup it wires pointer handlers on the
 * Background child and binds price, limit count, icon and type images to a TrapCardVM. On each
 * Init it takes a Packet from Datapacket and loads that trap's config into the view model.
 * Hovering opens a TrapInfoView, reparented under Packet.top when one is given, and leaving closes
 * it. A press then release calls btnClickCallback(false), while leaving with the button still down
 * calls it with true if dragging is enabled. During play, Refresh mirrors the view model's Active
 * flag into the card's interactable state and price color.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 陷阱卡片视图（获取界面上的卡片对象（蓝图陷阱）后，填充信息，提供鼠标点击拖拽事件）
/// </summary>
public class TrapCard : UIView
{       
    /// <summary>
    /// Setup data passed as Datapacket; Init casts it directly, so opening this view with any other
    /// object throws InvalidCastException.
    /// </summary>
    public class Packet
    {
        public TrapinfoConfigBase trapInfo;
        public Action<bool> btnClickCallback;
        public Transform top;
        public bool isGaming;//用于锁定卡片状态
        public bool enableDrag;//是否允许拖拽
    }

    [SerializeField] private Color activeColor; // 激活时的显示颜色
    [SerializeField] private Color inactiveColor; // 禁用时的显示颜色

    private Image mask;
    private UIView trapInfoView;
    private GameObject limitObj;

    private CanvasGroup canvasGroup;
    private PointerEventTrigger eventTrigger;
    /// <summary>
    /// Set to true by each Init; while false, pointer down and up return early, so no click
    /// callback fires.
    /// </summary>
    private bool interactable;      
    private TrapCardVM trapCardVM;
    private Packet args;
    /// <summary>
    /// Set by a press on the card and cleared on release or exit; it is what lets an exit be read
    /// as a drag out of the card.
    /// </summary>
    private bool isPointerDown;
    
    /// <summary>
    /// Reads through args, so it is only valid after Init has stored a Packet.
    /// </summary>
    public int ID => args.trapInfo.BaseInfo.ID;

    protected override void InitOnce()
    {    
        eventTrigger = GetUIComponent<PointerEventTrigger>("Background");
        eventTrigger.OnPointerEnterHandler.AddListener(OnPointerEnter);
        eventTrigger.OnPointerExitHandler.AddListener(OnPointerExit);
        eventTrigger.OnPointerDownHandler.AddListener(OnPointerDown);
        eventTrigger.OnPointerUpHandler.AddListener(OnPointerUp);

        trapCardVM = GetComponent<TrapCardVM>();
        limitObj = GetUIComponent<GameObject>("Background/Limit");
        canvasGroup = GetUIComponent<CanvasGroup>("");

        var text = GetUIComponent<TextMeshProUGUI>("Background/Mask/Coin/Text (TMP)-TrapCost");
        BindTMPTextColorToValue(text, trapCardVM.CoinTextColor);
        BindTMPTextToValue(text, trapCardVM.Price);
        BindTMPTextToValue("Background/Limit/Text (TMP)", trapCardVM.LimitCount);
        BindImageToValue("Background/Mask/Icon/IconCenter", trapCardVM.Icon);
        BindImageToValue("Background/Mask/Image-Type", trapCardVM.TypeBackgroud);
        mask = GetUIComponent<Image>("Background/Image-Mask");
    }

    protected override void Init()
    {
        args = (Packet)Datapacket;
        trapCardVM.UpdateInfo(args.trapInfo);
        interactable = true;
        // The limit badge shows only during play and only when the view model reports a limit;
        // outside play it stays hidden even for limited traps.
        limitObj.SetActive(trapCardVM.HasLimited && args.isGaming);
    }

    protected override void Refresh()
    {
        if (trapInfoView != null && args.top != null)
        {
            // Keeps the popup at the card's top edge: card position plus half its sizeDelta height
            // upward, e.g. a height of 200 puts it 100 above the pivot. Only done when top is set,
            // the case where ShowInfo reparented the popup.
            trapInfoView.transform.position = transform.position + (transform as RectTransform).sizeDelta.y / 2 * Vector3.up;
        }

        // Acts only on a change of Active, so SetInteractable and the color write run once per
        // transition rather than every frame; outside play the card is never greyed here.
        if (args.isGaming && trapCardVM.Active != interactable)
        {
            SetInteractable(trapCardVM.Active);
            trapCardVM.CoinTextColor.Value = trapCardVM.Active ? activeColor : inactiveColor;
        }
    }

    protected override void Clear()
    {
        base.Clear();
        // Closes any open popup so it does not outlive the card.
        CloseInfo();
    }

    // 更换背景
    private void ReplaceBackground(bool interactable)
    {
        // The mask overlay is shown exactly when the card is not interactable.
        mask.gameObject.SetActive(!interactable);
    }

    // 鼠标靠近
    public void OnPointerEnter()
    {
        ShowInfo();
    }

    // 鼠标离开
    public void OnPointerExit()
    {
        CloseInfo();
        // 拖拽处理
        if (isPointerDown && args.enableDrag)
        {
            // Leaving while still pressed counts as dragging out: the callback gets true, and
            // clearing isPointerDown below stops a later release from also sending false.
            args.btnClickCallback?.Invoke(true);
        }
        isPointerDown = false;
    }

    //鼠标点击
    public void OnPointerDown()
    {
        if (!interactable) return;
        isPointerDown = true;
    }

    //鼠标弹起
    public void OnPointerUp()
    {
        if (!interactable) return;
        // A release counts as a click only if the press also started on this card.
        if (isPointerDown) args.btnClickCallback?.Invoke(false);
        isPointerDown = false;
    }

    private void ShowInfo()
    {
        // Repeated enter events reuse the open popup instead of opening a second one.
        if (trapInfoView != null) return;
        trapInfoView = TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapInfoView,
            transform, trapCardVM.TrapInfo);

        if (args.top != null) trapInfoView.transform.SetParent(args.top, true);
    }

    private void CloseInfo()
    {
        if (trapInfoView == null) return;
        TMonoSingleton<UIManager>.Instance.CloseView(trapInfoView);
        // Cleared so the next ShowInfo opens a fresh popup.
        trapInfoView = null;
    }

    //设置交互性（解释：是否可以放置陷阱，背景是否顺次改变）
    public void SetInteractable(bool interactable, bool justButton = false)
    {
        // Full mode swaps only the mask overlay, while justButton mode toggles only the
        // CanvasGroup input flags; either way the flag that gates the pointer handlers is updated.
        if(!justButton)
        {
            ReplaceBackground(interactable);
        }
        else
        {
            canvasGroup.interactable = interactable;
            canvasGroup.blocksRaycasts = interactable;
        }

        this.interactable = interactable;
    }

    public void Init_OnTrapTest(Packet packet)
    {
        // Outside trap-test mode this does nothing; in that mode it stores the packet and runs
        // Init directly.
        if (!TSingleton<EditInfo>.Instance.IsTrapTestMode)
            return;
        this.Datapacket = packet;
        Init();
    }
}
