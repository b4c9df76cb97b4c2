/*
 * Root of the trap view-model chain in this document: TrapIconVM, TrapCardVMBase and the two card
 * view models all build on it. UpdateInfo localizes the trap's name, description and story, picks
 * a wall or ground type label, and copies the price unchanged. Subclasses call this base first and
 * then add their own fields.
 */
using TMPro;

public class TrapBaseInfoVM : ViewModelBase {
        public TBindableProperty<(string, TMP_FontAsset)> TrapName { get; private set; } = new(("", null));
        public TBindableProperty<(string, TMP_FontAsset)> TrapDescription { get; private set; } = new(("", null));
        public TBindableProperty<(string, TMP_FontAsset)> TrapStory { get; private set; } = new(("", null));
        public TBindableProperty<(string, TMP_FontAsset)> Type { get; private set; } = new(("", null));

        public TBindableProperty<int> Price { get; private set; } = new();

        protected override void OnValueChanged()
        {
        }

        protected override void UpdateProperties()
        {

        }

        public virtual void UpdateInfo(TrapinfoConfigBase trapInfo)
        {
            I18NVM I18N = TMonoSingleton<ViewModelManager>.Instance.GetViewModel<I18NVM>();
            TrapName.Value = I18N.GetText(trapInfo.BaseInfo.Name).Value;

            TrapDescription.Value = I18N.GetText(trapInfo.BaseInfo.Info).Value;

            TrapStory.Value = I18N.GetText(trapInfo.BaseInfo.Story).Value;

            // Any OnWall entry in the Type collection gives the wall label; any other combination,
            // including an empty one, gives the ground label.
            Type.Value = I18N.GetText(trapInfo.BaseInfo.Type.Contains(TrapType.OnWall) ? "TrapInfoView_Wall" : "TrapInfoView_Ground").Value;
            Price.Value = trapInfo.Price;
        }
}
