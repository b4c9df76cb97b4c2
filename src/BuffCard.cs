/*
 * Shows one buff as a card: an icon chosen from the buff id and, for editable cards, a value
 * label, an input field opened by clicking the card, and a remove button shown while hovered.
 * InitOnce binds the BuffIconVM properties and UI events once. Init reads the Package each time
 * the card is opened and hides the input and remove controls. User actions go back through the
 * Package callbacks with the card and the view model's buff type, so the owning view applies them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// buff卡
/// </summary>
public class BuffCard : UIView, IPointerEnterHandler, IPointerExitHandler
{
    public class Package
    {
        public string   id;
        public float   value;
        public bool    editable;
        public Action<UIView, string> removeCardCB;
        public Action    clickCB;
        public Action<UIView, string, float> changeValueCB;
    }

    BuffIconVM buffIconVM;

    GameObject value;
    GameObject input;
    GameObject removeBtn;

    Package    args;

    protected override void InitOnce()
    {
        buffIconVM = GetComponent<BuffIconVM>();

        // icon
        BindImageToValue("Image-Icon", buffIconVM.Icon);

        // 数值
        BindTMPTextToValue("Image/Text (TMP)", buffIconVM.BuffValueStr);

        // 输入框
        TwoWayBindValueToInputField("InputField", buffIconVM.BuffValue);

        // 输入框确定按钮事件
        BindEventToInputFieldSubmit("InputField", (str) => 
        { 
            // Hides the field again and rebuilds the value label's layout after a 0.01 s timer.
            // The change is reported only when a Package is set.
            input.SetActive(false);
            TMonoSingleton<TimeManager>.Instance.AddTimer(0.01f, (dt) => 
            { 
                LayoutRebuilder.ForceRebuildLayoutImmediate(value.transform as RectTransform);
            });

            if (args != null)
            {
                args.changeValueCB?.Invoke(this, buffIconVM.BuffType, buffIconVM.BuffValue.Value);
            }
        }
        );

        // 移除按钮事件
        BindEventToButton($"EditorButton-Remove", () => 
        {
            if (args == null)
                return;
            
            args.removeCardCB?.Invoke(this, buffIconVM.BuffType);
        });

        BindEventToButton("", () => 
        {
            if (args == null)
                return;

            if (args.editable)
            {
                input.SetActive(true);
            }

            args.clickCB?.Invoke();
        });


        // The lambdas above read these fields only when they fire, so assigning them last still
        // works.
        value    = GetUIComponent<GameObject>("Image");
        input    = GetUIComponent<GameObject>("InputField");
        removeBtn= GetUIComponent<GameObject>("EditorButton-Remove");
    }

    protected override void Init()
    {
        args = (Package)Datapacket;

        // 更新icon
        buffIconVM.UpdateIcon(args.id);

        // Read-only cards show only the icon. Editable cards also get their stored value and a
        // delayed layout rebuild of the value label.
        value.SetActive(args.editable);
        input.SetActive(false);
        removeBtn.SetActive(false);
        if (args.editable)
        {
            // 更新数值
            buffIconVM.UpdataValue(args.value);

            TMonoSingleton<TimeManager>.Instance.AddTimer(0.01f, (dt) => 
            { 
                LayoutRebuilder.ForceRebuildLayoutImmediate(value.transform as RectTransform);
            });
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (args != null && args.editable)
        {
            removeBtn.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (args != null && args.editable)
        {
            removeBtn.SetActive(false);
        }
    }
}
