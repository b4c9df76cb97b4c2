/*
 * Keeps one BuffIcon per buff type under this bar. Icons are created on demand whenever the
 * view-model's buff values change, and all of them are closed and forgotten on Clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffInfoBar : UIView
{
    private BuffInfoVM buffInfoVM;
    Dictionary<string, BuffIcon> buffIcons = new();

    protected override void InitOnce()
    {
        buffInfoVM = GetComponent<BuffInfoVM>();
        // 绑定关卡buff
        buffInfoVM.BuffValue.OnValueChanged(UpdateBuffInfo);
    }

    protected override void Clear()
    {
        base.Clear();
        foreach (var pair in buffIcons)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(pair.Value);
        }
        buffIcons.Clear();
    }

    private void UpdateBuffInfo()
    {
        // BuffType and BuffValue are parallel arrays read by index. Types no longer listed keep
        // their existing icons.
        for(int i = 0; i < buffInfoVM.BuffType.Value.Length; i++)
        {
            string type = buffInfoVM.BuffType.Value[i];
            float value = buffInfoVM.BuffValue.Value[i];
            if (!buffIcons.ContainsKey(type))
            {
                buffIcons[type] = (BuffIcon)TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.BuffIcon, transform, type);
            }
            buffIcons[type].UpdateInfo(value, false);
        }
    }
}
