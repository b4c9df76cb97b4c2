/*
 * A trap selection card. Init takes a Packet holding the trap config and a click callback and
 * fills the card's view model. Hover shows details and clears the card's new mark. A click toggles
 * selection locally, and the callback then confirms or undoes it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TrapCard2 : UIView
{
    public TrapType TrapType => trapCardVM.TrapInfo.BaseInfo.Type;

    private TrapCard2VM trapCardVM;
    private PointerEventTrigger eventTrigger;
    private GameObject frame;
    private GameObject newIcon;
    private GameObject selected;
    private CanvasGroup group;

    private Packet args;
    private bool isSelected = false;

    protected override void InitOnce()
    {
        trapCardVM = GetComponent<TrapCard2VM>();
        eventTrigger = GetUIComponent<PointerEventTrigger>("Background");
        eventTrigger.OnPointerEnterHandler.AddListener(OnPointerEnter);
        eventTrigger.OnPointerExitHandler.AddListener(OnPointerExit);
        eventTrigger.OnClickHandler.AddListener(OnClick);

        BindImageToValue("Background", trapCardVM.Background);
        BindImageToValue("Image-Icon", trapCardVM.Icon);
        BindTMPTextToValue("Coin/Text (TMP)-TrapCost", trapCardVM.Price);
        frame = GetUIComponent<GameObject>("Image-Frame");
        newIcon = GetUIComponent<GameObject>("Image-New");
        selected = GetUIComponent<GameObject>("Image-Selected");
        group = GetUIComponent<CanvasGroup>("");
        isSelected = false;
    }


    protected override void Init()
    {
        // Datapacket must be a Packet. Its btnClickCallback is called on every click, so it must
        // not be null.
        args = (Packet)Datapacket;
        trapCardVM.UpdateInfo(args.trapInfo);
    }

    public void OnPointerEnter()
    {
        frame.SetActive(true);
        // Hover broadcasts the trap info for the selecting view, clears the new icon and records
        // the trap as viewed in DataArchive.
        TSingleton<EventManager>.Instance.DispatchEvent(UIEvent.TrapSelectingView_ShowTrapInfo, trapCardVM.TrapInfo);
        trapCardVM.ChangeBackground(true);
        SetNew(false);
        TSingleton<DataArchive>.Instance.ViewTrap(trapCardVM.ID);
    }

    public void OnPointerExit()
    {
        frame.SetActive(false);
        trapCardVM.ChangeBackground(false);
    }

    //每按一次都调一次回调
    public void OnClick()
    {
        // Selection flips first so that the callback receives the new state, and a false return
        // flips it back. For example, an unselected card is clicked, callback(true) returns false,
        // and the card ends unselected.
        SetSelected(!isSelected);
        if (!args.btnClickCallback(isSelected))
            SetSelected(!isSelected);
    }

    public void SetLock(bool isLocked)
    {
        trapCardVM.SetLock(isLocked);
        // Locking turns off interaction and raycast blocking on the card's CanvasGroup as well as
        // marking the view model locked.
        group.interactable = !isLocked;
        group.blocksRaycasts = !isLocked;
    }


    public void SetSelected(bool value)
    {
        isSelected = value;
        selected.SetActive(isSelected);
    }

    public void SetNew(bool isNew) => newIcon.SetActive(isNew);    
    
    
    public class Packet
    {
        public TrapinfoConfigBase trapInfo;
        public Func<bool, bool> btnClickCallback;
    }
}
