/*
 * Floating panel for a placed trap, offering upgrade, sell, move and auto-attack buttons bound to
 * a TrapOperationVM. Init takes the TrapBase from Datapacket, tracks it and loads it into the view
 * model. Without a next level it hides upgrade and moves sell into the TopPos slot; with one it
 * opens a TrapUpgradeInfoView at TopPos. Each Refresh gates upgrade on CanUpgrade and allows move
 * only once the cooldown ratio is near zero. Upgrade, sell and move call into the trap and close
 * the panel, while auto-attack only toggles and stays open.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrapOperationView : Track3DObjectView
{
    [SerializeField] private Color Color_CoinNotEnough;             // 金币不足的文本颜色

    private TrapOperationVM trapOperationVM;                        // 陷阱操作视图模型
    private TextMeshProUGUI replaceCDText;                          // 等待冷却的文本        
    private TextMeshProUGUI sellPriceText;                          // 出售价格的文本        
    private TextMeshProUGUI upgradePriceText;                       // 升级价格的文本        
    private Button upgradeBtn;                                      // 升级按钮
    private Button sellBtn;                                         // 出售按钮
    private Button moveBtn;                                         // 移动按钮
    private Button autoAttackBtn;                                   // 自动攻击按钮
    private Vector3 originScale;
    private Color originPriceColor;                                // 升级价格文本的颜色
    private Vector3 sellBtn_originPos;
    private Vector3 sellBtn_topPos;
    private Transform top;

    protected override void InitOnce()
    {
        originScale = transform.localScale;
        trapOperationVM = GetComponent<TrapOperationVM>();

        BindImageFilledToValue("Button-Move/Image-CD", trapOperationVM.ReplaceCDRatio);

        replaceCDText = GetUIComponent<TextMeshProUGUI>("Button-Move/Text (TMP)-CD");
        BindTMPTextToValue(replaceCDText, trapOperationVM.ReplaceCD);

        sellPriceText = GetUIComponent<TextMeshProUGUI>("Button-Sell/PriceTag/Text (TMP)-Price");
        upgradePriceText = GetUIComponent<TextMeshProUGUI>("Button-Upgrade/PriceTag/Text (TMP)-Price");
        BindTMPTextToValue(sellPriceText, trapOperationVM.SellPrice);
        BindTMPTextToValue(upgradePriceText, trapOperationVM.UpgradePrice);
        // Captured before any Refresh recolors it, so the affordable state can restore the
        // authored color.
        originPriceColor = upgradePriceText.color;

        upgradeBtn = GetUIComponent<Button>("Button-Upgrade");
        sellBtn = GetUIComponent<Button>("Button-Sell");
        moveBtn = GetUIComponent<Button>("Button-Move");
        autoAttackBtn = GetUIComponent<Button>("Button-AutoAttack");

        BindEventToButton(upgradeBtn, Upgrade);
        BindEventToButton(sellBtn, Sell);
        BindEventToButton(moveBtn, Move);
        BindEventToButton(autoAttackBtn, AutoAttack);
        BindImageColorToValue("Button-AutoAttack/Image", trapOperationVM.AutoAttackBtnColor);

        top = GetUIComponent<Transform>("TopPos");
        sellBtn_originPos = sellBtn.transform.localPosition;
        // TopPos is both the sell button's position when there is no upgrade and the parent of the
        // upgrade info popup.
        sellBtn_topPos = top.localPosition;
    }

    protected override void Init()
    {
        var trap = (TrapBase)Datapacket;
        target = trap.transform;

        trapOperationVM.UpdateInfo(trap);
        upgradeBtn.gameObject.SetActive(trapOperationVM.HasNextLevel);
        
        sellBtn.transform.localPosition = trapOperationVM.HasNextLevel ? sellBtn_originPos : sellBtn_topPos;

        autoAttackBtn.gameObject.SetActive(trapOperationVM.CurrTrap.Info.IsAutoAttack);

        // Closed first so a popup from a previously selected trap never lingers, even when this
        // trap has no next level.
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapUpgradeInfoView);
        if(trapOperationVM.HasNextLevel)
        {
            TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapUpgradeInfoView, top, trap.Info);
        }

        // Price tags are rebuilt after 0.02 s so their parent layouts fit the newly bound price
        // text.
        TMonoSingleton<TimeManager>.Instance.AddTimer(0.02f, (dt) =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(sellPriceText.transform.parent as RectTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(upgradePriceText.transform.parent as RectTransform);
        });
    }

    protected override System.Collections.IEnumerator ShowAnimation()
    {
        yield return UIAnimation.Scale(true, originScale, transform);
    }

    protected override System.Collections.IEnumerator HideAnimation()
    {
        yield return UIAnimation.Scale(false, originScale, transform);
    }

    protected override void Refresh()
    {
        base.Refresh();
        if(trapOperationVM.HasNextLevel)
        {
            upgradeBtn.interactable = trapOperationVM.CanUpgrade;
            upgradePriceText.color = trapOperationVM.CanUpgrade ? originPriceColor : Color_CoinNotEnough;
        }

        // The cooldown counts as over below 0.0001, so a ratio of 0.25 keeps move disabled with
        // its countdown showing; the CD text is visible exactly while move is blocked.
        moveBtn.interactable = trapOperationVM.ReplaceCDRatio.Value < 0.0001f;
        replaceCDText.gameObject.SetActive(!moveBtn.interactable);
    }

    private void Upgrade()
    {
        // Passes the view model's displayed price, so the charge matches the price shown on the
        // button.
        trapOperationVM.CurrTrap.Upgrade(trapOperationVM.UpgradePrice.Value);
        TMonoSingleton<UIManager>.Instance.CloseView(this);
    }

    private void Sell()
    {
        trapOperationVM.CurrTrap.Sell(trapOperationVM.SellPrice.Value);
        TMonoSingleton<UIManager>.Instance.CloseView(this);
    }

    private void Move()
    {
        trapOperationVM.CurrTrap.Move();
        TMonoSingleton<UIManager>.Instance.CloseView(this);
        // Dispatched after Move and after closing, carrying the trap so listeners can take over
        // the move.
        TSingleton<EventManager>.Instance.DispatchEvent(TrapEvent.TrapMoving, trapOperationVM.CurrTrap);
    }

    private void AutoAttack()
    {
        // The panel stays open here; the button image color is bound to AutoAttackBtnColor.
        trapOperationVM.CurrTrap.ToggleAutoAttackState();
    }
}
