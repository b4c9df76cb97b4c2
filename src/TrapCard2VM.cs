/*
 * Swaps the card background between the "Selected" and "Normal" sprites according to whether the
 * card is active.
 */
using UnityEngine;

public class TrapCard2VM : TrapCardVMBase {
        public TBindableProperty<Sprite> Background { get; private set; } = new();

        public void ChangeBackground(bool isActive)
        {
            Background.Value = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/TrapCards", isActive ? "Selected" : "Normal");
        }
}
