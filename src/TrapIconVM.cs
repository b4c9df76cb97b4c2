/*
 * Adds the trap's ID and its icons on top of the base info. The icon sprite is named "trap-" plus
 * the ID, so ID 12 gives "trap-12". SetLock swaps to "trap-locked" and back, reusing the ID stored
 * by the last UpdateInfo, so UpdateInfo must have run first.
 */
using UnityEngine;

public class TrapIconVM : TrapBaseInfoVM {
        public int ID { get; private set; }

        public TBindableProperty<Sprite> Icon { get; private set; } = new();
        public TBindableProperty<Sprite> TypeIcon { get; private set; } = new();

        public override void UpdateInfo(TrapinfoConfigBase trapInfo)
        {
            base.UpdateInfo(trapInfo);
            ID=trapInfo.BaseInfo.ID;
            Icon.Value = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/TrapIcons", "trap-" + ID);
            // The type icon is "Choose_icon_wall" when the type contains OnWall, and
            // "Choose_icon_ground" otherwise.
            TypeIcon.Value = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/TrapInfo/TrapType", "Choose_icon_"+(trapInfo.BaseInfo.Type.Contains(TrapType.OnWall) ? "wall" : "ground"));
        }

        public void SetLock(bool isLocked)
        {
            Icon.Value = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/TrapIcons", isLocked ? "trap-locked" : "trap-" + ID);
        }
}
