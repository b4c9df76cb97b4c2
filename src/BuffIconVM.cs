/*
 * Holds one buff icon for the view. UpdateIcon maps a buff type to a sprite in the
 * Sprites/BuffIcons atlas, and UpdataValue stores a percentage and formats it with an explicit
 * sign.
 */
using UnityEngine;

public class BuffIconVM : ViewModelBase
{
    public TBindableProperty<Sprite> Icon { get; private set; } = new TBindableProperty<Sprite>();
    public TBindableProperty<float> BuffValue { get; private set; } = new TBindableProperty<float>();
    public TBindableProperty<string> BuffValueStr { get; private set; } = new TBindableProperty<string>("");
    public string BuffType { get; private set; }
    public TBindableProperty<(string, TMPro.TMP_FontAsset)> BuffDetail { get; private set; } = new TBindableProperty<(string, TMPro.TMP_FontAsset)>(("", null));

    protected override void OnValueChanged()
    {

    }

    protected override void UpdateProperties()
    {
        // Non-negative values get a plus sign: 15 becomes "+15%", -5 becomes "-5%" and 0 becomes
        // "+0%".
        BuffValueStr.Value = string.Format("{0}{1}%", BuffValue.Value >= 0 ? "+" : "", BuffValue.Value);
    }

    public void UpdateIcon(string buffType)
    {
        BuffType = buffType;
        string SpriteName = "";
        switch (buffType)
        {
            case "MoveSpeed":
                SpriteName = "ingame_buff-speed";
                break;
            case "Health":
                SpriteName = "ingame_buff-life";
                break;
            // For an unknown type the error is logged and Icon keeps its old sprite, although
            // BuffType has already been set.
            default:
                Debug.LogErrorFormat("Buff type {0} is not supported", buffType);
                return;
        }
        Icon.Value = UISpriteResources.Instance.LoadSprite("Sprites/BuffIcons", SpriteName);
    }

    public void UpdataValue(float newValue)
    {
        BuffValue.Value = newValue;
        BuffValueStr.Value = string.Format("{0}{1}%", BuffValue.Value >= 0 ? "+" : "", BuffValue.Value);
    }
}
