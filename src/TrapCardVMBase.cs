/// <summary>
/// Keeps the trap config passed to UpdateInfo, after the base chain has filled in the display
/// fields.
/// </summary>
public abstract class TrapCardVMBase : TrapIconVM {
        public TrapinfoConfigBase TrapInfo { get; private set; }

        public override void UpdateInfo(TrapinfoConfigBase trapInfo)
        {
            base.UpdateInfo(trapInfo);
            TrapInfo = trapInfo;
        }
}
