/*
 * In-game trap card that tracks, on each refresh, whether the trap can be bought now. It must be
 * affordable with the current coins and, if the trap has a placement limit, have placements left.
 * UpdateInfo must run first, because it sets ID, total and HasLimited, which UpdateProperties
 * reads.
 */
using UnityEngine;

public class TrapCardVM : TrapCardVMBase {
        public bool HasLimited { get; private set; }

        public bool Active { get; private set; }

        public TBindableProperty<Sprite> TypeBackgroud { get; private set; } = new TBindableProperty<Sprite>();
        public TBindableProperty<string> LimitCount { get; private set; } = new TBindableProperty<string>("");
        public TBindableProperty<Color> CoinTextColor { get; private set; } = new();

        int trapRemainder = 0;

        /// <summary>
        /// −1 means no placement limit; UpdateInfo replaces it with the value from TrapManager.
        /// </summary>
        int total = -1;

        protected override void UpdateProperties()
        {
            if (!TMonoSingleton<LevelManager>.Instance.IsInGame) return;
            int coinNum = GlobalInfos.Get<int>(LevelLogicAttribute.Coins);
            // For example, 3 coins against a price of 5 makes the card inactive, whatever the
            // limit says.
            Active = coinNum >= Price.Value;
            if (HasLimited)
            {
                int remainder = TSingleton<TrapManager>.Instance.GetTrapRemainder(ID);
                // The limit text is rebuilt only when the remaining count changes, for example
                // "2/5" after one of three left is used.
                if (trapRemainder != remainder)
                {

                    trapRemainder = remainder;
                    LimitCount.Value = $"{trapRemainder}/{total}";
                }

                // A remainder of −1 counts as unlimited and keeps the card active; 0 disables it.
                Active = Active && (trapRemainder > 0||trapRemainder==-1);
            }
        }

        public override void UpdateInfo(TrapinfoConfigBase trapInfo)
        {
            base.UpdateInfo(trapInfo);
            TypeBackgroud.Value = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/TrapInfo/TrapType", trapInfo.BaseInfo.Type.Contains(TrapType.OnWall) ? "ingame_wall" : "ingame_grass");
            total = TSingleton<TrapManager>.Instance.GetTrapLimitation(ID);
            // The −1 sentinel from GetTrapLimitation decides whether the limit is checked at all.
            HasLimited = total != -1;
        }
}
